// Stands in for the studio's tk2dUIScrollView: drags, flings and scrolls contentContainer along one axis within contentLength, optionally snapping to its items.
using System;
using UnityEngine;

public class tk2dUIScrollView : MonoBehaviour
{
	private const float SNAP_TIME = 0.1f;
	private const float SWIPE_DECELERATION = 0.05f;
	private const float MIN_SWIPE_VELOCITY = 0.01f;

	[SerializeField] protected tk2dUIItem backgroundBtn;
	[SerializeField] private Transform _contentContainer;
	[SerializeField] private float _contentLength;
	[SerializeField] private ScrollDirection scrollDirection = ScrollDirection.Vertical;
	[SerializeField] private float swipeThreshold = 0.1f;
	[SerializeField] private bool snapToItems;
	[SerializeField] private float snapSpeed = 20f;

	protected bool isDown;
	protected bool isInProgress;
	protected float swipeVelocity;
	protected float snapToLimitsVelocity;

	private float downPointer;
	private float lastPointer;
	private bool hasScrollTarget;
	private Transform scrollTargetItem;
	private float scrollTarget;
	private float scrollSpeed;

	public event Action OnContentPositionChange;
	public event Action<Transform> OnFinishedSnap;

	public Transform contentContainer
	{
		get { return _contentContainer; }
		set { _contentContainer = value; }
	}

	public float contentLength
	{
		get { return _contentLength; }
		set { _contentLength = value; }
	}

	public ScrollDirection ScrollDirection
	{
		get { return scrollDirection; }
		set { scrollDirection = value; }
	}

	private int AxisIndex
	{
		get { return scrollDirection == ScrollDirection.Horizontal ? 0 : scrollDirection == ScrollDirection.Vertical ? 1 : 2; }
	}

	private float MinPosition
	{
		get { return scrollDirection == ScrollDirection.Vertical ? 0f : -Mathf.Max(_contentLength, 0f); }
	}

	private float MaxPosition
	{
		get { return scrollDirection == ScrollDirection.Vertical ? Mathf.Max(_contentLength, 0f) : 0f; }
	}

	public float ContentPosition
	{
		get { return _contentContainer != null ? _contentContainer.localPosition[AxisIndex] : 0f; }
		set
		{
			if (_contentContainer == null)
			{
				return;
			}
			Vector3 position = _contentContainer.localPosition;
			if (position[AxisIndex] != value)
			{
				position[AxisIndex] = value;
				_contentContainer.localPosition = position;
				OnContentPositionChange?.Invoke();
			}
		}
	}

	protected virtual void OnEnable()
	{
		if (backgroundBtn != null)
		{
			backgroundBtn.OnDownUIItem += Down;
			backgroundBtn.OnUpUIItem += Up;
		}
		tk2dUIManager.Instance.OnInputUpdate += OverUpdate;
	}

	protected virtual void OnDisable()
	{
		if (backgroundBtn != null)
		{
			backgroundBtn.OnDownUIItem -= Down;
			backgroundBtn.OnUpUIItem -= Up;
		}
		if (tk2dUIManager.Instance != null)
		{
			tk2dUIManager.Instance.OnInputUpdate -= OverUpdate;
		}
		isDown = false;
		isInProgress = false;
	}

	protected virtual float SwipeThreshold()
	{
		return swipeThreshold;
	}

	protected virtual void Down(tk2dUIItem btn)
	{
		isDown = true;
		isInProgress = false;
		hasScrollTarget = false;
		swipeVelocity = 0f;
		downPointer = PointerPosition();
		lastPointer = downPointer;
	}

	protected virtual void Up(tk2dUIItem btn)
	{
		isDown = false;
		if (!isInProgress)
		{
			swipeVelocity = 0f;
		}
		isInProgress = false;
		if (swipeVelocity == 0f)
		{
			SnapToNearestItem();
		}
	}

	public void ScrollTo(Transform target, float speed)
	{
		scrollTarget = Mathf.Clamp(-target.localPosition[AxisIndex], MinPosition, MaxPosition);
		scrollTargetItem = target;
		scrollSpeed = speed;
		hasScrollTarget = true;
		swipeVelocity = 0f;
		if (speed <= 0f)
		{
			FinishScroll();
		}
	}

	public void Stop()
	{
		hasScrollTarget = false;
		isInProgress = false;
		swipeVelocity = 0f;
		snapToLimitsVelocity = 0f;
	}

	public void ResetContentPosition()
	{
		Stop();
		ContentPosition = 0f;
	}

	protected void OverUpdate()
	{
		float deltaTime = Time.deltaTime;
		float position = ContentPosition;
		float clamped = Mathf.Clamp(position, MinPosition, MaxPosition);
		if (isDown)
		{
			float pointer = PointerPosition();
			if (!isInProgress && Mathf.Abs(pointer - downPointer) >= SwipeThreshold())
			{
				isInProgress = true;
				lastPointer = pointer;
			}
			if (isInProgress)
			{
				float delta = (pointer - lastPointer) * (position == clamped ? 1f : 0.5f);
				lastPointer = pointer;
				swipeVelocity = deltaTime > 0f ? delta / deltaTime : 0f;
				ContentPosition = position + delta;
			}
		}
		else if (hasScrollTarget)
		{
			float next = Mathf.Lerp(position, scrollTarget, Mathf.Clamp01(scrollSpeed * deltaTime));
			if (Mathf.Abs(next - scrollTarget) > 0.001f)
			{
				ContentPosition = next;
			}
			else
			{
				FinishScroll();
			}
		}
		else if (position != clamped)
		{
			swipeVelocity = 0f;
			float next = Mathf.SmoothDamp(position, clamped, ref snapToLimitsVelocity, SNAP_TIME, Mathf.Infinity, deltaTime);
			ContentPosition = Mathf.Abs(next - clamped) > 0.001f ? next : clamped;
			if (ContentPosition == clamped)
			{
				SnapToNearestItem();
			}
		}
		else if (swipeVelocity != 0f)
		{
			ContentPosition = Mathf.Clamp(position + swipeVelocity * deltaTime, MinPosition, MaxPosition);
			swipeVelocity *= Mathf.Pow(SWIPE_DECELERATION, deltaTime);
			if (Mathf.Abs(swipeVelocity) < MIN_SWIPE_VELOCITY || ContentPosition == MinPosition || ContentPosition == MaxPosition)
			{
				swipeVelocity = 0f;
				SnapToNearestItem();
			}
		}
	}

	private void FinishScroll()
	{
		hasScrollTarget = false;
		ContentPosition = scrollTarget;
		OnFinishedSnap?.Invoke(scrollTargetItem);
	}

	private void SnapToNearestItem()
	{
		if (!snapToItems || _contentContainer == null || _contentContainer.childCount == 0)
		{
			return;
		}
		Transform nearest = null;
		float position = ContentPosition;
		for (int i = 0; i < _contentContainer.childCount; i++)
		{
			Transform item = _contentContainer.GetChild(i);
			if (nearest == null || Mathf.Abs(item.localPosition[AxisIndex] + position) < Mathf.Abs(nearest.localPosition[AxisIndex] + position))
			{
				nearest = item;
			}
		}
		ScrollTo(nearest, snapSpeed);
	}

	private float PointerPosition()
	{
		Camera uiCamera = tk2dUIManager.Instance.UICamera;
		Vector3 pointer = uiCamera != null ? uiCamera.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
		return pointer[AxisIndex];
	}
}
