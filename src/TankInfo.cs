/*
 * Shows a tank's nickname and two health bars. Setting HealthRatio moves the front bar at once and
 * restarts a timer, and Update advances it each frame. After timerDuration seconds without another
 * change, a coroutine drains the back bar in small steps down to the front value, leaving a
 * trailing damage mark. Awake scales positions and the Y offset for retina displays.
 */
using System.Collections;
using UnityEngine;

public class TankInfo : MonoBehaviour
{
  [SerializeField]
  private tk2dTextMesh nickNameLabel;
  [SerializeField]
  private tk2dProgressBar frontHealthBar;
  [SerializeField]
  private tk2dProgressBar backHealthBar;
  [SerializeField]
  private GameObject redBarObject;
  [SerializeField]
  private GameObject whiteBarObject;
  [SerializeField]
  private float offSetY;
  [SerializeField]
  private GameObject[] scaleOnRetina;
  [SerializeField]
  private GameObject[] scalePositionOnRetina;
  [SerializeField]
  private tk2dSprite healthBarSprite;
  [SerializeField]
  private Color enemyColor;
  [SerializeField]
  private Color playerColor;
  [Header("Back Health bar apply damage")]
  [SerializeField]
  private float timerDuration = 1.5f;
  [SerializeField]
  private float decreaseBackHealthBarTime = 1.2f;
  /// <summary>
  /// Each drain step lowers the back bar by about this fraction of the full bar.
  /// </summary>
  private float decreaseBackHealthBarDelta = 0.01f;
  private float healthRatio;
  private string nickName;
  private float multiplier;
  protected float currentTimerTime;
  protected bool isTimerActive;

  public float CurrentTimerTime
  {
    get
    {
      return this.currentTimerTime;
    }
    set
    {
      this.currentTimerTime = value;
    }
  }

  public tk2dTextMesh NickNameLabel
  {
    get
    {
      return this.nickNameLabel;
    }
  }

  public float OffSetY
  {
    get
    {
      // Doubled on retina, through the multiplier set in Awake.
      return this.offSetY * this.multiplier;
    }
  }

  public float HealthRatio
  {
    get
    {
      return this.healthRatio;
    }
    set
    {
      this.healthRatio = value;
      this.frontHealthBar.fillAmount = this.healthRatio;
      // Cancels a drain in progress, so the back bar pauses where it is until the restarted timer
      // runs out again.
      this.StopAllCoroutines();
      this.IsTimerActive = true;
    }
  }

  public string NickName
  {
    get
    {
      return this.nickName;
    }
    set
    {
      this.nickName = value;
      this.nickNameLabel.text = value;
    }
  }

  public virtual bool IsTimerActive
  {
    get
    {
      return this.isTimerActive;
    }
    set
    {
      // Any assignment, true or false, restarts the elapsed time from zero.
      this.CurrentTimerTime = 0.0f;
      this.isTimerActive = value;
    }
  }

  private void Awake()
  {
    this.multiplier = !tk2dSystem.IsRetina ? 1f : 2f;
    foreach (GameObject gameObject in this.scalePositionOnRetina)
      gameObject.transform.localPosition *= this.multiplier;
    this.SetActiveHealthBar(true);
  }

  private void Update()
  {
    if (!this.IsTimerActive)
      return;
    this.UpdateTimer(Time.deltaTime);
  }

  public void SetHealthBarColor(bool isPlayer)
  {
    this.frontHealthBar.SetSprite(this.healthBarSprite.spriteId);
    this.frontHealthBar.color = !isPlayer ? this.enemyColor : this.playerColor;
    // The fill moves through 0.99 before 1, so the value always changes, even when it was already
    // 1.
    this.frontHealthBar.fillAmount = 0.99f;
    this.frontHealthBar.fillAmount = 1f;
  }

  public void SetActiveHealthBar(bool isActive)
  {
    this.redBarObject.SetActive(isActive);
    this.whiteBarObject.SetActive(isActive);
  }

  /// <summary>
  /// With the back bar at 1.0 and the ratio at 0.5, the drain takes 50 steps of 0.01, with 1.2 / 50
  /// = 0.024 s between steps. When the back bar is at or below the ratio, nothing changes, so
  /// healing never raises it.
  /// </summary>
  public IEnumerator BackHealthBarApplyDamage()
  {
    float fullDeltaAmount = this.backHealthBar.fillAmount - this.HealthRatio;
    int iterationCount = (int) ((double) fullDeltaAmount / (double) this.decreaseBackHealthBarDelta);
    float timeDelta = this.decreaseBackHealthBarTime / (float) iterationCount;
    if ((double) fullDeltaAmount > 0.0)
    {
      for (int i = 0; i < iterationCount; ++i)
      {
        this.backHealthBar.fillAmount -= fullDeltaAmount / (float) iterationCount;
        yield return (object) new WaitForSeconds(timeDelta);
      }
    }
  }

  /// <summary>
  /// The timer accumulates frame time, and once it reaches timerDuration (1.5 s by default), it
  /// starts the drain and switches itself off.
  /// </summary>
  protected virtual void UpdateTimer(float deltaTime)
  {
    this.CurrentTimerTime += deltaTime;
    if ((double) this.CurrentTimerTime < (double) this.timerDuration)
      return;
    this.StartCoroutine(this.BackHealthBarApplyDamage());
    this.IsTimerActive = false;
  }
}
