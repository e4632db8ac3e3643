using UnityEngine;

public class MatchSearchPopup : GUIPopup
{
	[SerializeField]
	private tk2dTextMesh timeLabel;

	[SerializeField]
	private tk2dUIItem cancelButton;

	private float searchTime;
	private int shownSeconds = -1;

	public float SearchTime
	{
		get { return searchTime; }
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		searchTime = 0f;
		shownSeconds = -1;
		UpdateTimeLabel();
		if (cancelButton != null)
		{
			cancelButton.OnClick += CancelButton_OnClick;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (cancelButton != null)
		{
			cancelButton.OnClick -= CancelButton_OnClick;
		}
	}

	private void Update()
	{
		searchTime += Time.unscaledDeltaTime;
		UpdateTimeLabel();
	}

	private void UpdateTimeLabel()
	{
		int seconds = (int)searchTime;
		if (seconds != shownSeconds && timeLabel != null)
		{
			shownSeconds = seconds;
			timeLabel.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
		}
	}

	private void CancelButton_OnClick()
	{
		SingletonMonoBehaviour<WebsocketsManager>.Instance.Disconnect();
		SingletonMonoBehaviour<WebsocketsManager>.Instance.Connect();
		Hide();
	}
}
