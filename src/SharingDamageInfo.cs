/*
 * Collects per-player damage during a round and shows it in a small panel. Level_OnApplyHit adds
 * each hit to an entry for the attacking driver and marks the round as hit. HandleRoundDamageInfo
 * then shows the collected rows once and clears the list. Cells start at zero scale and are scaled
 * to one for filled rows. A color tween plays in, holds for delayWhenInfoVisible seconds and plays
 * back out. Rows collapse again when either team starts targeting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SharingDamageInfo : MonoBehaviour
{
    [SerializeField]
    private GUIControl tweensControl;
    /// <summary>
    /// Seconds the panel stays shown before the reverse tween plays.
    /// </summary>
    [SerializeField]
    private float delayWhenInfoVisible = 1f;
    [SerializeField]
    private List<GUILayoutCell> playersDamageInfoCells;
    [SerializeField]
    private List<tk2dTextMesh> names;
    [SerializeField]
    private List<tk2dSprite> icons;
    [SerializeField]
    private List<tk2dTextMesh> damagePoints;

    private bool wasHit;
    /// <summary>
    /// One entry per attacking driver, in order of first hit; row i of the panel shows entry i.
    /// </summary>
    private List<PlayersDamageInfo> playersRoundInfoDamage = new List<PlayersDamageInfo>();
    private WebsocketsManager websocketsManager;
    private LevelManager levelManager;
    private const string SEND_MOTION_EVENT = "motion";

    private void Start()
    {
        websocketsManager = WebsocketsManager.Instance;
        levelManager = LevelManager.Instance;
    }

    private void OnEnable()
    {
        foreach (var cell in playersDamageInfoCells)
        {
            // Collapsed so that no stale row shows before ShowRoundDamageInfo fills it.
            cell.gameObject.transform.localScale = Vector3.zero;
        }

        Level.OnApplyHit += Level_OnApplyHit;
        Level.OnLevelStateChanged += Level_OnLevelStateChanged;
    }

    private void OnDisable()
    {
        Level.OnApplyHit -= Level_OnApplyHit;
        Level.OnLevelStateChanged -= Level_OnLevelStateChanged;
    }

    public void HandleRoundDamageInfo()
    {
        // A round with no hit event skips both the display and the clearing.
        if (wasHit)
        {
            wasHit = false;
            ShowRoundDamageInfo();

            if (levelManager.CurrentLevelType == LevelType.Multiplayer &&
                MultiplayerManager.Instance.AmIMasterPlayer)
            {
                foreach (var item in playersRoundInfoDamage)
                {
                    var dmgMessage = new DamageInfoMessage();
                    dmgMessage.player = item.driverID;
                    var tanksID = item.damageToTank.Keys.ToArray();
                    var damages = new DamageTankInfo[tanksID.Length];
                    for (int i = 0; i < tanksID.Length; i++)
                    {
                        damages[i] = new DamageTankInfo();
                        damages[i].id = tanksID[i];
                        damages[i].value = item.damageToTank[tanksID[i]];
                    }

                    dmgMessage.kills = item.killedTanksId.ToArray();
                    dmgMessage.damages = damages;
                }
            }

            playersRoundInfoDamage.Clear();
        }
    }

    private void ShowRoundDamageInfo()
    {
        // Stops at the shorter of the entry list and names. With three attackers and two name
        // labels, only the first two are shown. The icons, damagePoints and cells lists need at
        // least as many elements as names.
        for (int i = 0; i < playersRoundInfoDamage.Count && i < names.Count; i++)
        {
            var tank = levelManager.Level.GetTankByID(playersRoundInfoDamage[i].driverID);
            names[i].text = tank.TankInfo.NickNameLabel.text;
            icons[i].SetSprite(playersRoundInfoDamage[i].weaponIconName);
            damagePoints[i].text = playersRoundInfoDamage[i].damages.ToString();
            playersDamageInfoCells[i].gameObject.transform.localScale = Vector3.one;
        }

        tweensControl.Show(TweenControlCallBack);
    }

    private void TweenControlCallBack(GUIControl control)
    {
        // Runs when the show tween ends. Swapping the begin and end colors makes the delayed
        // second Show run the tween backwards. The swap in its callback then restores the original
        // direction for the next round.
        ReverceTweens(control);
        Scheduler.Instance.CallMethodWithDelay(this, () =>
        {
            control.Show((control2) =>
            {
                ReverceTweens(control2);
            });
        }, delayWhenInfoVisible);
    }

    private void ReverceTweens(GUIControl control)
    {
        // Each tween in TweensData must be a TweenColor for the cast to succeed.
        foreach (var item in control.TweensData)
        {
            var tweenColor = (TweenColor)item.tween;
            Color tmpTween = tweenColor.beginColor;
            tweenColor.beginColor = tweenColor.endColor;
            tweenColor.endColor = tmpTween;
        }
    }

    public void Level_OnApplyHit(AchivementInfo info)
    {
        // Set even when the hit has no owner tank, though nothing is recorded in that case.
        wasHit = true;
        if (info.damageInfo.ownerTank != null)
        {
            string weaponDriverID = info.damageInfo.ownerTank.DriverID;
            var playerInfo = playersRoundInfoDamage.Find(item => item.driverID == weaponDriverID);

            // The icon comes from the hit that creates the entry, checked in the order weapon,
            // terrain weapon, mine. Later hits from other sources keep it.
            if (playerInfo == null)
            {
                playerInfo = new PlayersDamageInfo();
                playerInfo.driverID = weaponDriverID;

                if (info.weapon != null)
                {
                    playerInfo.weaponIconName = info.weapon.IconSpriteName;
                }
                else if (info.terrainWeaponInfo != null)
                {
                    playerInfo.weaponIconName = info.terrainWeaponInfo.iconSpriteName;
                }
                else if (info.mine != null)
                {
                    playerInfo.weaponIconName = info.mine.IconSpriteName;
                }


                playersRoundInfoDamage.Add(playerInfo);
            }

            string damagedTankDriverID = info.damagedTank.DriverID;

            // Damage is summed per damaged driver and in total. For example, 30 then 20 on one
            // tank gives damageToTank 50 and damages 50; a further 10 on another tank makes
            // damages 60.
            if (!playerInfo.damageToTank.ContainsKey(damagedTankDriverID))
            {
                playerInfo.damageToTank.Add(damagedTankDriverID, info.damageHealthPoints);
            }
            else
            {
                playerInfo.damageToTank[damagedTankDriverID] += info.damageHealthPoints;
            }

            playerInfo.damages += info.damageHealthPoints;

            if (info.type == AchivementType.TankDeath)
            {
                playerInfo.killedTanksId.Add(info.damagedTank.DriverID);
            }
        }
    }

    private void Level_OnLevelStateChanged(LevelState prevState, LevelState state)
    {
        // Hides every row when a targeting phase begins.
        if (state == LevelState.FirstTeamTargeting || state == LevelState.SecondTeamTargeting)
        {
            for (int i = 0; i < playersDamageInfoCells.Count; i++)
            {
                playersDamageInfoCells[i].gameObject.transform.localScale = Vector3.zero;
            }
        }
    }
}
