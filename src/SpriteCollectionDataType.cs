using System;

[Serializable]
public struct SpriteCollectionDataType
{
	public GiftType type;
	public tk2dSpriteCollectionData collectionData;
}
