using UnityEngine;

public class GUIWeaponShootInfo : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh weaponLabel;

	[SerializeField]
	private TweenBase[] tweens;

	[SerializeField]
	private float lifeTime = 1.5f;

	public void Show(string text)
	{
		if (weaponLabel != null)
		{
			weaponLabel.text = text;
		}
		if (tweens != null)
		{
			foreach (TweenBase tween in tweens)
			{
				tween.SetBeginStateImmediately();
				tween.SetEndState();
			}
		}
		Destroy(gameObject, lifeTime);
	}
}
