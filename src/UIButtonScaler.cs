using UnityEngine;

public class UIButtonScaler : MonoBehaviour
{
	[SerializeField]
	private tk2dUIItem button;

	[SerializeField]
	private Transform target;

	[SerializeField]
	private float pressedScale = 0.9f;

	private Vector3 normalScale = Vector3.one;

	private Transform Target
	{
		get { return target != null ? target : transform; }
	}

	private void Awake()
	{
		if (button == null)
		{
			button = GetComponent<tk2dUIItem>();
		}
		normalScale = Target.localScale;
	}

	private void OnEnable()
	{
		if (button != null)
		{
			button.OnDown += Button_OnDown;
			button.OnRelease += Button_OnRelease;
		}
	}

	private void OnDisable()
	{
		if (button != null)
		{
			button.OnDown -= Button_OnDown;
			button.OnRelease -= Button_OnRelease;
		}
		Target.localScale = normalScale;
	}

	private void Button_OnDown()
	{
		Target.localScale = normalScale * pressedScale;
	}

	private void Button_OnRelease()
	{
		Target.localScale = normalScale;
	}
}
