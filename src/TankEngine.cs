/*
 * Drives a tank along a terrain's polyline of points and through ballistic flights, falls and
 * jumps. FixedUpdate changes Speed by deltaSpeed each physics step, or by brakingSpeed while
 * braking, clamps it to plus or minus defaultSpeed, and UpdateTankPosition walks the resulting
 * distance segment by segment over terrain points converted by GetPoint. Fuel is recomputed from
 * the accumulated moving time, and Tank.ForceStop is called when fuel is empty or a border route
 * index is reached. While isFlight is set, FixedUpdate advances a parabolic path instead, until
 * IsNeedSetTankOnTerrain reports the tank below the ground line and AfterFlightAction puts it back
 * on a route point. Falls, jumps and tilting to the ground normal run through the TweenPosition
 * and TweenRotation components, whose finish delegates chain the follow-up steps; Start must run
 * first because it records defaultSpeed, the fuel maximum and the borders.
 */
using UnityEngine;
using System;


/// <summary>
/// Both tween components are fetched lazily with GetComponent in their properties, so these
/// attributes keep them present on the same GameObject.
/// </summary>
[RequireComponent(typeof(TweenPosition))]
[RequireComponent(typeof(TweenRotation))]
public class TankEngine : MonoBehaviour 
{
	/// <summary>
	/// Raises the moving state changed event.
	/// </summary>
	public static event Action<Tank, MovingState> OnMovingStateChanged;
    /// <summary>
    /// Raised once per moving physics step from UpdateTankPosition with the absolute distance of
    /// that step, before fuel is recalculated and before the position changes.
    /// </summary>
    public static event Action<float> OnMoveSomeDistance;

    /// <summary>
    /// UpdatePosition assigns one of these two values to the position tween's duration just before
    /// it sets IsFall.
    /// </summary>
    private const float FALL_DURATION = 0.0f;
    private const float FALL_EXPLOSION_DURATION = 0.5f;

    /// <summary>
    /// Curve names passed to GUIManager.GetCurve to pick the animation curve of the position tween
    /// for explosions, deaths and falls.
    /// </summary>
    private const string ON_TANK_EXPLOSION_FALL = "OnTankExplosionFall";
    private const string TANK_FALL_DOWN = "TankFallDown";
    private const string TANK_ON_DIE = "TankOnDie";
    private const string WAKE_UP_TANK = "WakeUpTank";

    [Header("Moving")]
    [SerializeField] private float brakingSpeed = 20f;
    /// <summary>
    /// Added to Speed on every physics step rather than scaled by time; with the defaults of 330
    /// and a cap of 900, Speed goes 330, 660, then 990 clamped to 900, reaching the cap on the
    /// third step.
    /// </summary>
    [SerializeField] private float accelerationSpeed = 330f;
    /// <summary>
    /// Start copies this inspector value into defaultSpeed, which becomes the clamp limit, and then
    /// resets the live speed to zero.
    /// </summary>
    [SerializeField] private float speed = 900f;
    /// <summary>
    /// Start copies the initial value into MaxGasTankVolume, so the inspector value is also the
    /// full-tank capacity.
    /// </summary>
    [SerializeField] private float gasTankVolume = 3000f;
    /// <summary>
    /// FreezeType.DecreaseSpeed divides defaultSpeed by this and multiplies tankOilUseMultiply by
    /// it; UnFreeze reverses both, so with 4 the speed cap of 900 becomes 225 and returns to 900.
    /// </summary>
    [SerializeField] private float tankSpeedDecreaseCoef = 4f;
    [SerializeField] private float tankOilUseMultiply = 1f;
    /// <summary>
    /// Minimum absolute Speed for IsNeedInitializeFlightAction to allow a flight; AfterFlightAction
    /// also lands the tank at half of it, 350 with the default.
    /// </summary>
    [SerializeField] private float speedForFlight = 700f;
    /// <summary>
    /// Upper limit on the slope factor in IsNeedInitializeFlightAction's flight test.
    /// </summary>
    [SerializeField] private float slopeFactorForFlight = 1f;
    [SerializeField] private float distanceForFallTerrainChange = 10f;

    /// <summary>
    /// Seconds of movement that empty a full tank: ReduceFuel sets volume to max times one minus
    /// time over this, so with 3000 and 4 seconds, one second of driving leaves 2250 and four
    /// seconds leave 0.
    /// </summary>
    [SerializeField] private float maxTankMovingTime = 4f;
    /// <summary>
    /// When false, UpdateTankPosition skips ReduceFuel and FixedUpdate no longer stops the tank for
    /// an empty tank.
    /// </summary>
    private bool isNeedReduceFuel = true;

    /// <summary>
    /// Margin in terrain points; Start puts the left border index at 10 and the right one at half
    /// the points array length minus 10, so 400 points give 10 and 190.
    /// </summary>
    private int movingRestrictionFromTerrainBorderInTerrainPoints = 10;

    [Header("Falling")]
    [SerializeField] private float minDistanceForFall = 1f;
    /// <summary>
    /// RotateToGround casts its ray downward from this far above the tank, with raycastScale as the
    /// ray's maximum length.
    /// </summary>
    private float raycastOffsetY = 300f;
    private float raycastScale = 10000f;
    [Header("Set tank on wheels after explodes")]
    [SerializeField] private float minAngleForJump = 35f;
    [SerializeField] private float jumpHeight = 500f;
    [SerializeField] private float jumpTime = 3f;


    


    [Header("Rotation")]
    [SerializeField] private MovementRotationSettings rotationSettings;
    [SerializeField] private float fallingSpeed;
    [SerializeField] private bool isdebuge;

    private float cachedDuration = -1f;
    private float cachedScaleDuration = -1f;
    private float scaleDuration = 1f;
    private float amountPerDelta = 1f;

    private bool isFall;
    /// <summary>
    /// Divides deltaTime in UpdateFlightPosition; 1 keeps real time, larger values slow the flight.
    /// </summary>
    private float flySlowdown = 1f;


    /// <summary>
    /// Свернуто для упрощения восприятия кода
    /// </summary>
    #region params

    private int terrainIndexShift = 1;
    /// <summary>
    /// Part of OffsetY, so every point returned by GetPoint or GetNewPosition sits this many units
    /// lower than the raw terrain coordinate plus the terrain's offset.
    /// </summary>
    private float tankPositionOffsetForYAxis = 15f;

