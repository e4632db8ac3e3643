/*
 * A child that moves with its scale sign inverted while it is inside the terrain. When its y is no
 * longer below the starting terrain surface at its route index, it activates. Activation reshapes
 * the terrain, runs the explosion and flags the weapon for removal. A collision activates it only
 * when it is already touching terrain and the hit is terrain or a tank. At launch it plays an
 * activate effect and emits tiles facing opposite its velocity angle.
 */
using UnityEngine;

public class AugerStrikeEmpty : WeaponGeneral
{
    private float offsetY;

    private int routIndex;

    private int RoutIndex
    {
        get
        {
            // Computed lazily from the first query and then cached. The check compares against the
            // surface at that first column even after the weapon moves sideways. Zero means not
            // yet computed, so an index of 0 is looked up again on every read.
            if (routIndex == 0)
            {
                routIndex = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.GetRoutIndex(CachedTransform.position);
            }
            return routIndex;
        }
    }

    protected float OffsetY
    {
        get
        {
            // Zero also serves as not yet computed, so a terrain at local y 0 is re-read on every
            // access.
            if (offsetY == 0f)
            {
                offsetY = 0f - SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.localPosition.y;
            }
            return offsetY;
        }
    }

    private void Awake()
    {
        base.MovementsPhysics.ScaleSignMultiple = -1f;
    }

    public override void UpdateWeapon(float deltaTime)
    {
        base.UpdateWeapon(deltaTime);
        // Leaving the terrain triggers activation. The tile emitter is updated every frame either
        // way.
        if (!IsInTerrain(CachedTransform.position))
        {
            OnActivate();
        }
        if (EmissionTile != null)
        {
            EmissionTile.CustomUpdate(this);
        }
    }

    public override void StartCollision(CollisionInfo collisionInfo)
    {
        if (MovementsPhysics.IsInCollisionWithTerrain && (collisionInfo.Type == CollideObjectType.Terrain || collisionInfo.Type == CollideObjectType.Tank))
        {
            OnActivate();
        }
    }

    protected override void StartMovingAction()
    {
        WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnActivate, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CachedTransform.position - Vector3.forward * 70f);
        if (EmissionTile != null)
        {
			EmissionTile.Emit(SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.DecalsRoot, CachedTransform.position, 0f, Vector3.forward * (VelocityAngle - 180f));
        }
        base.StartMovingAction();
    }

    /// <summary>
    /// Left empty so the base collision handling never runs. StartCollision and the terrain check
    /// are the only triggers.
    /// </summary>
    public override void HandleCollision(CollisionInfo collisionInfo)
    {
    }

    protected virtual void OnActivate()
    {
        IncreaseDecreaseTerrain();
        ExplosionActions();
        IsNeedDestroy = true;
    }

    private bool IsInTerrain(Vector3 position)
    {
        // The weapon counts as inside when its y is below the starting terrain point's y at
        // RoutIndex minus OffsetY.
        return position.y < SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints[RoutIndex].y - OffsetY;
    }
}
