using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class TankSkeletonAnimation : MonoBehaviour
{
    [Serializable]
    public struct AnimationInfo
    {
        public AnimationType type;
        public SoundAnimationSettings settings;
    }

    [SerializeField]
    private SkeletonAnimation skeletonAnimation;
    [SerializeField]
    private string idleAnimationName = "idle";
    [SerializeField]
    private List<AnimationInfo> animations = new List<AnimationInfo>();
    [SerializeField]
    private string barrelBoneName = "barrel";
    [SerializeField]
    private Transform barrelBone;
    [SerializeField]
    private float barrelBoneAngleOffset;

    private float rotateBarrelBone;

    public SkeletonAnimation SkeletonAnimation
    {
        get
        {
            if (skeletonAnimation == null)
            {
                skeletonAnimation = GetComponentInChildren<SkeletonAnimation>(true);
            }
            return skeletonAnimation;
        }
    }

    public AnimationType CurrentAnimationType { get; private set; }

    public float RotateBarrelBone
    {
        get { return rotateBarrelBone; }
        set
        {
            rotateBarrelBone = value;
            if (barrelBone != null)
            {
                barrelBone.localEulerAngles = Vector3.forward * (value + barrelBoneAngleOffset);
            }
            else if (SkeletonAnimation != null && SkeletonAnimation.Skeleton != null)
            {
                Bone bone = SkeletonAnimation.Skeleton.FindBone(barrelBoneName);
                if (bone != null)
                {
                    bone.Rotation = value + barrelBoneAngleOffset;
                }
            }
        }
    }

    public void EnableAnimation(bool isLoop, AnimationType type)
    {
        CurrentAnimationType = type;
        if (SkeletonAnimation == null || SkeletonAnimation.State == null)
        {
            return;
        }

        AnimationInfo info = animations.Find(item => item.type == type);
        string animationName = string.IsNullOrEmpty(info.settings.animationName) ? type.ToString() : info.settings.animationName;

        SkeletonAnimation.State.SetAnimation(0, animationName, isLoop);
        if (!isLoop && !string.IsNullOrEmpty(idleAnimationName) && type != AnimationType.PreDeath)
        {
            SkeletonAnimation.State.AddAnimation(0, idleAnimationName, true, 0f);
        }

        if (!string.IsNullOrEmpty(info.settings.audioKey))
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(info.settings.audioKey);
        }
    }
}