    private TerrainManager terrainManager;
    private TerrainBase cachedTerrain;
    /// <summary>
    /// Starts at None; the State setter plays a dust effect only when leaving None for a move
    /// direction.
    /// </summary>
    private MovingState state = MovingState.None;
    private int currentRoutIndex = 0;
    /// <summary>
    /// Both border indices are set in Start; the CurrentRoutIndex setter clamps into them and
    /// IsMovementAvailable compares against them.
    /// </summary>
    private int leftTerrainPointIndexBorder = 0;
    private int rightTerrainPointIndexBorder = 0;
    private float defaultSpeed = 0;
    private float deltaSpeed = 0;
    /// <summary>
    /// Zero means not yet computed; the lazy OffsetX and OffsetY getters recompute while the stored
    /// value is still zero.
    /// </summary>
    private float offsetY = 0;
    private float offsetX = 0;
    private Transform cachedTransform;

    private Tank tank;
    private TweenPosition tweenPosition;
    private TweenRotation tweenRotation;
    private Vector3 beginPosition;
    private Vector3 endPosition;

    #endregion

    public float Speed
	{ 
		get { return speed; }
        // Clamped to plus or minus defaultSpeed; before Start defaultSpeed is 0, so any value set
        // then becomes 0, and after Freeze lowers defaultSpeed the next assignment clamps to the
        // smaller limit.
        set { speed = Mathf.Clamp(value, -defaultSpeed, defaultSpeed); }
	}
	/// <summary>
	/// Speed accelration or decceleration
	/// </summary>
	public float DeltaSpeed
	{
		get { return deltaSpeed; }
		set { deltaSpeed = value; }
	}

    public MovingState State
    {
        get { return state; }
        set 
        {
            // The dust effect is chosen from the old state, so it plays only when starting from
            // None, and its side name is opposite to the move direction.
            EffectType effectType = EffectType.None;

            if(state == MovingState.None)
            {
                if(value == MovingState.MoveRight)
                {
                    effectType = EffectType.TankDustOneLeft;
                }
                else if(value == MovingState.MoveLeft)
                {
                    effectType = EffectType.TankDustOneRigth;
                }
            }

            if (effectType != EffectType.None)
            {
                // The effect is parented under the current level, placed at the tank, and its z
                // rotation is the tank's tilt minus 180, so a level tank at 180 gives 0.
                var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(effectType, Tank.CurrentLevel.transform, 1.5f, true);
                effect.transform.position = CachedTransform.position;
                effect.transform.localEulerAngles = new Vector3(0, 0, CachedTransform.localEulerAngles.z - 180f);
            }

            // The event fires only on a real change; assigning the current state again is silent
            // apart from the effect check above.
            if(state != value)
            {
                state = value;
                if (OnMovingStateChanged != null)
                {
                    OnMovingStateChanged(Tank, value);
                }
            }
        }
    }

    private TerrainBase CachedTerrain
    {
        get
        {
            // The terrain is read once from the manager and kept; later reads reuse it as long as
            // the field is not null.
            if (cachedTerrain == null)
            {
                cachedTerrain = TerrainManager.CurrentTerrain;
            }
            return cachedTerrain;
        }
    }

    /// <summary>
    /// Both properties run the route search of CalculatePossibleRouteDistance, to the right with
    /// side 1 and to the left with side minus 1.
    /// </summary>
    public float PossibleRouteRightDestination { get { return CalculatePossibleRouteDistance(1); } }

    public float PossibleRouteLeftDestination { get { return CalculatePossibleRouteDistance(-1); } }

    public int CurrentRoutIndex
    {
        get
        {
            // The getter recomputes the index from the world position plus terrainIndexShift on
            // every read and stores it, so a value set through the setter only lasts until the
            // next read.
            currentRoutIndex = CachedTerrain.GetRoutIndex(CachedTransform.position) + terrainIndexShift;
            return currentRoutIndex;
        }
        set
        {
            if (currentRoutIndex != value)
            {
                // The setter clamps only when the value differs from the stored index, keeping it
                // between the two border indices.
                currentRoutIndex = Mathf.Clamp(value, leftTerrainPointIndexBorder, rightTerrainPointIndexBorder);
            }
        }
    }

    private bool IsNeedSetTankOnTerrain
    {
		get
		{
            // Compares the slope of the current ground segment with the slope from its first point
            // to a spot 20 units (offset plus 5) above the tank; a segment from (0,0) to (100,10)
            // has slope 0.1, a tank at (50,-30) gives slope -0.2, and since 0.2 exceeds 0.1 and 0
            // is above -30 the result is true.
            var firstPoint = (Vector3)GetPoint(CurrentRoutIndex);
			var endPoint = (Vector3)GetPoint(CurrentRoutIndex + 1);
			var slopeFactor = GetSlopeFactor(firstPoint, endPoint);
			var tankSlope = GetSlopeFactor(firstPoint, LocalPosition + Vector3.up * (tankPositionOffsetForYAxis + 5f));
            var result = Mathf.Abs(tankSlope) > Mathf.Abs(slopeFactor);
            // Also requires the segment's first point to be above the tank, so a tank still rising
            // above the ground never counts as landed.
            result &= firstPoint.y > LocalPosition.y;
			return result;
		}
    }

    public bool IsMovementAvailable
    {  
		get
		{
			var result = true;
            // False only when the current index equals one of the two border indices.
            result &= CurrentRoutIndex != leftTerrainPointIndexBorder;
            result &= CurrentRoutIndex != rightTerrainPointIndexBorder;
			return result;
		}
    }

    public bool IsNeedReduceFuel
    {
        get { return isNeedReduceFuel; }
        set 
        { 
            isNeedReduceFuel = value; 
        }
    }

    private TweenPosition TweenPosition
    {
        get
        {
            if (tweenPosition == null)
                tweenPosition = GetComponent<TweenPosition>();
            return tweenPosition;
        }
    }

    public bool IsFall
    {
        get { return isFall; }
        set
        {
            if (isFall != value)
            {
                isFall = value;
            }
            // Fall runs on every assignment of true, even when the flag was already set, so it
            // restarts the position tween.
            if (value)
            {
                Fall();
            }
        }
    }

    public bool IsFlyAfterExplode { get; set; }
    public float GasTankVolume
    {
        get { return gasTankVolume; }
        set 
        { 
            // Clamped to 0 through MaxGasTankVolume; the maximum is 0 until Start sets it, so
            // assignments before Start become 0.
            gasTankVolume = Mathf.Clamp(value, 0f, MaxGasTankVolume); 
        }
    }
    public float TankOilUseMultiply
    {
        get { return tankOilUseMultiply; }
    }

    public bool IsOilFinished { get { return GasTankVolume <= 0f; } }
    public float DefaultSpeed { get { return defaultSpeed; } }
    /// <summary>
    /// Accumulates fixedDeltaTime in UpdateTankPosition and is the only input ReduceFuel uses.
    /// </summary>
    public float CurrentTankMovingTime { get; set; }
    public float DistanceToMove { get; set; }
    public float MaxGasTankVolume { get; set; }

    #region Flight Params

