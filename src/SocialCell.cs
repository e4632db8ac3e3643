/*
 * Drives one row of a social list for a single user, switching which widgets are visible through a
 * cached state and resizing its back sprite with a coroutine. Init stores the user and optional
 * invite id, then assigns the state, whose setter rebuilds the row; the add-to-battle button
 * reuses that setter for an expanded layout with staggered fade-in tweens. Button clicks call the
 * account manager or raise static events shared by every cell. Awake prescales positions and
 * dimension fields once, so later sizing uses the scaled values.
 */
using System;
using System.Collections;
using BestHTTP;
using UnityEngine;

public class SocialCell : MonoBehaviour
{
  [SerializeField]
  private tk2dSlicedSprite cellBackSprite;
  [SerializeField]
  private AnimationCurve backSpriteCurve;
  [SerializeField]
  private float backSpriteDuration;
  [SerializeField]
  private tk2dSlicedSprite[] fadeSprite;
  [SerializeField]
  private TweenColor[] fadeTween;
  [SerializeField]
  private TweenScale[] fadeScaleTween;
  [SerializeField]
  private Vector2 cellRegularDimensions;
  [SerializeField]
  private Vector2 cellAddToBattleDimensions;
  [SerializeField]
  private GameObject cellRegularObject;
  [SerializeField]
  private GameObject cellAddToBattleObject;
  [SerializeField]
  private tk2dUIItem addToBattleButton;
  [SerializeField]
  private tk2dUIItem sendInviteButton;
  [SerializeField]
  private GameObject inviteObject;
  [SerializeField]
  private tk2dUIItem cancelInviteButton;
  [SerializeField]
  private tk2dUIItem approveInviteButton;
  [SerializeField]
  private GameObject inBattleObject;
  [SerializeField]
  private GameObject inPartyObject;
  [SerializeField]
  private tk2dUIItem removeFromPartyButton;
  [SerializeField]
  private Color regularTextColor;
  [SerializeField]
  private Color inPartyTextColor;
  [SerializeField]
  private GameObject searchResultsTitle;
  [SerializeField]
  private GameObject invitesTitle;
  [SerializeField]
  private GameObject friendsTitle;
  [SerializeField]
  private GameObject friendsOfflineTitle;
  [SerializeField]
  private GameObject nowInPartyTitle;
  [SerializeField]
  private tk2dTextMesh[] userNickname;
  [SerializeField]
  private tk2dUIItem sendInviteToDuelButton;
  [SerializeField]
  private tk2dUIItem sendInviteToPartyButton;
  [SerializeField]
  private TweenScale initialScaleTween;
  private const string REGULAR_SPRITE_NAME = "pad_friend";
  private const string IN_PARTY_SPRITE_NAME = "pad_friend_in_party";
  private SocialCellState cachedCellState;
  private MultiplayerUser cachedUserInfo;
  private string cachedInviteId;
  private AccountManager cachedAccountManager;
  public static Action<SocialCell> OnInviteApproved;
  public static Action OnInviteSend;
  public static Action<SocialCell> OnAddToBattleModeActive;
  public static Action<string> OnPartyEvent;

  /// <summary>
  /// Looks up the singleton on first use and again whenever Unity reports the cached reference as
  /// null, for example after the object is destroyed.
  /// </summary>
  private AccountManager CachedAccountManager
  {
    get
    {
      if ((UnityEngine.Object) this.cachedAccountManager == (UnityEngine.Object) null)
        this.cachedAccountManager = SingletonMonoBehaviour<AccountManager>.Instance;
      return this.cachedAccountManager;
    }
  }

  /// <summary>
  /// Returns an empty string rather than null when no user is stored or the user has no nickname.
  /// </summary>
  public string Nickname
  {
    get
    {
      return this.cachedUserInfo != null && this.cachedUserInfo.nickname_TANKS != null ? this.cachedUserInfo.nickname_TANKS : string.Empty;
    }
  }

