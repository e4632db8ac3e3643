// Stands in for 2D Toolkit's tk2dSpriteFromTexture: builds a one-sprite collection from a texture.
using UnityEngine;

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;

	private tk2dSpriteCollectionData spriteCollection;
	private tk2dBaseSprite sprite;

	public tk2dBaseSprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponent<tk2dBaseSprite>();
				if (sprite == null)
				{
					sprite = gameObject.AddComponent<tk2dSprite>();
				}
			}
			return sprite;
		}
	}

	private void Awake()
	{
		ForceBuild();
	}

	public void Clear()
	{
		if (spriteCollection != null)
		{
			Destroy(spriteCollection);
			spriteCollection = null;
		}
	}

	public void ForceBuild()
	{
		Clear();
		if (texture == null)
		{
			return;
		}
		float unitsPerPixel = spriteCollectionSize.UnitsPerPixel;
		Vector3 size = new Vector3(texture.width * unitsPerPixel, texture.height * unitsPerPixel, 0f);
		int column = (int)anchor % 3;
		int row = (int)anchor / 3;
		Vector3 center = new Vector3((0.5f - column * 0.5f) * size.x, (0.5f - row * 0.5f) * size.y, 0f);
		Material material = new Material(Shader.Find("tk2d/BlendVertexColor"));
		material.mainTexture = texture;
		spriteCollection = gameObject.AddComponent<tk2dSpriteCollectionData>();
		spriteCollection.spriteCollectionName = texture.name;
		spriteCollection.spriteDefinitions = new[]
		{
			new tk2dSpriteDefinition
			{
				name = texture.name,
				material = material,
				materialInst = material,
				boundsData = new[] { center, size },
				untrimmedBoundsData = new[] { center, size }
			}
		};
		Sprite.SetSprite(spriteCollection, 0);
	}
}
