/*
 * Decides when a weapon's action triggers. Each component holds one condition: a timer, a
 * position, a rotation, vertical velocity, or distance to a collision surface. The weapon calls
 * UpdateActivation every frame, and each branch calls Activate once its condition holds. Activate
 * also receives collision events, checks the activation type, the weapon's action type and the
 * collision type, runs the weapon's ActivationActivity and can remove itself. For distance
 * activations with the height check on, OnEnable starts a coroutine that enables the height test
 * only after a delay.
 */
using UnityEngine;
using System.Collections;
using System;

public class WeaponActivation : MonoBehaviour
{
    #region Serializable Fields

    [Header("Timer")]
    [SerializeField]
    private float startActivationTime = -1;

    [SerializeField]
    protected WeaponActivationType activationType;

    [SerializeField]
    protected WeaponActionType actionType;

    [SerializeField]
    private bool isAutoRemoved;

    [SerializeField]
    private bool isDisableCameraFollowAfterActivation;

    [Header("Collision")]
    [SerializeField]
    private CollideObjectType collideType;

    [Header("Velocity")]
    [SerializeField]
    private float velocityRatio;

    [SerializeField]
    private bool isRandomTimeInRange;

    [SerializeField]
    private float timeRange;

    [Header("Position")]
    [SerializeField]
    private Vector3 activatePosition;

    [SerializeField]
    private bool activateOnX;

    [SerializeField]
    private bool activateOnY;

    [SerializeField]
    private bool activateOnZ;

    [SerializeField]
    private bool isActivateOnXIncrease;

    [SerializeField]
    private bool isActivateOnXDecrease;

    [Header("Rotation")]
    [SerializeField]
    private Vector3 activateRotation;

    [SerializeField]
    private bool activateOnRotationX;

    [SerializeField]
    private bool activateOnRotationY;

    [SerializeField]
    private bool activateOnRotationZ;

    [Header("Distance")]
    [SerializeField]
    private bool isActivateOnDistance;

    [SerializeField]
    private float activationDistance;

    [SerializeField]
    private float activationHieght = 1000;

    [SerializeField]
    private bool isActivateOnHeight;

    [SerializeField]
    private float checkingHieghtActivationDelay = 1;

    #endregion

    #region Private Fields

    private float time;

    /// <summary>
    /// A value of -1 means not computed. Any value of zero or below makes the ActivationTime getter
    /// recompute it.
    /// </summary>
    private float activationTime = -1;

    private Transform cachedTransform;

    private bool isNeedCheckHeight;

    #endregion

    #region Properties

    public WeaponActivationType ActivationType
    {
        get
        {
            return activationType;
        }
        set
        {
            activationType = value;
        }
    }
    public WeaponActionType ActionType
    {
        get
        {
            return actionType;
        }
        set
        {
            actionType = value;
        }
    }

    public bool IsRandomTimeInRange
    {
        get
        {
            return isRandomTimeInRange;
        }
    }

    public float ActivationTime
    {
        get
        {
            // Caches only positive results. For example, with the default start of -1 and no
            // random range, the time is recalculated on every read and comes out as -1 each time.
            if (activationTime <= 0)
            {
                activationTime = CalculateWeaponActivationTime();
            }

            return activationTime;
        }
    }

    public bool IsAutoRemoved
    {
        get
        {
            return isAutoRemoved;
        }
        set
        {
            isAutoRemoved = value;
        }
    }

    public Vector3 ActivatePosition
    {
        get
        {
            return activatePosition;
        }
        set
        {
            activatePosition = value;
        }
    }

    public Vector3 ActivateRotation
    {
        get
        {
            return activateRotation;
        }
        set
        {
            activateRotation = value;
        }
    }

    public CollideObjectType CollideType
    {
        get
        {
            return collideType;
        }
        set
        {
            collideType = value;
        }
    }

    public bool ActivateOnX
    {
        get
        {
            return activateOnX;
        }
        set
        {
            activateOnX = value;
        }
    }

    public float Time
    {
        get
        {
            return time;
        }
        set
        {
            time = value;
        }
    }

    public bool IsActivateOnXDecrease
    {
        get
        {
            return isActivateOnXDecrease;
        }
        set
        {
            isActivateOnXDecrease = value;
        }
    }

    public bool IsActivateOnXIncrease
    {
        get
        {
            return isActivateOnXIncrease;
        }
        set
        {
            isActivateOnXIncrease = value;
        }
    }

