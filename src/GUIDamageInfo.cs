using UnityEngine;

public class GUIDamageInfo : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh damageLabel;

	[SerializeField]
	private Color damageColor = Color.red;

	[SerializeField]
	private Color healColor = Color.green;

	[SerializeField]
	private TweenBase[] tweens;

	[SerializeField]
	private float lifeTime = 1.5f;

	public void ShowDamage(float damage, bool isDecreaseHealth)
	{
		if (damageLabel != null)
		{
			damageLabel.text = (isDecreaseHealth ? "-" : "+") + Mathf.RoundToInt(Mathf.Abs(damage));
			damageLabel.color = isDecreaseHealth ? damageColor : healColor;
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
