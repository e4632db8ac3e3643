/*
 * A done/not-done mission: the description is just the first text, and Generate fixes the target
 * at 1 so SetValue(1) completes it.
 */
using UnityEngine;

public class DailyMissionBaseBool : DailyMissionBase
{
	public override string Description
	{
		get
		{
			if (this.description == null)
			{
				description = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(firstKey);
			}

			return this.description;
		}

		set
		{
			this.description = value;
		}
	}

	public override void Generate()
	{
		base.Generate();
		this.NecessaryValue = 1f;
	}
}
