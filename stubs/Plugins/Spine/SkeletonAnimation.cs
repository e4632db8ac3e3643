// Stands in for spine-unity's SkeletonAnimation: a Skeleton with an AnimationState driven each frame by Time.deltaTime.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public bool loop;
		public float timeScale = 1f;
		public bool ignoreMonoUpdate;

		[SerializeField] protected string _animationName;

		private Skeleton skeletonInstance;
		private AnimationState stateInstance;

		public bool valid
		{
			get { return stateInstance != null; }
		}

		public Skeleton skeleton
		{
			get
			{
				Initialize(false);
				return skeletonInstance;
			}
		}

		public Skeleton Skeleton
		{
			get { return skeleton; }
		}

		public AnimationState state
		{
			get
			{
				Initialize(false);
				return stateInstance;
			}
		}

		public AnimationState State
		{
			get { return state; }
		}

		public AnimationState AnimationState
		{
			get { return state; }
		}

		public string AnimationName
		{
			get
			{
				TrackEntry entry = valid ? stateInstance.GetCurrent(0) : null;
				return entry == null ? _animationName : entry.Animation.Name;
			}
			set
			{
				if (valid && value == AnimationName && stateInstance.GetCurrent(0) != null)
				{
					return;
				}
				_animationName = value;
				if (string.IsNullOrEmpty(value))
				{
					state.ClearTrack(0);
				}
				else
				{
					state.SetAnimation(0, value, loop);
				}
			}
		}

		public MeshRenderer MeshRenderer
		{
			get
			{
				MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
				return meshRenderer != null ? meshRenderer : gameObject.AddComponent<MeshRenderer>();
			}
		}

		protected virtual void Awake()
		{
			Initialize(false);
		}

		public virtual void Initialize(bool overwrite)
		{
			if (valid && !overwrite)
			{
				return;
			}
			SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData();
			skeletonInstance = new Skeleton(data);
			stateInstance = new AnimationState(data);
			if (!string.IsNullOrEmpty(_animationName))
			{
				stateInstance.SetAnimation(0, _animationName, loop);
			}
		}

		protected virtual void Update()
		{
			if (!ignoreMonoUpdate)
			{
				Update(Time.deltaTime);
			}
		}

		public virtual void Update(float deltaTime)
		{
			deltaTime *= timeScale;
			skeleton.Update(deltaTime);
			state.Update(deltaTime);
		}
	}
}
