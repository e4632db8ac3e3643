/*
 * Serializable pair of tk2d sprite collections, one for weapons, one for tanks.
 */
using System;

[Serializable]
public struct CardsSpriteCollections
{
	public tk2dSpriteCollectionData weapons;
	public tk2dSpriteCollectionData tanks;
}