    private Transform CachedTranform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = GetComponent<Transform>();
            }

            return cachedTransform;
        }
    }

    #endregion

    #region MonoBehaviour Funcions

    void OnEnable()
    {
        // The height check is not armed for the first part of flight. The coroutine sets
        // isNeedCheckHeight after 40% of checkingHieghtActivationDelay, which is 0.4 s with the
        // default of 1.
        if (ActivationType == WeaponActivationType.Distance && isActivateOnHeight)
        {
            StartCoroutine(StartCheckingHieghtActivationCoroutine(checkingHieghtActivationDelay));
        }
    }

    #endregion

    public void Activate(WeaponGeneral weapon, WeaponActivationType activationType, CollisionInfo collisionInfo)
    {
        bool collideTypeFits = true;

        if (collisionInfo != null)
        {
            // The collision type filter applies only to Collision activations. Any other type
            // passes, and so does a null collisionInfo.
            collideTypeFits = collideType == CollideObjectType.All || collisionInfo.Type == collideType || activationType != WeaponActivationType.Collision;
        }

        // All three conditions must hold, so an activation set up for the Physic action never
        // fires on a weapon whose ActionType differs.
        if (activationType == ActivationType
            && actionType == weapon.ActionType
            && collideTypeFits)
        {
            weapon.ActivationActivity();

            if (isDisableCameraFollowAfterActivation)
            {
                weapon.MustNotCameraFollow = true;
            }

            if (IsAutoRemoved)
            {
                // Removal goes through the weapon, which owns its list of activations.
                weapon.RemoveActivation(this);
            }
        }
    }

    public virtual void UpdateActivation(float deltaTime, WeaponGeneral weapon)
    {
        bool currentConditionReached = true;

        switch (ActivationType)
        {
            case WeaponActivationType.Timer:
             
                // Time builds up across frames. Once it reaches ActivationTime, Activate runs on
                // every later frame unless the activation was auto-removed.
                time += deltaTime;

                if (time >= ActivationTime)
                {
                    Activate(weapon, ActivationType,null);
                }

                break;

            case WeaponActivationType.Position:

                // Each enabled axis must be within 100 units of ActivatePosition. With no axis
                // flags set, the condition starts out true and only the directional checks below
                // can make it false.
                if (activateOnX)
                {
                    currentConditionReached = Mathf.Abs(ActivatePosition.x - CachedTranform.position.x) <= 100f;
                }

                if (activateOnY)
                {
                    currentConditionReached &= Mathf.Abs(ActivatePosition.y - CachedTranform.position.y) <= 100f;
                }

                if (activateOnZ)
                {
                    currentConditionReached &= Mathf.Abs(ActivatePosition.z - CachedTranform.position.z) <= 100f;
                }

                if(IsActivateOnXIncrease)
                {
                    // The weapon's x must lie from ActivatePosition.x up to 400 beyond it. For
                    // example, a target of 1400 accepts any x from 1400 to 1800, so a fast shot
                    // that jumps past the exact point still triggers.
                    currentConditionReached &=  ActivatePosition.x <= CachedTranform.position.x && ((ActivatePosition.x + 400f ) >= CachedTranform.position.x);
                }

                if (IsActivateOnXDecrease)
                {
                    // The mirror of the increasing case: x from ActivatePosition.x - 400 up to
                    // ActivatePosition.x.
                    currentConditionReached &=  ActivatePosition.x >= CachedTranform.position.x && ((ActivatePosition.x - 400f ) <= CachedTranform.position.x);
                }

                if (currentConditionReached)
                {
                    Activate(weapon, ActivationType, null);
                }

                break;

            case WeaponActivationType.Rotation:

                if (activateOnRotationX)
                {
                    // Accepts the target angle within 5 degrees, or the mirrored angle 180 -
                    // euler. For example, a target of 30 matches euler angles of 30 or 150.
                    currentConditionReached = Mathf.Abs(ActivateRotation.x - CachedTranform.eulerAngles.x) <= 5 
                        || Mathf.Abs(ActivateRotation.x - (180-CachedTranform.eulerAngles.x)) <= 5;
                }

                if (activateOnRotationY)
                {
                    currentConditionReached &= Mathf.Abs(ActivateRotation.y - CachedTranform.eulerAngles.y) <= 5 
                        || Mathf.Abs(ActivateRotation.y - (180 - CachedTranform.eulerAngles.y)) <= 5;
                }

                if (activateOnRotationZ)
                {
                    currentConditionReached &= Mathf.Abs(ActivateRotation.z - CachedTranform.eulerAngles.z) <= 5 
                        || Mathf.Abs(ActivateRotation.z - (180 - CachedTranform.eulerAngles.z)) <= 5;
                }

                if (currentConditionReached)
                {
                    Activate(weapon, ActivationType, null);
                }

                break;

            case WeaponActivationType.Velocity:

                // For example, a velocityRatio of -500 accepts any vertical velocity from -735 to
                // -265.
                if (Mathf.Abs(weapon.MovementsPhysics.VelocityVector.y - velocityRatio) <= 235f)
                {
                    Activate(weapon, ActivationType, null);
                }

                break;

            case WeaponActivationType.Distance:
                
                currentConditionReached = false;

                Vector3 collidePosition = new Vector3();

                bool isHitTerrain = false;
                bool isHitHeight = false;

                // Asks the weapon for a collision point within activationDistance + 200. The 2D
                // distance must then be strictly below activationDistance.
                if (isActivateOnDistance 
                    && weapon.GetCollidePosition(weapon.MovementsPhysics.CollideObjectType, ref collidePosition, activationDistance + 200f, float.MaxValue))
                {
                    isHitTerrain = Vector2.Distance(collidePosition.ToVector2(), weapon.CachedTransform.position.ToVector2()) < activationDistance;
                }

                // The same test with activationHieght, using a -90 argument. It runs only after
                // the delay coroutine has armed it.
                if (isActivateOnHeight
                     && isNeedCheckHeight
                     && weapon.GetCollidePosition(weapon.MovementsPhysics.CollideObjectType, ref collidePosition, activationHieght + 200f, -90f)) 
                {
                    isHitHeight = Vector2.Distance(collidePosition.ToVector2(), weapon.CachedTransform.position.ToVector2()) < activationHieght;
                }

                currentConditionReached = isHitHeight || isHitTerrain;

                if (currentConditionReached)
                {
                    Activate(weapon, ActivationType, null);                  
                }

                break;
        }

    }
    

    public float CalculateWeaponActivationTime()
    {
        // Gives a value from startActivationTime up to startActivationTime + timeRange, using the
        // level's shared random source.
        float calculatedTime = (float)(isRandomTimeInRange ? SingletonMonoBehaviour<LevelManager>.Instance.Level.Random.NextDouble() * timeRange + startActivationTime : startActivationTime);

        return calculatedTime;
    }

    private IEnumerator StartCheckingHieghtActivationCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay * 0.4f);

        isNeedCheckHeight = true;
    }
}
