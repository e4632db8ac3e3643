using UnityEngine;

public class AchievementBase
{
	private const string PROGRESS_KEY = "achievement_progress_";
	private const string REACHED_KEY = "achievement_reached_";
	private const int PERCENT_REACH = 100;

	private AchivementType currentType;
	private string achievementID;
	private int reach;
	private float progress;
	private bool isReached;

	public AchievementBase(AchivementType type, string id, int reach)
	{
		currentType = type;
		achievementID = id;
		this.reach = reach;
		progress = CustomPlayerPrefs.GetFloat(PROGRESS_KEY + id, 0f);
		isReached = CustomPlayerPrefs.GetBool(REACHED_KEY + id, false);
	}

	public AchievementBase(string id, bool completed, float percentCompleted)
	{
		achievementID = id;
		reach = PERCENT_REACH;
		progress = percentCompleted;
		isReached = completed;
	}

	public AchivementType CurrentType
	{
		get
		{
			return currentType;
		}
	}

	public string AchievementID
	{
		get
		{
			return achievementID;
		}
	}

	public float Progress
	{
		get
		{
			return progress;
		}
	}

	public bool IsReached
	{
		get
		{
			return isReached;
		}
	}

	public double PercentCompleted
	{
		get
		{
			return reach > 0 ? Mathf.Clamp01(progress / reach) * PERCENT_REACH : 0.0;
		}
	}

	public void ChangeProgress(float newProgress)
	{
		progress = newProgress;
		CustomPlayerPrefs.SetFloat(PROGRESS_KEY + achievementID, progress);

		if (!isReached && progress >= reach)
		{
			isReached = true;
			CustomPlayerPrefs.SetBool(REACHED_KEY + achievementID, true);
		}

		ReportProgress(PercentCompleted);
	}

	public void ForceShow()
	{
		isReached = true;
		CustomPlayerPrefs.SetBool(REACHED_KEY + achievementID, true);
		ReportProgress(PERCENT_REACH);
	}

	private void ReportProgress(double percent)
	{
		if (string.IsNullOrEmpty(achievementID) || !SingletonMonoBehaviour<GameCenterManager>.Instance.IsAuthenticated)
		{
			return;
		}

		Social.ReportProgress(achievementID, percent, (success) =>
		{
			CustomDebug.Log("Achievement " + achievementID + " reported: " + success);
		});
	}
}