  public string Id
  {
    get
    {
      return this.cachedUserInfo != null ? this.cachedUserInfo._id : string.Empty;
    }
  }

  /// <summary>
  /// Assigning the current value returns at once, so calling Init again with the same state does
  /// not refresh the widgets. Otherwise both layouts are hidden and the back sprite is reset to the
  /// regular pad before the chosen layout is built.
  /// </summary>
  private SocialCellState CachedCellState
  {
    get
    {
      return this.cachedCellState;
    }
    set
    {
      if (this.cachedCellState == value)
        return;
      this.cachedCellState = value;
      this.cellAddToBattleObject.SetActive(false);
      this.cellRegularObject.SetActive(false);
      this.cellBackSprite.SetSprite("pad_friend");
      if (value == SocialCellState.AddToBattle)
      {
        this.cellAddToBattleObject.SetActive(true);
        // Each fade tween and its scale tween are hidden and reset, so fadeScaleTween must have at
        // least as many entries as fadeTween.
        for (int index = 0; index < this.fadeTween.Length; ++index)
        {
          this.fadeTween[index].gameObject.SetActive(false);
          this.fadeTween[index].SetBeginStateImmediately();
          this.fadeScaleTween[index].gameObject.SetActive(false);
          this.fadeScaleTween[index].SetBeginStateImmediately();
        }
        // With backSpriteDuration 0.4, the outer call fires at 0.2 s and schedules tween 0
        // immediately, tween 1 at 0.2 s and tween 2 at 0.4 s after that, which is 0.2, 0.4 and 0.6
        // s in total.
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay((object) this, (Action) (() =>
        {
          for (int i = 0; i < this.fadeTween.Length; ++i)
          {
            // Copies the loop variable so that each delayed lambda keeps its own index.
            int currentIndex = i;
            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay((object) this, (Action) (() =>
            {
              this.fadeTween[currentIndex].gameObject.SetActive(true);
              this.fadeTween[currentIndex].enabled = true;
              this.fadeScaleTween[currentIndex].gameObject.SetActive(true);
              this.fadeScaleTween[currentIndex].enabled = true;
            }), (float) currentIndex * this.backSpriteDuration / 2f);
          }
        }), this.backSpriteDuration / 2f);
        // Grows the back sprite from the regular size to the expanded size over
        // backSpriteDuration.
        this.StartCoroutine(this.AddToBattleCoroutine(this.backSpriteCurve, this.cellRegularDimensions, this.cellAddToBattleDimensions, this.backSpriteDuration));
        if (SocialCell.OnAddToBattleModeActive == null)
          return;
        SocialCell.OnAddToBattleModeActive(this);
      }
      else
      {
        this.cellRegularObject.SetActive(true);
        // Every action widget is hidden first, so the switch below only has to turn on the one
        // that its state uses.
        this.sendInviteButton.gameObject.SetActive(false);
        this.addToBattleButton.gameObject.SetActive(false);
        this.inviteObject.SetActive(false);
        this.inBattleObject.SetActive(false);
        this.inPartyObject.SetActive(false);
        // Shrinks the back sprite from the expanded size back to the regular size. The coroutine
        // skips the animation when the sprite is already at the regular size.
        this.StartCoroutine(this.AddToBattleCoroutine(this.backSpriteCurve, this.cellAddToBattleDimensions, this.cellRegularDimensions, this.backSpriteDuration));
        switch (value)
        {
          case SocialCellState.SearchResult:
            // The invite button shows only when the row is not the logged-in account's own user.
            // This requires cachedUserInfo, which Init sets before it assigns the state.
            this.sendInviteButton.gameObject.SetActive(this.cachedUserInfo._id != this.CachedAccountManager.User._id);
            break;
          case SocialCellState.Invite:
            this.inviteObject.SetActive(true);
            break;
          case SocialCellState.Friend:
            this.addToBattleButton.gameObject.SetActive(true);
            break;
          case SocialCellState.NowInParty:
            this.cellBackSprite.SetSprite("pad_friend_in_party");
            break;
          case SocialCellState.NowInMyParty:
            this.cellBackSprite.SetSprite("pad_friend_in_party");
            this.inPartyObject.SetActive(true);
            break;
          case SocialCellState.InBattle:
            this.inBattleObject.SetActive(true);
            break;
        }
      }
    }
  }

