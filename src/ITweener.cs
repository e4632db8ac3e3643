public interface ITweener
{
	bool IsReversed { get; set; }

	void Play(bool forward);

	void ResetTween();

	void SetOnFinishedDelegate(System.Action<ITweener> onFinished);
}
