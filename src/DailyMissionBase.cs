/*
 * Holds one daily mission's progress, target and reward, saved to CustomPlayerPrefs as a
 * semicolon-separated string. Generate picks the reward and subclasses set NecessaryValue.
 * SetValue records progress and marks completion once. Progress is saved automatically when the
 * game state moves to Result.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DailyMissionBase : MonoBehaviour
{
	[SerializeField]
	protected DailyMissionType type;

	[SerializeField]
	private DailyMissionReward rewardType;

	[SerializeField]
	private List<int> possibleReward;

	[SerializeField]
	protected string firstKey;

	[SerializeField]
	protected string secondKey;

	[SerializeField]
	private float divider;

	protected string description;

	public DailyMissionType Type
	{
		get
		{
			return type;
		}

		set
		{
			type = value;
		}
	}

	public virtual string Description
	{
		get
		{
			// Built once and cached, so later NecessaryValue changes show only after the setter
			// clears it to null.
			if (this.description == null)
			{
				StringBuilder sb = new StringBuilder(SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(firstKey));
				sb.Append(" ");
				sb.Append(NecessaryValue);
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

	public List<int> PossibleReward
	{
		get
		{
			return this.possibleReward;
		}

		set
		{
			this.possibleReward = value;
		}
	}

	public float Divider
	{
		get
		{
			return this.divider;
		}

		set
		{
			this.divider = value;
		}
	}

	public bool IsMissionComplete { get; set; }

	public int RewardValue { get; set; }

	public float NecessaryValue { get; set; }

	public float CurrentValue { get; set; }

	public DailyMissionReward DailyMissionReward { get; set; }

	private void OnEnable()
	{
		GameManager.OnGameStateChanged += this.GameManager_OnGameStateChanged;
	}

	private void OnDisable()
	{
		GameManager.OnGameStateChanged -= this.GameManager_OnGameStateChanged;
	}

	public virtual void SetValue(float newValue)
	{
		// Completion means reaching or passing the target. With a target of 10, SetValue(12)
		// completes the mission and sends analytics only the first time.
		if (this.Equal(newValue, this.NecessaryValue) && !this.IsMissionComplete)
		{
			this.IsMissionComplete = true;
			SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.DAILY_QEST_COMPLITED);

			if (SingletonMonoBehaviour<AchivementsManager>.Instance.IsAllMissionComplete())
			{
				SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.DAILY_CHEST_COMPLITED);
			}
		}

		this.CurrentValue = newValue;
	}

	public void LoadMission()
	{
		string result = CustomPlayerPrefs.GetString(GetPrefsKey(), string.Empty);

		if (!result.Equals(string.Empty))
		{
			// The format is "current;necessary;reward;rewardEnum", for example "3;10;50;2". An
			// empty string leaves every field unchanged.
			string[] results = result.Split(';');
			this.CurrentValue = float.Parse(results[0]);
			this.NecessaryValue = float.Parse(results[1]);
			this.RewardValue = int.Parse(results[2]);
			this.DailyMissionReward = (DailyMissionReward)int.Parse(results[3]);
			this.IsMissionComplete = this.Equal(this.CurrentValue, this.NecessaryValue);
		}
	}

	public void SaveMission()
	{
		StringBuilder sb = new StringBuilder(CurrentValue.ToString());
		sb.Append(";");
		sb.Append(NecessaryValue.ToString());
		sb.Append(";");
		sb.Append(RewardValue.ToString());
		sb.Append(";");
		sb.Append(((int)this.DailyMissionReward).ToString());
		CustomPlayerPrefs.SetString(GetPrefsKey(), sb.ToString(), true);
	}

	public virtual void Generate()
	{
		this.RewardValue = this.possibleReward.RandomObject();

		if (this.rewardType == DailyMissionReward.Random)
		{
			// The integer Range excludes its upper bound, so the result is 1 or 2.
			this.DailyMissionReward = (DailyMissionReward)UnityEngine.Random.Range(1, 3);
		}
		else
		{
			this.DailyMissionReward = this.rewardType;
		}
	}

	protected string GetPrefsKey()
	{
		StringBuilder sb = new StringBuilder("daily_mission_");
		// One key per type, so missions of the same type share a saved slot.
		sb.Append(type.ToString());
		return sb.ToString();
	}

	/// <summary>
	/// Despite the name, this tests greater-or-equal.
	/// </summary>
	private bool Equal(float newValue, float currentValue)
	{
		return newValue >= currentValue;
	}

	private void GameManager_OnGameStateChanged(GameState gameState, GameState nextState)
	{
		if (nextState == GameState.Result)
		{
			this.SaveMission();
		}
	}
}
