using UnityEngine;

public class GUIScreen : GUIControl
{
	[SerializeField]
	private ScreenType type;

	private bool isOpened;
	private bool isAnimating;

	public ScreenType Type
	{
		get { return type; }
	}

	public bool IsOpened
	{
		get { return isOpened; }
	}

	public bool IsAnimating
	{
		get { return isAnimating; }
	}

	public virtual void OpenAnimationStart()
	{
		isAnimating = true;
	}

	public virtual void OpenAnimationEnd()
	{
		isAnimating = false;
		isOpened = true;
	}

	public virtual void CloseAnimationStart()
	{
		isAnimating = true;
		isOpened = false;
	}

	public virtual void CloseAnimationEnd()
	{
		isAnimating = false;
	}
}
