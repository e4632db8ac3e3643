using UnityEngine;

public class GUIScreen : GUIControl
{
	[SerializeField]
	private ScreenType type;

	public ScreenType Type
	{
		get { return type; }
	}

	public virtual void OpenAnimationStart()
	{
		GUIManager.InputDisable(this);
	}

	public virtual void OpenAnimationEnd()
	{
		GUIManager.InputEnable(this);
	}

	public virtual void CloseAnimationStart()
	{
		GUIManager.InputDisable(this);
	}

	public virtual void CloseAnimationEnd()
	{
		GUIManager.InputEnable(this);
	}

	protected virtual void OnDestroy()
	{
		GUIManager.InputEnable(this);
	}
}