    public float Velocity
    {
        get { return velocity; }
        set
        {
            velocity = value;
            // Rebuilds VelocityVector from the cached sine and cosine of the launch angle, so
            // those must be set before Velocity, which SetStartFlightParametrs does.
            VelocityVector = 
                Vector2.up * velocity * sinAngle +
                Vector2.right * velocity * cosAngle;
        }
    }

    public float Angle
    {
        get { return angle; }
        set { angle = value; }
    }

    private float OffsetX
    {
        get 
        {
            if (offsetX == 0)
            {
                // The negated terrain x means subtracting OffsetX in GetPoint adds the terrain's
                // own local x.
                offsetX = -CachedTerrain.transform.localPosition.x;
            }
            return offsetX; 
        }
    }

    private float OffsetY
    {
        get 
        {
            if (offsetY == 0)
            {
                offsetY = -CachedTerrain.transform.localPosition.y + tankPositionOffsetForYAxis;
            }
            return offsetY; 
        }
    }

    private TerrainManager TerrainManager
    {
        get
        {
            if (terrainManager == null)
            {
                terrainManager = SingletonMonoBehaviour<TerrainManager>.Instance;
            }
            return terrainManager;
        }
    }

    private TweenRotation TweenRotation
    {
        get
        {
            if (tweenRotation == null)
                tweenRotation = GetComponent<TweenRotation>();
            return tweenRotation;
        }
    }

    /// <summary>
    /// Points are in the terrain's coordinates; GetPoint and GetNewPosition convert them with
    /// OffsetX and OffsetY before use.
    /// </summary>
    private Vector2[] StartTerrainPoints { get { return CachedTerrain.StartTerrainPoints; } }

