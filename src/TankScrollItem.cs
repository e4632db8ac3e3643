/*
 * Presents one tank cell in a picker: a locked or unlocked icon, a selection circle,
 * player-assignment markers, tournament badges and a "used" label. Its public methods fade and
 * resize these parts through SetAlfa, SetScale and SetCircleScale, and Show and Hide forward to
 * its GUIControl instances. The externally set flags IsFirstPlayerChoosed and IsChoosedTournament
 * decide which marker SetCircleScale resizes.
 */
using UnityEngine;

public class TankScrollItem : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite tankSpriteUnlocked;
    [SerializeField]
    private tk2dSprite tankSpriteLocked;
    [SerializeField]
    private tk2dSprite circle;
    [SerializeField]
    private tk2dSprite background;
    [SerializeField]
    private GUIControl control;
    [SerializeField]
    private GUIControl scaleControl;
    [SerializeField]
    private TweenScale cellScale;
    [SerializeField]
    private TweenColor colorScale;
    [SerializeField]
    private GUIControl upgradeTankControl;

    private const string DISABLE_GRAYSCALE_PROPERTY = "_GrayscaleFactor";

    [Header("Players divide")]
    [SerializeField]
    private tk2dSprite firstPlayer;
    [SerializeField]
    private tk2dSprite secondPlayer;
    [SerializeField]
    private tk2dSprite bothPlayers;
    [SerializeField]
    private Vector3 objectScale;

    [Header("Tournament")]
    [SerializeField]
    private GameObject firstPlayerTournamentObject;
    [SerializeField]
    private GameObject secondPlayerTournamentObject;
    [SerializeField]
    private tk2dSlicedSprite firstPlayerTournament;
    [SerializeField]
    private tk2dSlicedSprite secondPlayerTournament;
    [SerializeField]
    private tk2dTextMesh firstPlayerTournamentLabel;
    [SerializeField]
    private tk2dTextMesh secondPlayerTournamentLabel;

    [SerializeField]
    private tk2dTextMesh usedLabel;

    [SerializeField]
    private TweenColor tweenIconColor;

    #region Properties
    public tk2dSprite TankSpriteUnlocked
    {
        get { return tankSpriteUnlocked; }
    }

    public tk2dSprite TankSpriteLocked
    {
        get { return tankSpriteLocked; }
    }

    public GameObject Circle
    {
        get
        {
            return circle.gameObject;
        }
    }

    public GameObject Used
    {
        get
        {
            return usedLabel.gameObject;
        }
    }

    public GameObject FirstPlayer
    {
        get
        {
            return firstPlayer.gameObject;
        }
    }

    public GameObject SecondPlayer
    {
        get
        {
            return secondPlayer.gameObject;
        }
    }

    public GameObject FirstPlayerTournament
    {
        get
        {
            return firstPlayerTournamentObject.gameObject;
        }
    }

    public GameObject SecondPlayerTournament
    {
        get
        {
            return secondPlayerTournamentObject.gameObject;
        }
    }

    public GameObject BothPlayers
    {
        get
        {
            return bothPlayers.gameObject;
        }
    }

    /// <summary>
    /// Set by callers. When false, the first-player marker follows the circle scale; when true, the
    /// second-player and both-players markers do.
    /// </summary>
    public bool IsFirstPlayerChoosed
    {
        get;
        set;
    }

    /// <summary>
    /// Chooses between the tournament badge and the plain player sprite when SetCircleScale resizes
    /// a marker.
    /// </summary>
    public bool IsChoosedTournament
    {
        get;
        set;
    }

    public GUIControl Control
    {
        get
        {
            return control;
        }
    }
    #endregion

    #region Unity Methods
    /// <summary>
    /// On retina displays the tournament badges are doubled and their labels are divided by the
    /// same factor. When IsRetina is false, all four scales stay unchanged.
    /// </summary>
    void Start()
    {
        firstPlayerTournament.CachedTransform.localScale *= tk2dSystem.IsRetina ? 2f : 1f;
        secondPlayerTournament.CachedTransform.localScale *= tk2dSystem.IsRetina ? 2f : 1f;

        firstPlayerTournamentLabel.CachedTransform.localScale /= tk2dSystem.IsRetina ? 2f : 1f;
        secondPlayerTournamentLabel.CachedTransform.localScale /= tk2dSystem.IsRetina ? 2f : 1f;
    }
    #endregion

    /// <summary>
    /// Changes only the alpha channel of each visual part and keeps its red, green and blue values.
    /// </summary>
    public void SetAlfa(float alfa)
    {
        tankSpriteUnlocked.color = new Color(tankSpriteUnlocked.color.r, tankSpriteUnlocked.color.g, tankSpriteUnlocked.color.b, alfa);
        tankSpriteLocked.color = new Color(tankSpriteLocked.color.r, tankSpriteLocked.color.g, tankSpriteLocked.color.b, alfa);
        circle.color = new Color(circle.color.r, circle.color.g, circle.color.b, alfa);
        background.color = new Color(background.color.r, background.color.g, background.color.b, alfa);

        firstPlayer.color = new Color(firstPlayer.color.r, firstPlayer.color.g, firstPlayer.color.b, alfa);
        secondPlayer.color = new Color(secondPlayer.color.r, secondPlayer.color.g, secondPlayer.color.b, alfa);

        // The tournament badges and labels stay invisible until alfa exceeds 0.8, then ramp
        // linearly. For example, alfa 0.9 gives 0.9*5-4 = 0.5 and alfa 1 gives 1. At exactly 0.8
        // they stay at 0.
        float tournamentData = 0f;
        if (alfa > 0.8f)
        {
            tournamentData = alfa * 5 - 4;
        }
        firstPlayerTournament.color = new Color(firstPlayerTournament.color.r, firstPlayerTournament.color.g, firstPlayerTournament.color.b, tournamentData);
        secondPlayerTournament.color = new Color(secondPlayerTournament.color.r, secondPlayerTournament.color.g, secondPlayerTournament.color.b, tournamentData);
        firstPlayerTournamentLabel.color = new Color(firstPlayerTournamentLabel.color.r, firstPlayerTournamentLabel.color.g, firstPlayerTournamentLabel.color.b, tournamentData);
        secondPlayerTournamentLabel.color = new Color(secondPlayerTournamentLabel.color.r, secondPlayerTournamentLabel.color.g, secondPlayerTournamentLabel.color.b, tournamentData);

        bothPlayers.color = new Color(bothPlayers.color.r, bothPlayers.color.g, bothPlayers.color.b, alfa);
    }

    public void SetScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// The circle takes the scale as given. The player markers get it shifted by objectScale.x - 1:
    /// with objectScale.x 0.8 and scale 1.1, markers get 1.1 - 0.2 = 0.9.
    /// </summary>
    public void SetCircleScale(float scale)
    {
        circle.CachedTransform.localScale = new Vector3(scale, scale, scale);
        scale = scale - (1 - objectScale.x);
        if (!IsFirstPlayerChoosed)
        {
            if (IsChoosedTournament)
                FirstPlayerTournament.transform.localScale = new Vector3(scale, scale, scale);
            else
                firstPlayer.CachedTransform.localScale = new Vector3(scale, scale, scale);
        }
        // Complement of the branch above; the both-players marker is resized only when the first
        // player is already chosen.
        if (IsFirstPlayerChoosed)
        {
            if (IsChoosedTournament)
                SecondPlayerTournament.transform.localScale = new Vector3(scale, scale, scale);
            else
                secondPlayer.CachedTransform.localScale = new Vector3(scale, scale, scale);
            bothPlayers.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    /// <summary>
    /// Removes the upgrade control at once without animating it, then shows the scale and main
    /// controls.
    /// </summary>
    public void Show()
    {
        upgradeTankControl.HideImmediately();
        scaleControl.Show();
        control.Show();
    }

    public void Hide()
    {
        // Returns the cell scale tween to its starting state before the controls animate out.
        cellScale.SetBeginState();
        upgradeTankControl.Hide();
        scaleControl.Hide();
        control.Hide();
    }

    public void ShowUpgradeCotrlol()
    {
        upgradeTankControl.Show();
    }

    public void HideUpgradeControlImmediately()
    {
        upgradeTankControl.HideImmediately();
    }

    /// <summary>
    /// Restores the first-player marker to the serialized objectScale, undoing any size set by
    /// SetCircleScale.
    /// </summary>
    public void SetFirstPlayerDefaultScale()
    {
        firstPlayer.transform.localScale = objectScale;
    }

    /// <summary>
    /// Exactly one of the two sprites is active. Called with no argument, the locked sprite is
    /// shown.
    /// </summary>
    public void ShowIcon(bool isBought = false)
    {
        tankSpriteLocked.gameObject.SetActive(!isBought);
        tankSpriteUnlocked.gameObject.SetActive(isBought);
    }
}
