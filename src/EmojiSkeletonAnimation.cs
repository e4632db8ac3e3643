using Spine;
using Spine.Unity;
using UnityEngine;

public class EmojiSkeletonAnimation : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation emojiAnimation;
    [SerializeField]
    private string animationNamePrefix = "";
    [SerializeField]
    private string emojiSoundKey;
    [SerializeField]
    private Vector3 offsetFromTank = Vector3.up * 60f;

    private EmojiPositionInfo currentPosition;

    public Tank Tank { get; set; }
    public EmojiAnimationType CurrentEmoji { get; private set; }

    private void Awake()
    {
        if (emojiAnimation == null)
        {
            emojiAnimation = GetComponentInChildren<SkeletonAnimation>(true);
        }
    }

    private void OnEnable()
    {
        if (emojiAnimation != null && emojiAnimation.State != null)
        {
            emojiAnimation.State.Complete += EmojiAnimation_State_Complete;
        }
    }

    private void OnDisable()
    {
        if (emojiAnimation != null && emojiAnimation.State != null)
        {
            emojiAnimation.State.Complete -= EmojiAnimation_State_Complete;
        }
        ReleasePosition();
    }

    private void LateUpdate()
    {
        if (currentPosition != null && currentPosition.anchor != null)
        {
            transform.position = currentPosition.anchor.position;
        }
        else if (Tank != null && Tank.AimCircle != null)
        {
            transform.position = Tank.AimCircle.transform.position + offsetFromTank;
        }
    }

    public void EmojiButtonPressed(EmojiAnimationType type, string driverID)
    {
        if (type == EmojiAnimationType.None || (Tank != null && Tank.DriverID != driverID))
        {
            return;
        }

        CurrentEmoji = type;
        gameObject.SetActive(true);

        IGameScreen gameScreen = SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen;
        if (currentPosition == null && gameScreen != null && Tank != null)
        {
            currentPosition = gameScreen.GetPositionForEmoji(!Tank.IsRightTank);
            if (currentPosition != null)
            {
                currentPosition.isFree = false;
            }
        }

        if (emojiAnimation != null && emojiAnimation.State != null)
        {
            emojiAnimation.State.SetAnimation(0, animationNamePrefix + type.ToString(), false);
        }

        if (!string.IsNullOrEmpty(emojiSoundKey))
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(emojiSoundKey);
        }
    }

    private void EmojiAnimation_State_Complete(TrackEntry trackEntry)
    {
        CurrentEmoji = EmojiAnimationType.None;
        gameObject.SetActive(false);
    }

    private void ReleasePosition()
    {
        if (currentPosition != null)
        {
            currentPosition.isFree = true;
            currentPosition = null;
        }
    }
}
