/*
 * Serializable group of the tk2d sprite collections for weapon, coin and tank rewards.
 */
using UnityEngine;
using System;

[Serializable]
public struct RouletteSpriteCollections
{
    public tk2dSpriteCollectionData weapons;
    public tk2dSpriteCollectionData coins;
    public tk2dSpriteCollectionData tanks;
}
