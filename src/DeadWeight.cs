/*
 * Steers a shot through a loop and then dives it at a nearby enemy tank. StartMovingAction places
 * one position activation in front of each living enemy. When one of them fires, PhysicActivity
 * slows the shot, starts the loop and removes every activation. UpdateWeapon then turns the
 * velocity angle each frame until it passes the upper band and then the lower band, and at that
 * point AimToTank redirects it. A collision damages any tank that was hit, reshapes the terrain,
 * explodes and flags destruction.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeadWeight : WeaponGeneral
{
    #region Serializable Fields

    [Header("DeadWeight")]

      
    [SerializeField]
    private float velocityHigherBorder = -80;

    [SerializeField]
    private float velocityLowerBorder = -100;

    float speedOndrawingLoop = 8400;
        //speed of weapon in loop

    float distanceAfterActivateForDrawingLoop = 600;

    float checkingTankInLoopRadius = 1850;
        //distance where tank will be defined as possible taget after loop;

    float stepAngleChange = 7;
        //How fast weapon will change angle

    #endregion

    #region Private Fields

    private bool wasDrawLoop = false;

    /// <summary>
    /// Zero means not yet computed. The property below fills it with +1 or -1 on first use and
    /// keeps it from then on.
    /// </summary>
    private float directionSign;

    #endregion

    #region Properties

    private float DirectionSign
    {
        get
        {
            if(directionSign == 0)
            {
                // Angles from -90 to 90 give +1 and anything else gives -1. For example, 120 gives
                // -1. Because the result is never zero, the sign is fixed at the first read.
                directionSign = ((this.VelocityAngle >= -90f && this.VelocityAngle <= 0f)
                                   || (this.VelocityAngle >= 0f && this.VelocityAngle <= 90f))
                                  ? 1
                                  : -1;
            }
            return directionSign;
        }
    }

    private bool IsNeedLoop
    {
        get;
        set;
    }

    private float StartVelocityAngle
    {
        get;
        set;
    }

    #endregion

    public override void UpdateWeapon(float deltaTime)
    {
        base.UpdateWeapon(deltaTime);

        if (IsNeedLoop)
        {
            // Ends the loop only after wasDrawLoop has been set and the angle then falls between
            // -100 and -80.
            if (VelocityAngle >= velocityLowerBorder && VelocityAngle <= velocityHigherBorder && wasDrawLoop)
            {
                AimToTank();
                IsNeedLoop = false;	
            }
            else
            {
                // Turns stepAngleChange degrees per 1/60 s, scaled by frame time. At deltaTime
                // 0.0167 that is about 7 degrees, or about 420 degrees per second.
                ChangeMoveParametrs(VelocityAngle + DirectionSign * stepAngleChange * deltaTime * 60f,
                                           Velocity, 0, 0);

                // With the defaults this is the band from 80 to 100 degrees. Reaching it marks the
                // first half of the loop as done.
                if (VelocityAngle <= -velocityLowerBorder && VelocityAngle >= -velocityHigherBorder )
                {
                    wasDrawLoop = true;
                }
            }
        }
    }

    protected override void PhysicActivity()
    {      
        StartVelocityAngle = VelocityAngle;
        // Slows the shot to 40% of the loop speed, which is 3360 with the default 8400. AimToTank
        // later restores the full speed.
        StartDrawLoop();

        // Clears every activation so that the remaining tanks' position triggers cannot restart
        // the loop.
        foreach (var activation in Activations)
        {
            RemoveActivation(activation);
        }
    }

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);

        if (collisionInfo.Type == CollideObjectType.Tank)
        {
            WeaponDamage.Hit(this.Level, collisionInfo.Tank);
        }

        IncreaseDecreaseTerrain();
        WeaponEffect.ClearEffects();
        ExplosionActions();

        IsNeedDestroy = true;
    }

    protected override void StartMovingAction()
    {
        foreach (Tank tank in this.Level.EnemyTeam)
        {
            if (tank.IsAlive)
            {
                WeaponActivation activation = gameObject.AddComponent<WeaponActivation>();

                activation.ActivationType = WeaponActivationType.Position;
                activation.ActivateOnX = false;
                activation.IsActivateOnXIncrease = DirectionSign == 1f;
                activation.IsActivateOnXDecrease = DirectionSign == -1f;
                // The trigger point is distanceAfterActivateForDrawingLoop short of the tank's
                // center on the side the shot comes from. For a shot moving right (+1) toward a
                // tank at x = 2000, it is x = 1400.
                activation.ActivatePosition = tank.CenterPoint.transform.position - DirectionSign * Vector3.right * distanceAfterActivateForDrawingLoop;

                // Clamps the x coordinate to the terrain borders so the trigger stays reachable
                // inside the playfield.
                Vector3 activatePosition = new Vector3(Mathf.Clamp(activation.ActivatePosition.x, TerrainManager.Instance.CurrentTerrain.LeftBorder, TerrainManager.Instance.CurrentTerrain.RightBorder),
                                                       activation.ActivatePosition.y, 
                                                       activation.ActivatePosition.z);

                activation.ActivatePosition = activatePosition;
                activation.ActionType = WeaponActionType.Physic;
                activation.IsAutoRemoved = true;
                activation.CollideType = CollideObjectType.All;

                Activations.Add(activation);
            }
        }

        // Applies level settings before base movement starts.
        WeaponLevelActivity();

        base.StartMovingAction();
    }

    //start of the loop
    private void  StartDrawLoop()
    {
        ChangeMoveParametrs(VelocityAngle, speedOndrawingLoop * 0.4f, 0, 0);
        IsNeedLoop = true;
    }

    //send weapon to random tank
    private void AimToTank()
    {
        List<Tank> suitableTanks = new List<Tank>();

        foreach (Tank tank in Level.EnemyTeam)
        {
            if (tank != null)
            {
                // Only horizontal distance counts. The break keeps the first living tank found
                // within checkingTankInLoopRadius, so the list holds at most one tank.
                if (Mathf.Abs(tank.transform.position.x - this.CachedTransform.position.x) <= checkingTankInLoopRadius && tank.IsAlive)
                {
                    suitableTanks.Add(tank);
                    break;
                }
            }
        }

        if (suitableTanks.Count > 0)
        {
            int ind = Level.Random.Next(0, suitableTanks.Count - 1);
            Vector3 selectedTank = suitableTanks[ind].CachedTransform.position;

            WeaponFlyType = WeaponFlyType.Direct;

            // Atan only covers -90 to 90 degrees. The next line subtracts 180 when the target lies
            // to the left, so the angle points toward it. For example, a target up and to the left
            // gives 45, which becomes -135.
            float newAngle = Mathf.Atan((selectedTank.y - CachedTransform.position.y) / (selectedTank.x - CachedTransform.position.x)) * Mathf.Rad2Deg;
            newAngle = (selectedTank - CachedTransform.position).normalized.x < 0f ? newAngle - 180f : newAngle;

            // Direct flight at full loop speed toward the chosen tank. If no tank was in range,
            // the shot keeps its current motion.
            ChangeMoveParametrs(newAngle, speedOndrawingLoop, 0, 0);
        }
    }
   
}
