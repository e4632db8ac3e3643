using UnityEngine;

public class TweenTk2dSpriteScale : TweenBase
{
	[SerializeField]
	private tk2dBaseSprite sprite;

	[SerializeField]
	private Vector3 beginScale = Vector3.one;

	[SerializeField]
	private Vector3 endScale = Vector3.one;

	private tk2dBaseSprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponent<tk2dBaseSprite>();
			}
			return sprite;
		}
	}

	protected override void OnUpdate(float value)
	{
		if (Sprite != null)
		{
			Sprite.scale = Vector3.LerpUnclamped(beginScale, endScale, value);
		}
	}
}
