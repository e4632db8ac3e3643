using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIManager : SingletonMonoBehaviour<GUIManager>
{
	[Serializable]
	public struct CurveInfo
	{
		public string key;
		public AnimationCurve curve;
	}

	private const float IPAD_MAX_ASPECT = 1.5f;
	private const float IPHONE_X_MIN_ASPECT = 2f;

	[SerializeField]
	private Camera guiCamera;

	[SerializeField]
	private GUIBackScreen backScreen;

	[SerializeField]
	private GUIShadeScreen shadeScreen;

	[SerializeField]
	private GUISwitchScreen switchScreen;

	[SerializeField]
	private GUICenterScreenAnimation centerScreenAnimation;

	[SerializeField]
	private GUISplashLoader splashLoader;

	[SerializeField]
	private List<CurveInfo> curves = new List<CurveInfo>();

	[SerializeField]
	private float iphoneXOffset = 60f;

	private readonly HashSet<object> inputLockers = new HashSet<object>();

	public static event Action OnOpenAnimation;

	public static event Action OnCloseAnimation;

	public Camera GUICamera
	{
		get { return guiCamera != null ? guiCamera : tk2dUIManager.Instance.UICamera; }
	}

	public static float GuiScale
	{
		get
		{
			GUIManager manager = InstanceIfExist;
			Camera camera = manager != null ? manager.guiCamera : null;
			if (camera == null || !camera.orthographic || camera.pixelHeight <= 0)
			{
				return 1f;
			}
			return 2f * camera.orthographicSize / camera.pixelHeight;
		}
	}

	private static float Aspect
	{
		get { return (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Max(1, Mathf.Min(Screen.width, Screen.height)); }
	}

	public static bool IsIpad
	{
		get { return Aspect < IPAD_MAX_ASPECT; }
	}

	public static bool IsIphoneX
	{
		get { return Aspect >= IPHONE_X_MIN_ASPECT; }
	}

	public static Vector2 Offset
	{
		get
		{
			GUIManager manager = InstanceIfExist;
			return IsIphoneX && manager != null ? new Vector2(manager.iphoneXOffset * GameManager.RetinaMultiplier, 0f) : Vector2.zero;
		}
	}

	public static bool IsInputEnabled
	{
		get { return InstanceIfExist == null || InstanceIfExist.inputLockers.Count == 0; }
	}

	public static GUIPopup ActivePopup
	{
		get
		{
			GUIPopupManager manager = SingletonMonoBehaviour<GUIPopupManager>.InstanceIfExist;
			return manager != null ? manager.ActivePopup : null;
		}
	}

	public static PopupType AcivePopupType
	{
		get { return ActivePopup != null ? ActivePopup.TypePopup : PopupType.None; }
	}

	public static Transform ChestTransform
	{
		get { return Instance.shadeScreen != null ? Instance.shadeScreen.ChestTransform : Instance.transform; }
	}

	public static GUIPopup ShowPopup(PopupType type)
	{
		return SingletonMonoBehaviour<GUIPopupManager>.Instance.ShowPopup(type);
	}

	public static GUIPopup ShowAdditionalPopup(PopupType type)
	{
		return SingletonMonoBehaviour<GUIPopupManager>.Instance.ShowAdditionalPopup(type);
	}

	public static void ClearPopups()
	{
		GUIPopupManager manager = SingletonMonoBehaviour<GUIPopupManager>.InstanceIfExist;
		if (manager != null)
		{
			manager.ClearPopups();
		}
	}

	public static void InputDisable(object owner)
	{
		Instance.inputLockers.Add(owner);
		UpdateInput();
	}

	public static void InputEnable(object owner)
	{
		if (InstanceIfExist != null)
		{
			InstanceIfExist.inputLockers.Remove(owner);
		}
		UpdateInput();
	}

	public static void InputEnableAfterDelay(float delay, object owner)
	{
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(Instance, () => InputEnable(owner), delay);
	}

	private static void UpdateInput()
	{
		if (InstanceIfExist != null)
		{
			InstanceIfExist.inputLockers.RemoveWhere(owner => owner == null || (owner is UnityEngine.Object && (UnityEngine.Object)owner == null));
		}
		tk2dUIManager.Instance.InputEnabled = IsInputEnabled;
	}

	public static void ShowBackScreen()
	{
		if (Instance.backScreen != null)
		{
			Instance.backScreen.ShowBackScreen();
		}
	}

	public static void HideBackScreen()
	{
		if (Instance.backScreen != null)
		{
			Instance.backScreen.HideBackScreen();
		}
	}

	public static void OpenAnimation(Action callback, bool callRaiseAction = true)
	{
		Action onOpened = () =>
		{
			if (callback != null)
			{
				callback();
			}
			if (callRaiseAction && OnOpenAnimation != null)
			{
				OnOpenAnimation();
			}
		};
		if (Instance.switchScreen != null)
		{
			Instance.switchScreen.Open(onOpened, false);
		}
		else
		{
			onOpened();
		}
	}

	public static void CloseAnimation(Action callback, bool callRaiseAction = true)
	{
		Action onClosed = () =>
		{
			if (callback != null)
			{
				callback();
			}
			if (callRaiseAction && OnCloseAnimation != null)
			{
				OnCloseAnimation();
			}
		};
		if (Instance.switchScreen != null)
		{
			Instance.switchScreen.Close(onClosed, false);
		}
		else
		{
			onClosed();
		}
	}

	public static void RemoveSplash(Action callback)
	{
		if (Instance.splashLoader != null && Instance.splashLoader.gameObject.activeInHierarchy)
		{
			Instance.splashLoader.FadeSplash(callback);
		}
		else if (callback != null)
		{
			callback();
		}
	}

	public static void PlayNotEnoughCardsAnimation()
	{
		if (Instance.centerScreenAnimation != null)
		{
			Instance.centerScreenAnimation.PlayNotEnoughAnimation();
		}
	}

	public static void PlayNotEnoughTanksAnimationX4()
	{
		if (Instance.centerScreenAnimation != null)
		{
			Instance.centerScreenAnimation.PlayNotTanksAnimationX4();
		}
	}

	public static void PlayNotEnoughTanksAnimationX6()
	{
		if (Instance.centerScreenAnimation != null)
		{
			Instance.centerScreenAnimation.PlayNotTanksAnimationX6();
		}
	}

	public AnimationCurve GetCurve(string key)
	{
		int index = curves.FindIndex(item => item.key == key);
		if (index < 0)
		{
			CustomDebug.LogError("GUIManager: no curve " + key);
			return AnimationCurve.Linear(0f, 0f, 1f, 1f);
		}
		return curves[index].curve;
	}
}
