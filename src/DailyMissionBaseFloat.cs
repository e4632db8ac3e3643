/*
 * A mission with a numeric target picked from possibleValue. Its description puts the target,
 * optionally scaled down by Divider, between two localised texts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DailyMissionBaseFloat : DailyMissionBase
{
	[SerializeField]
	private List<float> possibleValue;

	public override string Description
	{
		get
		{
			if (this.description == null)
			{
				StringBuilder sb = new StringBuilder(SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(firstKey));
				sb.Append(" ");

				if (this.Divider != 0)
				{
					// A nonzero Divider shows a rounded quotient: 2600 with divider 1000 displays
					// 3.
					sb.Append(Mathf.Max(Mathf.RoundToInt(this.NecessaryValue / this.Divider)));
				}
				else
				{
					sb.Append(NecessaryValue);
				}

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
		this.NecessaryValue = this.possibleValue.RandomObject();
	}
}
