/*
 * Fills a tournament panel. SetPanel writes the localized title with the tournament number, picks
 * a medal icon and counts enemy tanks per type across all waves into the count and icon slots.
 * SetTank and SetTankImmediately put a chosen tank's big icon into the first or second slot:
 * SetTank does it after a color tween finishes and plays an effect, while SetTankImmediately does
 * it at once. Choosing the first slot also gives the second slot the stroke sprite. ClearTanks
 * restores the starting pair of sprites, and the GUIControl used by Show is looked up on first
 * use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class TournamentPanel : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh tournamentNameLabel;
    [SerializeField]
    private tk2dTextMesh[] tankCount;
    [SerializeField]
    private tk2dSprite[] tankIcon;
    [SerializeField]
    private tk2dSprite firstChoosedTankIcon;
    [SerializeField]
    private TweenScale firstTweenScale;
    [SerializeField]
    private TweenScale firstTweenScaleAppear;
    [SerializeField]
    private TweenColor firstTweenColor;
    [SerializeField]
    private tk2dSprite secondChoosedTankIcon;
    [SerializeField]
    private TweenScale secondTweenScale;
    [SerializeField]
    private TweenScale secondTweenScaleAppear;
    [SerializeField]
    private TweenColor secondTweenColor;
    [SerializeField]
    private tk2dSprite iconSprite;

    /// <summary>
    /// Multiplied into localScale in Start, only when GUIManager.IsIpad is true.
    /// </summary>
    [SerializeField]
    private float ipadScaleCoeficent = .8f;

    /// <summary>
    /// Marks the slot waiting for the next pick. The first slot starts with it, and the second slot
    /// gets it once the first is filled.
    /// </summary>
    private const string STROKE_TANK_SPRITE_NAME = "icon_tank_big_tournament_stroke";
    private const string NON_STROKE_TANK_SPRITE_NAME = "icon_tank_big_tournament";

    private GUIControl guiControl;
    /// <summary>
    /// Calls GetComponent on first access and caches the result, so later accesses reuse it.
    /// </summary>
    private GUIControl GUIControl
    {
        get
        {
            if (guiControl == null)
            {
                guiControl = GetComponent<GUIControl>();
            }

            return guiControl;
        }
    }

    private void Start()
    {
        if (GUIManager.IsIpad)
        {
            // Start runs once per object, so the scale is reduced once. For example, 0.8 turns a
            // scale of 1,1,1 into 0.8,0.8,0.8.
            transform.localScale *= ipadScaleCoeficent;
        }
    }

    /// <summary>
    /// Resets the panel for one tournament. It sets the enemy counts, title and medal icon, puts
    /// both tank slots back to their empty sprites and stops both idle scale tweens.
    /// </summary>
    public void SetPanel(TournamentInfo tournamentInfo, int tournamentNumber)
    {
        SetEnemyPanel(tournamentInfo);

        // The number is appended straight after the localized text; no separator is added here.
        StringBuilder stringBuilder = new StringBuilder(SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.screen.mainmenu.tournamentcell.tournament"));
        stringBuilder.Append(tournamentNumber.ToString());
        tournamentNameLabel.text = stringBuilder.ToString();

        iconSprite.SetSprite(GetSpriteNameByNumber(tournamentNumber));
        firstChoosedTankIcon.SetSprite(STROKE_TANK_SPRITE_NAME);
        secondChoosedTankIcon.SetSprite(NON_STROKE_TANK_SPRITE_NAME);

        firstTweenScale.enabled = false;
        secondTweenScale.enabled = false;
    }

    /// <summary>
    /// Maps 1 to bronze and 2 to silver. Any other number, including 0 or negatives, maps to gold.
    /// </summary>
    public static string GetSpriteNameByNumber(int tournamentNumber)
    {
        if (tournamentNumber == 1)
            return "tournament_bronze";

        if (tournamentNumber == 2)
            return "tournament_silver";

        return "tournament_gold";
    }

    /// <summary>
    /// Animates a pick into one slot. The color tween is jumped to its end state and then run
    /// toward its begin state. Only when that run finishes are the icon swapped, the color tween
    /// replayed forward, the appear scale played and the effect spawned.
    /// </summary>
    public void SetTank(TankType tankType, bool isFirst)
    {
        TweenColor tweenColor = isFirst ? firstTweenColor : secondTweenColor;
        TweenScale tweenScale = isFirst ? firstTweenScale : secondTweenScale;
        TweenScale tweenScaleAppear = isFirst ? firstTweenScaleAppear : secondTweenScaleAppear;
        tk2dSprite spriteChoosedTankIcon = isFirst ? firstChoosedTankIcon : secondChoosedTankIcon;

        tweenColor.SetEndStateImmediately();
        tweenColor.SetBeginState();

        tweenScale.enabled = false;

        // Runs when the color tween finishes, so the tank icon changes only after the run toward
        // the begin state ends. The closure captures the slot chosen by isFirst.
        tweenColor.SetOnFinishedDelegate((tw) =>
        {
            spriteChoosedTankIcon.SetSprite(SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(tankType).TankBigIconSpriteName);

            tweenColor.IsReversed = false;
            tweenColor.SetBeginStateImmediately();
            tweenColor.SetEndState();

            tweenScaleAppear.SetEndState();

            SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ChooseTankTournamentPanel, spriteChoosedTankIcon.CachedTransform);

            // Filling the first slot hands the stroke sprite to the second slot, marking it as the
            // next to fill.
            if (isFirst)
            {
                secondChoosedTankIcon.SetSprite(STROKE_TANK_SPRITE_NAME);
                secondTweenScale.enabled = false;
            }
        });
    }

    /// <summary>
    /// Reaches the same end result as SetTank with no tween playing out and no effect. The tweens
    /// are snapped to their end states and the icon is set at once.
    /// </summary>
    public void SetTankImmediately(TankType tankType, bool isFirst)
    {
        TweenColor tweenColor = isFirst ? firstTweenColor : secondTweenColor;
        TweenScale tweenScale = isFirst ? firstTweenScale : secondTweenScale;
        TweenScale tweenScaleAppear = isFirst ? firstTweenScaleAppear : secondTweenScaleAppear;
        tk2dSprite spriteChoosedTankIcon = isFirst ? firstChoosedTankIcon : secondChoosedTankIcon;

        tweenColor.SetEndStateImmediately();
        tweenScale.enabled = false;

        tweenScaleAppear.SetEndStateImmediately();

        spriteChoosedTankIcon.SetSprite(SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(tankType).TankBigIconSpriteName);

        if (isFirst)
        {
            secondChoosedTankIcon.SetSprite(STROKE_TANK_SPRITE_NAME);
            secondTweenScale.enabled = false;
        }
    }

    /// <summary>
    /// Restores only the two slot sprites; tween states left by earlier picks are not touched.
    /// </summary>
    public void ClearTanks()
    {
        firstChoosedTankIcon.SetSprite(STROKE_TANK_SPRITE_NAME);
        secondChoosedTankIcon.SetSprite(NON_STROKE_TANK_SPRITE_NAME);
    }

    public void Show()
    {
        GUIControl.Show();
    }

    /// <summary>
    /// Counts how many tanks of each type appear across every wave, then fills slot i with the i-th
    /// distinct type's count and sprite.
    /// </summary>
    private void SetEnemyPanel(TournamentInfo tournamentInfo)
    {
        Dictionary<TankType, int> typeCount = new Dictionary<TankType, int>();

        List<TankType> tankTypes = new List<TankType>();
        foreach (var twInfo in tournamentInfo.tournamentWaveInfo)
        {
            foreach (var tankInfo in twInfo.tankInfos)
            {
                TankType tankType = tankInfo.tankType;
                tankTypes.Add(tankType);

                if (typeCount.ContainsKey(tankType))
                {
                    ++typeCount[tankType];
                }
                else
                {
                    typeCount.Add(tankType, 1);
                }
            }
        }

        // Slot order follows the dictionary's key enumeration, which Dictionary does not promise
        // to match the order of first appearance.
        TankType[] tankTypesArray = new TankType[typeCount.Count];
        typeCount.Keys.CopyTo(tankTypesArray, 0);
        // Stops at the shortest of distinct types, count labels and icons. Extra types are not
        // shown, and unused slots keep their previous text and sprite. For example, 3 types with 5
        // slots fill slots 0 to 2 only.
        for (int i = 0; i < tankTypesArray.Length && i < tankCount.Length && i < tankIcon.Length; i++)
        {
            // A type seen twice shows as "x2".
            tankCount[i].text = "x" + typeCount[tankTypesArray[i]].ToString();
            tankIcon[i].SetSprite(SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(tankTypesArray[i]).TankSpriteName);
        }
    }
}