  private void Awake()
  {
    // Awake runs once per instance, so the positions and dimension fields are multiplied exactly
    // once. A second pass would scale them twice.
    foreach (tk2dBaseMesh componentsInChild in this.GetComponentsInChildren<tk2dBaseMesh>())
      componentsInChild.CachedTransform.localPosition *= GameManager.RetinaMultiplier;
    this.cellRegularDimensions *= GameManager.RetinaMultiplier;
    this.cellAddToBattleDimensions *= GameManager.RetinaMultiplier;
    for (int index = 0; index < this.fadeSprite.Length; ++index)
      this.fadeSprite[index].dimensions *= GameManager.RetinaMultiplier;
  }

  /// <summary>
  /// Every handler added here is removed in OnDisable, so repeated enable and disable cycles never
  /// stack duplicate subscriptions.
  /// </summary>
  private void OnEnable()
  {
    this.addToBattleButton.OnClick += new Action(this.AddToBattleButton_OnClick);
    this.sendInviteButton.OnClick += new Action(this.SendInviteButton_OnClick);
    this.approveInviteButton.OnClick += new Action(this.ApproveInviteButton_OnClick);
    this.sendInviteToDuelButton.OnClick += new Action(this.SendInviteToDuelButton_OnClick);
    this.sendInviteToPartyButton.OnClick += new Action(this.SendInviteToPartyButton_OnClick);
    this.removeFromPartyButton.OnClick += new Action(this.RemoveFromPartyButton_OnClick);
  }

  private void OnDisable()
  {
    this.addToBattleButton.OnClick -= new Action(this.AddToBattleButton_OnClick);
    this.sendInviteButton.OnClick -= new Action(this.SendInviteButton_OnClick);
    this.approveInviteButton.OnClick -= new Action(this.ApproveInviteButton_OnClick);
    this.sendInviteToDuelButton.OnClick -= new Action(this.SendInviteToDuelButton_OnClick);
    this.sendInviteToPartyButton.OnClick -= new Action(this.SendInviteToPartyButton_OnClick);
    this.removeFromPartyButton.OnClick -= new Action(this.RemoveFromPartyButton_OnClick);
  }

  /// <summary>
  /// A null user or inviteId keeps the previously cached value, so later calls can change only the
  /// state. The first call must supply a user, because the nickname check dereferences
  /// cachedUserInfo.
  /// </summary>
  public void Init(MultiplayerUser user = null, SocialCellState cellState = SocialCellState.None, string inviteId = null)
  {
    if (user != null)
      this.cachedUserInfo = user;
    if (inviteId != null)
      this.cachedInviteId = inviteId;
    this.CachedCellState = cellState;
    if (this.cachedUserInfo.nickname_TANKS != null)
    {
      for (int index = 0; index < this.userNickname.Length; ++index)
      {
        this.userNickname[index].text = this.cachedUserInfo.nickname_TANKS;
        // Both in-party states use the in-party text color, and every other state uses the regular
        // color.
        this.userNickname[index].color = cellState == SocialCellState.NowInParty || cellState == SocialCellState.NowInMyParty ? this.inPartyTextColor : this.regularTextColor;
      }
    }
    this.initialScaleTween.enabled = true;
  }

