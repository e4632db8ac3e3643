/*
 * Shows one indicator per tournament wave and lights them in order. InitializeWaveBar spawns the
 * indicators in the disabled color, widens the root cell to fit them, relayouts and lights the
 * first one. While the bar is enabled, each OnWaveCreate event lights the next indicator through
 * the shared currentIndicator counter. The counter stops advancing once every indicator is lit.
 */
using System.Collections.Generic;
using UnityEngine;

public class WavesBar : MonoBehaviour
{
    [SerializeField]
    private Color enabledColor;
    [SerializeField]
    private Color disabledColor;
    [SerializeField]
    private GUILayoutCell rootCell;
    [SerializeField]
    private GUILayouter indicatorsContainer;
    [SerializeField]
    private GUILayouter rootLayouter;
    [SerializeField]
    private WavesBarIndicator indicatorPrefab;

    /// <summary>
    /// New indicators are appended to this list. Calling InitializeWaveBar again adds more
    /// indicators without removing the earlier ones, while currentIndicator restarts at 0.
    /// </summary>
    [SerializeField]
    private List<WavesBarIndicator> indicators = new List<WavesBarIndicator>();
    /// <summary>
    /// Index of the next indicator to light, which equals the number lit so far.
    /// </summary>
    private int currentIndicator;

    public int IndicatorsCount { get { return indicators.Count; } }

    private void OnEnable()
    {
        // Subscribed only while enabled, so waves created while the bar is disabled light nothing.
        LevelTournamentWave.OnWaveCreate += LevelTournamentWave_OnWaveCreate;
    }

    private void OnDisable()
    {
        LevelTournamentWave.OnWaveCreate -= LevelTournamentWave_OnWaveCreate;
    }

    public void InitializeWaveBar(int wavesCount)
    {
        currentIndicator = 0;

        CreateIndicators(wavesCount);
        SetWaveBarWidth(wavesCount);

        //! Need to update Layout three - for some wierd reason private function
        //! GUILayouter.UpdateLayout() using static property GUIManager.Offset.x
        //! witch always 0 at start, so we need to align indicator with right x-offset later
        rootLayouter.UpdateLayout();

        OpenIndicator();
    }

    public void OpenIndicator()
    {
        // Once past the last indicator the call does nothing, so extra wave events are ignored.
        if (currentIndicator < IndicatorsCount)
        {
            indicators[currentIndicator].SetIndicatorColor(enabledColor);
            ++currentIndicator;
        }
    }

    /// <summary>
    /// Adds indicatorsCount times the first indicator's width to the root cell's current size. For
    /// example, 5 waves of width 20 add 100. At least one indicator must exist, because
    /// indicators[0] is read.
    /// </summary>
    private void SetWaveBarWidth(float indicatorsCount)
    {
        //! Set Width for Root Cell, indicators uses it for correct color
        float indicatorSpriteWidth = indicators[0].SpriteWidth;
        float rootCellWidth = indicatorsCount * indicatorSpriteWidth;
        rootCell.FixedSizeValue = rootCell.SizeValue + rootCellWidth;
    }

    private void CreateIndicators(int indicatorsCount)
    {
        for (int i = 0; i < indicatorsCount; i++)
        {
            indicators.Add(Instantiate(indicatorPrefab, indicatorsContainer.transform));
            indicators.LastObject().Initialize(disabledColor, Vector3.zero);
        }
    }

    /// <summary>
    /// The event's int argument is not used; each event lights exactly one indicator.
    /// </summary>
    private void LevelTournamentWave_OnWaveCreate(int obj)
    {
        OpenIndicator();
    }
}