    private Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
                cachedTransform = transform;
            return cachedTransform;
        }
        set { cachedTransform = value; }
    }

    private Vector3 LocalPosition
    {
        get { return CachedTransform.localPosition; }
        set
        {
            // Keeps x at least 100 units inside the position borders and rounds x and y to one
            // decimal; for example x equal to the right border minus 50 is set to the right border
            // minus 100.
            var t = (float)Math.Round(Mathf.Clamp(value.x, leftPositionBorder + 100f, rightPositionBorder - 100f), 1);
            var p = (float)Math.Round(value.y, 1);
            var newPos = new Vector3(t, p, value.z);
            CachedTransform.localPosition = newPos;
        }
    }

    private Vector3 WorldPosition
    {
		set
		{
			// The flight counterpart of LocalPosition: clamps in world space against the terrain's
			// LeftBorder and RightBorder, again 100 units inside, with the same rounding.
			var t = (float)Math.Round(Mathf.Clamp(value.x, CachedTerrain.LeftBorder + 100f, CachedTerrain.RightBorder - 100f), 1);
			var p = (float)Math.Round(value.y, 1);
			var newPos = new Vector3(t, p, value.z);
			CachedTransform.position = newPos;
		}
    }

    #region Flight Params

    private float velocity = 0;
    /// <summary>
    /// Cosine and sine of the launch angle, cached by SetStartFlightParametrs and read by the
    /// Velocity setter and UpdateFlightPosition on every flight step.
    /// </summary>
    private float cosAngle = 0;
    private float sinAngle = 0;
    private float angle = 0;
    private bool isFlight = false;
    private float slopeFactor = 0;
    /// <summary>
    /// Local z recorded in Start and added back whenever a position is rebuilt from 2D terrain
    /// points.
    /// </summary>
    private float defaultZPosion = 0;
    /// <summary>
    /// X positions of the terrain points at the terrain's left and right border indices, set in
    /// Start and used by the LocalPosition clamp, the rotation gate and the route distance clamp.
    /// </summary>
    private float leftPositionBorder = 0;
    private float rightPositionBorder = 0;
    private bool isEngineFrozen;
    /// <summary>
    /// Called when this instance is flight
    /// </summary>
    public bool IsFlight
    {
        get { return isFlight; }
        set
        {
            isFlight = value;
        }
    }

    public bool IsEngineFrozen
    {
        get { return isEngineFrozen; }
        set { isEngineFrozen = value; }
    }

    /// <summary>
    /// Distance acceleration from all move methods chancg it for push tank
    /// </summary>
    public float MovedDistance { get; set; }

    /// <summary>
    /// Velocity to move in fight
    /// </summary>
    public Vector2 VelocityVector { get; set; }
    /// <summary>
    /// Velocity time in fligh
    /// </summary>
    public float FlyTime { get; set; }

    /// <summary>
    /// Current absolut value of acceleration in fly
    /// After explode acceleration = 0 while tank on terrain
    /// </summary>
    public float Acceleartion { get; set; }

    #endregion

    /// <summary>
    /// Tanks transform
    /// </summary>
    private Tank Tank
    {
        get
        {
            if (tank == null)
            {
                tank = GetComponent<Tank>();
            }
            return tank;
        }
    }

    #endregion

    #region MonoBehaviour

    void Start()
    {
        // Speed is read before being zeroed, so the inspector speed becomes defaultSpeed; this
        // order is needed because the Speed setter clamps to defaultSpeed.
        defaultZPosion = CachedTransform.localPosition.z;
        MaxGasTankVolume = GasTankVolume;
        defaultSpeed = Speed;
        Speed = 0;

        leftTerrainPointIndexBorder = movingRestrictionFromTerrainBorderInTerrainPoints;
        rightTerrainPointIndexBorder = StartTerrainPoints.Length / 2 - movingRestrictionFromTerrainBorderInTerrainPoints;

        // These lines read the terrainManager field directly; the StartTerrainPoints access above
        // has already filled it through the lazy TerrainManager property.
        int leftPointIndex = terrainManager.CurrentTerrain.GetRoutIndex(terrainManager.CurrentTerrain.LeftBorder) + 1;
        int rightPointIndex = terrainManager.CurrentTerrain.GetRoutIndex(terrainManager.CurrentTerrain.RightBorder) + 1;

        leftPositionBorder = GetPoint(leftPointIndex).x;
        rightPositionBorder = GetPoint(rightPointIndex).x;
    }

    void FixedUpdate()
    {
        if(!isFlight)
        {
            // Ground movement needs a move state and either fuel left or fuel counting turned off.
            if (State != MovingState.None &&
                !(IsOilFinished &&
                IsNeedReduceFuel))
            {
                // While braking the change opposes the sign of Speed with size brakingSpeed, 20 by
                // default, so 900 reaches zero after 45 steps.
                float _deltaSpeed = State == MovingState.Braking ? -Mathf.Sign(Speed) * brakingSpeed : deltaSpeed;
                float tempSpeed = Speed + _deltaSpeed;

                // A step is applied only when the new speed keeps the old sign or the old speed is
                // zero; reaching or crossing zero calls ForceStop instead, for example Speed 300
                // with a left change of -330 gives -30.
                if ((Speed > 0 &&
                    tempSpeed > 0) ||
                    (Speed < 0 &&
                    tempSpeed < 0) ||
                    Speed == 0)
                {
                    Speed += _deltaSpeed;
                    UpdateTankPosition(Speed, Time.fixedDeltaTime);
                }
                else
                {
                    Tank.ForceStop();
                }
                // Checked after moving, so the step that lands on a border index or empties the
                // tank is still applied before ForceStop.
                if (!IsMovementAvailable ||
                    (IsOilFinished &&
                    IsNeedReduceFuel))
                {
                    Tank.ForceStop();
                }
            }
        }
        else
        {
            UpdateFlightPosition(Time.fixedDeltaTime);
        }
        // The tank's center offset follows the current tilt on every physics step, on the ground
        // or in flight, except during a flight caused by an explosion.
        if (Tank.IsNeedUpdateTankPoint &&
            !IsFlyAfterExplode)
        {
            UpdateTankCenterPoint(Tank.CachedTransform.localEulerAngles.z, Time.fixedDeltaTime);
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Updates the moving state.
    /// </summary>
    /// <param name="movingState">Moving state.</param>
    public void UpdateMovingState(MovingState movingState)
    {
		switch (movingState)
		{
			case MovingState.MoveLeft:
				// A positive speed is discarded when turning left while z is below 180; otherwise
				// the tank decelerates by 330 per step until FixedUpdate's sign check stops it.
				deltaSpeed = -accelerationSpeed;
				this.State = movingState;
                if (CachedTransform.localEulerAngles.z < 180f && Speed>0)
                {
                    Speed = 0f;
                }
				break;
			case MovingState.MoveRight:
				deltaSpeed = accelerationSpeed;
				this.State = movingState;
                // Speed restarts from zero only when z is above 180 and the tank was moving left.
                if (CachedTransform.localEulerAngles.z < 360f)
                {
                    if (CachedTransform.localEulerAngles.z > 180f && Speed < 0)
                    {
                        Speed = 0f;
                    }
                }
				break;
			case MovingState.Braking:
				this.State = MovingState.Braking;
				break;
			case MovingState.None:
				this.State = MovingState.None;
                // The rotation tween is stopped and its finish delegate replaced with a no-op
                // before RotateToGround is forced, so the leveling starts from the current angle.
                TweenRotation.enabled = false;
                TweenRotation.SetOnFinishedDelegate(delegate (ITweener tw){ return; });
                RotateToGround(false, true);
				Speed = 0f;
				break;
		}
    }

	/// <summary>
	/// Updates the position.
	/// </summary>
	/// <param name="isOnStart">If set to <c>true</c> is on start.</param>
	/// <param name="isFlyAfterExplode">If set to <c>true</c> is fly after explode.</param>
	public void UpdatePosition(bool isOnStart = false, bool isFlyAfterExplode = false)
	{
		IsFlyAfterExplode = isFlyAfterExplode;
		// Vertical gap between the tank's world y shifted by OffsetY and the route point's y; with
		// 120 against 100 the gap is 20, more than the minimum fall distance of 1, so the tank
		// falls.
		var deltaY = Mathf.Abs(Mathf.Abs(CachedTransform.position.y + this.OffsetY) - StartTerrainPoints[CurrentRoutIndex].y);

		if (deltaY > minDistanceForFall || isOnStart)
		{
            // Uses the longer duration when the tank is at or above the route point and the
            // shorter one when it is below it.
            TweenPosition.duration = (OffsetY + CachedTransform.position.y - StartTerrainPoints[CurrentRoutIndex].y) >= 0 ? FALL_EXPLOSION_DURATION : FALL_DURATION;
			IsFall = true;
		}
	}

	public void ForceUpdatePosition()
	{
        // With terrainIndexShift 1, CurrentRoutIndex minus one is the raw index from GetRoutIndex.
        Vector2 position = StartTerrainPoints[CurrentRoutIndex-1];
		this.CachedTransform.localPosition = new Vector3(position.x - OffsetX, position.y - OffsetY, CachedTransform.position.z);
	}

	public void MoveToPosition(Vector3 position)
	{
        Vector2 pos = StartTerrainPoints[CurrentRoutIndex-1];
        TweenPosition.beginPosition = CachedTransform.position;
        TweenPosition.endPosition = new Vector3(pos.x - OffsetX, pos.y - OffsetY, CachedTransform.position.z);

        // These endpoints tween the tank's transform to the given position over 0.1 seconds.
        TweenPosition.beginPosition = Tank.CachedTransform.position;
        TweenPosition.endPosition = position;
        TweenPosition.duration = 0.1f;
        TweenPosition.ResetTween();
        TweenPosition.enabled = true;
	}

    /// <summary>
    /// Update routs the index.
    /// </summary>
    public void UpdateRoutIndex()
    {
        // Assigns through the CurrentRoutIndex setter, so the result is clamped to the border
        // indices.
        CurrentRoutIndex = CachedTerrain.GetRoutIndex(CachedTransform.position) + terrainIndexShift;
    }

    /// <summary>
    /// Calls by all TankEngine events (Explosion)
    /// </summary>
    public void OnExplosion()
    {
        // Only swaps the curve; it takes effect on the next position tween, such as the one
        // started by Fall.
        TweenPosition.animationCurve = SingletonMonoBehaviour<GUIManager>.Instance.GetCurve(ON_TANK_EXPLOSION_FALL);
    }

    /// <summary>
    /// Jump with ameplitude "delta", in a time "duration"
    /// </summary>
    /// <param name="delta">Delta.</param>
    /// <param name="duration">Duration.</param>
    public void Jump(float delta = 300, float duration = 1f)
    {
        // Starts delta units above the current position and tweens back down with the death curve;
        // the finish delegate snaps to the end point, selects the fall curve and calls
        // UpdatePosition, which can start a Fall if the tank is still off the ground.
        TweenPosition.beginPosition = Tank.CachedTransform.position + Vector3.up * delta;
        TweenPosition.endPosition = Tank.CachedTransform.position;
        TweenPosition.useCurve = true;
        TweenPosition.animationCurve = SingletonMonoBehaviour<GUIManager>.Instance.GetCurve(TANK_ON_DIE);
        TweenPosition.duration = duration;
        TweenPosition.scaleDuration = duration;
        TweenPosition.enabled = true;
        TweenPosition.SetOnFinishedDelegate(delegate (ITweener tw)
        {
            TweenPosition.ResetTween();
            CachedTransform.position = TweenPosition.endPosition;
            TweenPosition.animationCurve = SingletonMonoBehaviour<GUIManager>.Instance.GetCurve(TANK_FALL_DOWN);
            UpdatePosition();
            return;
        });
    }
     
    /// <summary>
    /// Inscreases the gas tank voulume for percent.
    /// </summary>
    /// <param name="increaseValue">Increase value.</param>
    /// <param name="immediate">If set to <c>true</c> immediate.</param>
    public void InscreaseGasTankVoulumeForPercent(float increaseValue, bool immediate)
    {
        // Immediate refills to the maximum; otherwise the raw amount is added and clamped by the
        // setter, so 2800 plus 500 with a maximum of 3000 gives 3000.
        if (immediate)
        {
            GasTankVolume = MaxGasTankVolume;
        }
        else
        {
            GasTankVolume += increaseValue;
        }

    }

    public void ReduceFuel(float distance)
    {
        // Volume comes from moving time alone: with 3000 and 4 seconds, 3 seconds leave 750, and
        // anything past 4 seconds clamps to 0.
        GasTankVolume = MaxGasTankVolume * (1f - CurrentTankMovingTime / maxTankMovingTime);
    }

	/// <summary>
	/// Freeze the specified freezeType.
	/// </summary>
	/// <param name="freezeType">Freeze type.</param>
	public void Freeze(FreezeType freezeType)
	{
		switch (freezeType)
		{
			case FreezeType.CantMove:
				if (!IsEngineFrozen)
				{
					IsEngineFrozen = true;
				}
				break;
			case FreezeType.DecreaseSpeed:
                // Repeated freezes compound, so two DecreaseSpeed freezes with coefficient 4
                // divide defaultSpeed by 16; each needs a matching UnFreeze to restore it.
                defaultSpeed /= tankSpeedDecreaseCoef;
                tankOilUseMultiply *= tankSpeedDecreaseCoef;
				break;
		}
	}

	/// <summary>
	/// UnFreeze the specified freezeType.
	/// </summary>
	/// <param name="freezeType">Freeze type.</param>
	public void UnFreeze(FreezeType freezeType)
	{
		switch (freezeType)
		{
			case FreezeType.CantMove:
				if (IsEngineFrozen)
				{
					IsEngineFrozen = false;
				}
				break;
			case FreezeType.DecreaseSpeed:
                defaultSpeed *= tankSpeedDecreaseCoef;
                tankOilUseMultiply /= tankSpeedDecreaseCoef;
				break;
		}
	}

	/// <summary>
	/// Rotates the tank to ground.
	/// </summary>
	/// <param name="isAfterFly">If set to <c>true</c> is after fly.</param>
	/// <param name="isForce">If set to <c>true</c> is force.</param>
    public void RotateToGround(bool isAfterFly = false, bool isForce = false)
    {
		// Skipped while a rotation tween runs unless forced; the ray starts 1 unit right of the
		// tank and raycastOffsetY above it, and hits only the Terrain layer.
		if (!TweenRotation.enabled || isForce)
		{
			var fromPos = CachedTransform.localEulerAngles;
			var direction = Vector3.down;
            var fromZ = fromPos.z;
			var ray = new Ray(new Vector3(CachedTransform.position.x + 1f, CachedTransform.position.y + raycastOffsetY, CachedTransform.position.z), direction);
            int mask = 1 << LayerMask.NameToLayer("Terrain");
            var hitInfo = Physics2D.Raycast(ray.origin, ray.direction, raycastScale, mask);

            UpdateBarrelAngleWhenMove();

            if (hitInfo.collider != null)
			{
                // The unsigned angle to the normal is negated when the normal leans right, then
                // 180 is added, so flat ground gives 180 and a 20 degree normal leaning right
                // gives 160.
                var angle = Vector2.Angle(Vector2.up, hitInfo.normal);
                var k = Vector2.up.x < hitInfo.normal.x ? -1 : 1;
                var tempStartAngle = new Vector3(fromPos.x, fromPos.y, fromZ);
                var tempEndAngle = new Vector3(fromPos.x, fromPos.y, k * angle + 180f);

                if (tempStartAngle.z != tempEndAngle.z)
                {
                    var durationRotation = CalculateDurationRotation(tempStartAngle.z, tempEndAngle.z, isAfterFly);

                    TweenRotation.BeginRotation = tempStartAngle;
                    TweenRotation.EndRotation = tempEndAngle;
                    TweenRotation.useCurve = true;
                    TweenRotation.duration = durationRotation;
                    TweenRotation.scaleDuration = 1f;
                    TweenRotation.shouldSetBeginStateAtStart = true;
                    TweenRotation.enabled = true;
                    // The barrel is realigned before the tween and again after durationRotation,
                    // when the tween should have reached the new tilt.
                    SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => UpdateBarrelAngleWhenMove(), durationRotation);
                }
			}
		}
    }

    /// <summary>
    /// Afters the jump.
    /// </summary>
    public void AfterFlightAction()
    {
        isFlight = false;
        Tank.IsFly = false;
        // Lands at half the flight threshold in the old direction; Mathf.Sign returns 1 for zero,
        // so a zero speed becomes 350.
        Speed = speedForFlight * 0.5f * Mathf.Sign(Speed);
        UpdateRoutIndex();
        // Snaps to the route point under the tank, adding back the stored z, then starts the
        // after-flight rotation.
        LocalPosition = GetNewPosition().ToVector3() + Vector3.forward * defaultZPosion;
        RotateToGround(true);

        // The dust side comes from the clamped speed field after the assignment above.
        var effectType = (speed > 0) ? EffectType.TankDustJumpRigth : EffectType.TankDustJumpLeft;
        var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(effectType, Tank.CurrentLevel.transform, 1.5f, true);
        effect.transform.position = Tank.CachedTransform.position;
        effect.transform.eulerAngles = Tank.CachedTransform.eulerAngles;
    }

    public void CollisionActivity()
    {
        // The same snap and ground rotation as after a flight, without the speed change or effect.
        UpdateRoutIndex();
        LocalPosition = GetNewPosition().ToVector3() + Vector3.forward * defaultZPosion;
        RotateToGround(true);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Calculates the possible route distance.
    /// </summary>
    /// <returns>The possible route distance.</returns>
    /// <param name="side">Side.</param>
    private float CalculatePossibleRouteDistance(int side)
    {
        Vector3 currentPosition = CachedTransform.localPosition;
        
        // Walks terrain points in the side direction from the tank's current index, spending a
        // path-length budget of defaultSpeed times maxTankMovingTime, 3600 with the defaults.
        var trrainPointIndex = CachedTerrain.GetRoutIndex(currentPosition) + terrainIndexShift;
        var nextPointIndex = trrainPointIndex;
        var currentSpeed = defaultSpeed * maxTankMovingTime;

        float validRouteDestination = 0;
        Vector3 currentTerrainPoint = currentPosition;
        Vector3 nextTerrainPoint = (Vector3)GetPoint(nextPointIndex);

        while (currentSpeed >= 0)
        { 
            // Horizontal distance is added before the budget is charged, so the segment on which
            // the budget runs out still counts in full.
            validRouteDestination += Math.Abs(currentTerrainPoint.x - nextTerrainPoint.x);
                    
            nextPointIndex += side;

            // Leaving the points array returns the sum at once, without the border clamp below.
            if (nextPointIndex < 0 || nextPointIndex >= StartTerrainPoints.Length)
            {
                return validRouteDestination;
            }

            currentSpeed -= Math.Abs(Vector2.Distance(currentTerrainPoint, nextTerrainPoint));
            currentTerrainPoint = nextTerrainPoint;
            nextTerrainPoint = (Vector3)GetPoint(nextPointIndex);
        }

        //Tank can alwayse stay on terrain (isorientation on endPoint is not matter)
        if (side > 0)
        {
            // Trims the result so the tank's x plus or minus the distance stays within the
            // position borders.
            if (tank.CachedTransform.position.x + validRouteDestination > rightPositionBorder)
            {
                validRouteDestination = rightPositionBorder - tank.CachedTransform.position.x;
            }
        }
        else
        {
            if (tank.CachedTransform.position.x - validRouteDestination < leftPositionBorder)
            {
                validRouteDestination = Math.Abs(leftPositionBorder - tank.CachedTransform.position.x);
            }
        }

        return validRouteDestination;
    }

    private float CalculateDurationRotation(float fromZ, float toZ, bool isAfterFly = false)
    {
        float delteAngle = Mathf.Abs(toZ - fromZ);
        // Base duration is 0.2 seconds for turns over 30 degrees and 0.15 otherwise; after a
        // flight the settings' bands replace it.
        float durationRotation = delteAngle > 30f ? 0.2f : 0.15f;

        if (isAfterFly)
        {
            durationRotation = GetRotationDuration(delteAngle);
        }

        // The explosion flag is consumed here once; a 45 degree turn triggers Jump since it
        // exceeds the default minAngleForJump of 35 and takes 0.4 seconds.
        if (IsFlyAfterExplode)
        {
            IsFlyAfterExplode = false;
            if (delteAngle > minAngleForJump)
            {
                Jump(jumpHeight, jumpTime);
            }

            if (delteAngle < 30f)
            {
                durationRotation = 0.2f;
            }
            else if (delteAngle >= 30f && delteAngle < 90f)
            {
                durationRotation = 0.4f;
            }
            else if (delteAngle >= 90f)
            {
                durationRotation = 0.6f;
            }
        }

        return durationRotation;
    }

    /// <summary>
    /// Updates the tank position.
    /// </summary>
    /// <param name="tankSpeed">Tank speed.</param>
    /// <param name="deltaTime">Delta time.</param>
    private void UpdateTankPosition(float tankSpeed, float deltaTime)
    {
        Vector3 currentPosition = CachedTransform.localPosition;
        var oldXPosition = CachedTransform.localPosition.x;
        CurrentTankMovingTime += deltaTime;

        // At full speed 900 and a 0.02 second step the tank travels 18 units along the terrain.
        float distanceToMove = Mathf.Abs(tankSpeed * deltaTime);

        if (OnMoveSomeDistance != null)
        {
            OnMoveSomeDistance(distanceToMove);
        }

        if (IsNeedReduceFuel)
        {
            ReduceFuel(distanceToMove);
        }

        bool direction = (tankSpeed > 0);
        int directionSide = (direction) ? 1 : -1;

        var trrainPointIndex = CachedTerrain.GetRoutIndex(currentPosition) + terrainIndexShift;
        // Moving right targets the next point after the current index; moving left targets the
        // current index itself.
        var nextPointIndex = direction ? trrainPointIndex + 1 : trrainPointIndex;

        Vector2 nextTerrainPoint = GetPoint(nextPointIndex);
        float distance = Vector2.Distance(nextTerrainPoint, currentPosition.ToVector2());
        float slopeFactor = GetSlopeFactor(currentPosition.ToVector2(), nextTerrainPoint);
        Vector3 currentTerrainPoint;
        Vector3 nextTerrainPoint1;

        // If the step ends before the target point, the tank moves along the direction from its
        // own position to that point.
        if (distanceToMove < distance)
        {            
            currentTerrainPoint = currentPosition;
            nextTerrainPoint1 = GetPoint(nextPointIndex);
        }
        else
        {
            // Otherwise the distance to the target is spent and whole segments are consumed,
            // smoothing each passed point, until the remainder fits; with 10 units to the target,
            // an 18 unit step and a 5 unit next segment, 3 units are left on the segment after it.
            distanceToMove -= distance;
            currentTerrainPoint = GetPoint(nextPointIndex);
            nextTerrainPoint1 = GetPoint(nextPointIndex + directionSide);
            CachedTerrain.SmoothTerrainPoints(nextPointIndex);

			distance = Vector2.Distance(currentTerrainPoint, nextTerrainPoint1);

            int i = 0;
            while (distance < distanceToMove)
            {
                distanceToMove -= distance;
                i++;

                currentTerrainPoint = GetPoint(nextPointIndex + i * directionSide);
                nextTerrainPoint1 = GetPoint(nextPointIndex + i * directionSide + directionSide);
                CachedTerrain.SmoothTerrainPoints(nextPointIndex + i * directionSide);

                distance = Vector2.Distance(currentTerrainPoint, nextTerrainPoint1);
            }
        }
        Vector2 incrementVector = GetIncrementVector(currentTerrainPoint, nextTerrainPoint1, distanceToMove);
        // The new position is the segment start plus the remainder along the segment, then clamped
        // and rounded by LocalPosition.
        LocalPosition = new Vector3(currentTerrainPoint.x, currentTerrainPoint.y, 0) + incrementVector.ToVector3() + Vector3.forward * defaultZPosion;
        // Tilting is done only away from the borders and when the rounded new x differs from the
        // segment end's x.
        if (nextTerrainPoint1.x > leftPositionBorder + 100f &&
           nextTerrainPoint1.x < rightPositionBorder -100f)
        {            
            if (Math.Round(nextTerrainPoint1.x, 1) != LocalPosition.x)
            {            
                RotateTank(currentTerrainPoint, LocalPosition);
            }
        }
        CachedTerrain.SmoothTerrainMesh();
    }

    private Vector2 GetIncrementVector(Vector2 beginPoint, Vector2 endPoint, float length)
    {
        // Scales the segment direction to the given length; callers pass distinct points because
        // the scale divides by the segment length.
        var dX = endPoint - beginPoint;
        var lenAB = dX.magnitude;
        var coef = length / lenAB;

        return new Vector2(dX.x * coef, dX.y * coef);
    }

    private float GetSlopeFactor(Vector2 firstPoint, Vector2 endPoint)
    {
        // Rise over run with rises smaller than 0.001 treated as 0; (0,0) to (100,25) gives 0.25,
        // and callers pass points with different x.
        var dY = endPoint.y - firstPoint.y;

        if ((dY > 0 && dY < 0.001f) || (dY < 0 && dY > -0.001f))
        {
            dY = 0;
        }
        var dX = endPoint.x - firstPoint.x;
        return dY / dX;
    }

    private bool IsNeedInitializeFlightAction(bool isMoveRight, float oldSlopeFactor, float currentSlopeFactor)
    {
        var result =
            //если слопа текущей позиции стала меньше предыдущей, что значит идем вверх
            (currentSlopeFactor < oldSlopeFactor &&
            //и если идет движение вправо
            isMoveRight &&
            //если текущий башни достиг максимального значения
            currentSlopeFactor <= slopeFactorForFlight &&
            //если значение слопы от 0 до максимального значения вверх
            oldSlopeFactor >= 0) ||
            (
			//если слопа текущей позиции стала больше предыдущей, что значит идем вниз
            currentSlopeFactor > oldSlopeFactor &&
            //и если идет движение влево
            !isMoveRight &&
            //если текущий башни достиг максимального значения
            Mathf.Abs(currentSlopeFactor) <= slopeFactorForFlight);
        // Either slope condition also needs the tank at least at speedForFlight, 700 by default.
        result &= Mathf.Abs(Speed) >= speedForFlight;
        return result;
    }

    private void FlightAction(bool isMoveRight, float deltaTime)
    {

        isFlight = true;

        // A level tank at z 180 launches at 365 degrees when moving right and 175 degrees when
        // moving left, both 5 degrees above horizontal.
        var flightAngle = isMoveRight ? CachedTransform.localEulerAngles.z + 180f + 5f : CachedTransform.localEulerAngles.z - 5f;

        SetStartFlightParametrs(flightAngle, Mathf.Abs(Speed) * 1f);
        // The launch step passes isFirstCall so the landing test is skipped while the tank is
        // still on the ground.
        UpdateFlightPosition(deltaTime, true);
    }

    public void SetStartFlightParametrs(float inVelocityAngle, float inVelocity = 0f)
    {
        // Sine and cosine are set before Velocity because the Velocity setter reads them.
        cosAngle = Mathf.Cos(inVelocityAngle * Mathf.Deg2Rad);
        sinAngle = Mathf.Sin(inVelocityAngle * Mathf.Deg2Rad);
        Tank.IsFly = true;
        FlyTime = 0f;
        var maxKMH = 50f;

        // Launch speed is capped at 50 times 470, 23500.
        Velocity = Mathf.Min(inVelocity, maxKMH * 470f);
        Angle = inVelocityAngle;

        // A leftward launch (negative cosine) plays the right-named dust effect.
        var effectType = (cosAngle < 0) ? EffectType.TankDustJumpRigth : EffectType.TankDustJumpLeft;
        var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(effectType, Tank.CurrentLevel.transform, true);
        effect.transform.position = Tank.CachedTransform.position;
        effect.transform.eulerAngles = Tank.CachedTransform.eulerAngles;
    }

    /// <summary>
    /// Updates the flight position.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    /// <param name="isFirstCall">If set to <c>true</c> is first call.</param>
    private void UpdateFlightPosition(float deltaTime, bool isFirstCall = false)
    {
        deltaTime /= flySlowdown;

        var gForce = 4610.7f;
        // Gravity is a constant downward acceleration added to any thrust along the launch angle.
        var yAcceleration = Acceleartion * sinAngle - gForce;

        VelocityVector += Vector2.up * yAcceleration * deltaTime;
        VelocityVector += Vector2.right * Acceleartion * cosAngle * deltaTime;

        // Each step moves by s(t+dt) minus s(t) for s = v t + a t squared over 2, so the path is
        // the closed-form parabola from launch; at 900 and 5 degrees the first 0.02 second step
        // rises about 1.57 minus 0.92, roughly 0.65 units.
        var vOX = Velocity * cosAngle * deltaTime + Acceleartion * cosAngle * deltaTime * (2 * FlyTime + deltaTime) / 2;
        var vOY = Velocity * sinAngle * deltaTime + yAcceleration * deltaTime * (2 * FlyTime + deltaTime) / 2;

        var newPiont = Vector3.right * vOX + Vector3.up * vOY;

        WorldPosition = CachedTransform.position + newPiont;

        if (!isFirstCall &&
            IsNeedSetTankOnTerrain)
        {
            AfterFlightAction();
        }

        // FlyTime advances after the move so the step formula uses the time at the start of the
        // step.
        FlyTime += deltaTime;
    }

    private float DeltaSpeedMultipliers(bool isUphill)
    {
        // The local cosAngle hides the flight field of the same name; at z 60 the cosine is 0.5,
        // giving 2.25 uphill and 0.25 otherwise.
        var cosAngle = Mathf.Cos(CachedTransform.eulerAngles.z * Mathf.Deg2Rad);
        var A = 2 - cosAngle;
        return isUphill ? Mathf.Pow(A, 2) : Mathf.Pow(cosAngle, 2);
    }

    public Vector2 GetNewPosition()
    {
        // Same conversion as GetPoint at the current route index.
        float newX = StartTerrainPoints[CurrentRoutIndex].x - OffsetX;
        float newY = StartTerrainPoints[CurrentRoutIndex].y - OffsetY;
        return new Vector2(newX, newY);
    }

	/// <summary>
	/// True when the position is within radius of the tank horizontally and no higher than the
	/// tank's y plus radius.
	/// </summary>
	public bool IsNeedFall(Vector3 position, float radius)
	{
		//if need by y, player must fall off by y 
		return (Mathf.Abs(position.x - LocalPosition.x) <= radius && position.y <= LocalPosition.y + radius);
	}

    private Vector2 GetPoint(int terrainPointIndex)
    {
        // Subtracting the offsets moves a terrain point into the tank's local space; the index
        // must be inside the points array.
        float newX = StartTerrainPoints[terrainPointIndex].x - OffsetX;
        float newY = StartTerrainPoints[terrainPointIndex].y - OffsetY;
        return new Vector2(newX, newY);
    }

    private void UpdateBarrelAngleWhenMove()
    {
        if (Tank.TrajectoryDrawer != null && Tank.TargetInfo != null)
        {
            var lastStretchVector = Tank.TrajectoryDrawer.LastStretchVector;
            var barrelAngle = Tank.Barrel.transform.eulerAngles.z;
            // Keeps the stretch length but points it along the barrel's world angle, so atan2
            // gives that angle plus 90 degrees, for example 90 for a barrel at 0.
            var x = Mathf.Sin(barrelAngle * Mathf.Deg2Rad) * lastStretchVector.magnitude;
            var y = Mathf.Cos(barrelAngle * Mathf.Deg2Rad) * lastStretchVector.magnitude;
            lastStretchVector = new Vector3(-x, y, lastStretchVector.z);

            Tank.TrajectoryDrawer.LastStretchVector = lastStretchVector;
            var barrelAngleNew = Mathf.Atan2(lastStretchVector.y, lastStretchVector.x) * Mathf.Rad2Deg;
            Tank.TargetBarrelAngle = barrelAngleNew;
            Tank.BarrelAngle = barrelAngleNew;
            Tank.TargetInfo.SetTargetInfo(barrelAngleNew, Tank.TrajectoryDrawer.CurrentDragRatio);
        }
    }

    /// <summary>
    /// Fall this instance.
    /// </summary>
    private void Fall()
    {
        // The target is captured once, so the finish delegate snaps to the same point even if the
        // tank's index changes during the fall.
        Vector2 newPosition = StartTerrainPoints[CurrentRoutIndex - 1];
        TweenPosition.beginPosition = CachedTransform.position;
        TweenPosition.endPosition = new Vector3(newPosition.x - OffsetX, newPosition.y - OffsetY, CachedTransform.position.z);
        TweenPosition.useCurve = true;

        TweenPosition.scaleDuration = 0.5f;
        TweenPosition.duration = 2f;
        TweenPosition.shouldSetBeginStateAtStart = true;
        TweenPosition.enabled = true;
        TweenPosition.SetOnFinishedDelegate(delegate (ITweener tw)
        {
            TweenPosition.ResetTween();
            CachedTransform.position = new Vector3(newPosition.x - OffsetX, newPosition.y - OffsetY, CachedTransform.position.z);
            TweenPosition.animationCurve = SingletonMonoBehaviour<GUIManager>.Instance.GetCurve(TANK_FALL_DOWN);
            // After the snap the tank is leveled to the ground, and IsFall is cleared with false,
            // which does not start another fall.
            RotateToGround();
            IsFall = false;
            return;
        });
    }

	private void RotateTank(Vector2 fromPos, Vector2 toPos)
	{
		if (!TweenRotation.enabled || rotationSettings.forceChangeAngle )
		{
			// Needs more than 0.1 units of horizontal travel; the angle convention matches
			// RotateToGround, so flat ground gives 180 in either direction and a 45 degree rise to
			// the right gives 225.
			var deltaAngle = Mathf.Abs(fromPos.x - toPos.x);
            if (deltaAngle > 0.1f)
			{
	            var angleByTargetDelta = Mathf.Atan2(fromPos.y - toPos.y, fromPos.x - toPos.x);
                var angleByTargetDeltaDegree = angleByTargetDelta * Mathf.Rad2Deg;
                var angle = (toPos.x - fromPos.x < 0) ? angleByTargetDeltaDegree + 180f : angleByTargetDeltaDegree;
                var angle1 = (angle < 0) ? 360f + angle : angle;
                var fromPosition = CachedTransform.localEulerAngles;
                var tempStartAngle = new Vector3(fromPosition.x, fromPosition.y, angle1);
                var deltaZ = Mathf.Abs(fromPosition.z - tempStartAngle.z);

                // Only targets strictly between 90 and 270 degrees are applied; with the ignore
                // option on, a jump larger than ignoreAngle leaves the tilt unchanged.
                if (fromPosition.z != tempStartAngle.z && angle1 > 90f && angle1 < 270f)
                {
                    if (rotationSettings.isNeedIgnoreAngle &&
                        deltaZ > rotationSettings.ignoreAngle)
                    {
                        return;
                    }
                    else
                    {
                        TweenRotation.ResetTween();
                        TweenRotation.BeginRotation = fromPosition;
                        TweenRotation.EndRotation = tempStartAngle;
                        TweenRotation.duration = GetRotationDuration(deltaZ);
                        TweenRotation.enabled = true;
                    }
                }
			}
		}
	}

    /// <summary>
    /// Updates the tank network point.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    private void UpdateTankCenterPoint(float deltaTime)
    {
        Vector3 localPosition = Tank.TankOffsetPoint.localPosition;
        float newXPosition = localPosition.x;

        // Moving right shifts the offset point to the far left position, moving left to the far
        // right; other states keep it.
        if (State == MovingState.MoveRight)
        {
            newXPosition = Tank.MaxLeftOffsetPoint.localPosition.x;
        }
        else if (State == MovingState.MoveLeft)
        {
            newXPosition = Tank.MaxRightOffsetPoint.localPosition.x;
        }

        if (localPosition.x != newXPosition)
        {
            var endPosition = new Vector3(newXPosition, localPosition.y, localPosition.z);
            Tank.UpdateMovingPosition(localPosition, endPosition, deltaTime);
        }
    }

    /// <summary>
    /// Updates the tank network point.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    private void UpdateTankCenterPoint(float endAngle, float deltaTime)
    {
        Vector3 localPosition = Tank.TankOffsetPoint.localPosition;
        // Angles within 5 degrees of 180 count as level, and the offset scales with the tilt over
        // 90 degrees, so 200 degrees moving right gives 20 over 90 of the left maximum.
        endAngle = endAngle < +185f && endAngle > 175f ? 180f : endAngle;
        float newXPosition = 0;

        float deltaAngle = (endAngle == 0f) ? 0f : Mathf.Abs(endAngle - 180f);
        float lerpDistance = deltaAngle / 90f;

        //offset for angle < 180
        if (endAngle < 180f && State == MovingState.MoveRight ||
            //offset for angle > 180
            endAngle > 180f && State == MovingState.MoveRight)
        {
            newXPosition = Tank.MaxLeftOffsetPoint.localPosition.x * lerpDistance;
        }
        else if (//offset for angle > 180
				 endAngle > 180f && State == MovingState.MoveLeft ||
				 //offset for angle < 180
				 endAngle < 180f && State == MovingState.MoveLeft)
		{
			newXPosition = Tank.MaxRightOffsetPoint.localPosition.x * lerpDistance;
		}
		else if (endAngle != 180f)
		{
			newXPosition = localPosition.x;
		}

        var endPosition = new Vector3(newXPosition, localPosition.y, localPosition.z);
        Tank.UpdateMovingPosition(localPosition, endPosition, deltaTime);
    }

	/// <summary>
	/// Gets the duration of the rotation.
	/// </summary>
	/// <returns>The rotation duration.</returns>
	/// <param name="angle">abs value.</param>
	private float GetRotationDuration(float angle)
	{
        float result = 0f;

        // Bands: below 30 degrees, 30 to 60 inclusive, and above 60, each taking its duration from
        // rotationSettings.
        if (angle < 30f)
		{
            result = rotationSettings.firstIntervalRotationDuration;	
		}
		else if (angle >= 30f && angle <= 60f)
		{
			result = rotationSettings.secondIntervalRotationDuration;
		}
		else if (angle > 60f)
		{
            result = rotationSettings.thirdIntervalRotationDuration;
		}
		return result;
	}

	#endregion
}
