// Stands in for 2D Toolkit's tk2dBaseSprite: a sprite that shows one definition of a sprite collection.
using UnityEngine;

public abstract class tk2dBaseSprite : tk2dBaseMesh
{
	public enum Anchor
	{
		LowerLeft,
		LowerCenter,
		LowerRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		UpperLeft,
		UpperCenter,
		UpperRight
	}

	[SerializeField] private tk2dSpriteCollectionData collection;
	[SerializeField] private int _spriteId;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
		set { collection = value; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set { SetSprite(value); }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return collection != null && collection.IsValidSpriteId(_spriteId) ? collection.spriteDefinitions[_spriteId] : null; }
	}

	public void SetSprite(int newSpriteId)
	{
		SetSprite(collection, newSpriteId);
	}

	public bool SetSprite(string spriteName)
	{
		return SetSprite(collection, spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		if (newCollection == null || !newCollection.IsValidSpriteId(newSpriteId))
		{
			Debug.LogError("tk2dBaseSprite: no sprite " + newSpriteId + " in collection of " + name);
			return;
		}
		collection = newCollection;
		_spriteId = newSpriteId;
		OnSpriteChanged();
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		if (newCollection == null)
		{
			newCollection = collection != null ? collection : gameObject.AddComponent<tk2dSpriteCollectionData>();
		}
		int id = newCollection.GetSpriteIdByName(spriteName, -1);
		if (id == -1)
		{
			id = newCollection.AddSpriteDefinition(spriteName);
		}
		SetSprite(newCollection, id);
		return true;
	}

	public Bounds GetBounds()
	{
		return ScaleBounds(CurrentSprite != null ? CurrentSprite.GetBounds() : new Bounds(Vector3.zero, Vector3.zero));
	}

	public Bounds GetUntrimmedBounds()
	{
		return ScaleBounds(CurrentSprite != null ? CurrentSprite.GetUntrimmedBounds() : new Bounds(Vector3.zero, Vector3.zero));
	}

	protected virtual Bounds ScaleBounds(Bounds bounds)
	{
		Vector3 center = Vector3.Scale(bounds.center, scale);
		Vector3 size = Vector3.Scale(bounds.size, scale);
		return new Bounds(center, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
	}

	protected virtual void OnSpriteChanged()
	{
		if (CurrentSprite != null && CurrentSprite.materialInst != null)
		{
			CachedRenderer.material = CurrentSprite.materialInst;
		}
	}
}
