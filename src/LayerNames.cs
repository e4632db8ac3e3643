/*
 * Unity layer names kept as constants. A value must match a layer name defined in the project for
 * Unity's name-based layer lookups to find it, so edit values only together with the project's
 * layer settings.
 */
using UnityEngine;

public struct LayerNames
{
    public const string TERRAIN_LAYER_NAME = "Terrain";
    public const string DEFAULT_LAYER_NAME = "Default";
    public const string DEFAULT_TANK_LAYER = "Tank";
    public const string CURRENT_TANK_LAYER = "CurrentTank";
    public const string STONE_LAYER = "Stone";
    public const string BACK_TERRAIN_LAYER_NAME = "BackTerrain";
    public const string ANIMAL_LAYER = "Animale";
    public const string WEAPON_LAYER = "Weapon";
    public const string TANK_FOR_WEAPON_COLLISION_CHECKING = "TankForWeaponCollisionChecking";
    public const string UI_LAYER_NAME = "UI";
}