  /// <summary>
  /// Hides all five titles and then shows the one matching the state, but only when
  /// isNeedEnableTitle is true. States without a title, such as InBattle, leave every title hidden.
  /// </summary>
  public void EnableTitleByState(bool isNeedEnableTitle, SocialCellState state)
  {
    this.searchResultsTitle.SetActive(false);
    this.invitesTitle.SetActive(false);
    this.friendsTitle.SetActive(false);
    this.nowInPartyTitle.SetActive(false);
    this.friendsOfflineTitle.SetActive(false);
    switch (state)
    {
      case SocialCellState.SearchResult:
        this.searchResultsTitle.SetActive(isNeedEnableTitle);
        break;
      case SocialCellState.Invite:
        this.invitesTitle.SetActive(isNeedEnableTitle);
        break;
      case SocialCellState.Friend:
        this.friendsTitle.SetActive(isNeedEnableTitle);
        break;
      case SocialCellState.FriendOffline:
        this.friendsOfflineTitle.SetActive(isNeedEnableTitle);
        break;
      case SocialCellState.NowInParty:
        this.nowInPartyTitle.SetActive(isNeedEnableTitle);
        break;
    }
  }

  private void SendInviteButton_OnClick()
  {
    // The callback does not inspect the response. Whenever it runs, it hides the invite button and
    // notifies listeners.
    this.CachedAccountManager.SendInviteToFriends(this.cachedUserInfo._id, (Action<HTTPRequest, HTTPResponse>) ((request, response) =>
    {
      this.sendInviteButton.gameObject.SetActive(false);
      if (SocialCell.OnInviteSend == null)
        return;
      SocialCell.OnInviteSend();
    }));
  }

  private void ApproveInviteButton_OnClick()
  {
    // Uses the invite id cached by Init, so the cell must have been initialised with one for the
    // approval to target an invite.
    this.CachedAccountManager.ApproveInviteByUser(this.cachedInviteId, (Action<HTTPRequest, HTTPResponse>) ((request, response) =>
    {
      if (SocialCell.OnInviteApproved == null)
        return;
      SocialCell.OnInviteApproved(this);
    }));
  }

  private void SendInviteToDuelButton_OnClick()
  {
    string[] opponentsId = new string[1]{ this.cachedUserInfo._id };
  }

  private void SendInviteToPartyButton_OnClick()
  {
    if (SocialCell.OnPartyEvent == null)
      return;
    // Only forwards the user id; any party handling belongs to the listeners.
    SocialCell.OnPartyEvent(this.cachedUserInfo._id);
  }

  private void AddToBattleButton_OnClick()
  {
    // Goes through the state setter, which builds the expanded layout and raises
    // OnAddToBattleModeActive.
    this.CachedCellState = SocialCellState.AddToBattle;
  }

  private void RemoveFromPartyButton_OnClick()
  {
    string[] opponentsId = new string[1]{ this.cachedUserInfo._id };
  }

  /// <summary>
  /// Interpolates the back sprite's size as start + curve(t/duration) * (end - start). For example,
  /// from (100,50) to (100,80) with curve(0.5) = 0.5, the size is (100,65). When the sprite is
  /// already at the end size, duration becomes 0, the loop is skipped and the size is set directly.
  /// </summary>
  private IEnumerator AddToBattleCoroutine(AnimationCurve curve, Vector2 backSpriteStartDimensions, Vector2 backSpriteEndDimensions, float duration)
  {
    if (this.cellBackSprite.dimensions == backSpriteEndDimensions)
      duration = 0.0f;
    for (float time = 0.0f; (double) time < (double) duration; time += Time.deltaTime)
    {
      Vector2 currentDimensions = backSpriteStartDimensions + curve.Evaluate(time / duration) * (backSpriteEndDimensions - backSpriteStartDimensions);
      this.cellBackSprite.dimensions = currentDimensions;
      yield return (object) null;
    }
    // Snaps to the exact end size, since the last frame of the loop can stop short of t =
    // duration.
    this.cellBackSprite.dimensions = backSpriteEndDimensions;
  }
}
