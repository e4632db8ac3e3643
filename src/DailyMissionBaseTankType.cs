/*
 * The target is a tank type stored as its integer in NecessaryValue. The description puts that
 * tank's localised name between the two texts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DailyMissionBaseTankType : DailyMissionBase
{
	[SerializeField]
	private List<TankType> possibleValue;

	public override string Description
	{
		get
		{
			if (this.description == null)
			{
				string tankName = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType((TankType)(int)NecessaryValue).TankName;
				StringBuilder sb = new StringBuilder(SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(firstKey));
				sb.Append(" ");
				sb.Append(SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(tankName));
				sb.Append(" ");
				sb.Append(SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(secondKey));
				description = sb.ToString();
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
		// The integer Range excludes Count, so it picks any index in the list.
		this.NecessaryValue = (int)this.possibleValue[Random.Range(0, this.possibleValue.Count)];
	}
}
