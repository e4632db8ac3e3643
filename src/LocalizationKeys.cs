/*
 * Key strings for localized UI text, grouped by screen or popup. Only the string values act as
 * keys; the constant names exist for code. As const fields, their values are copied into the code
 * that uses them at compile time, so changing a value reaches callers only once they are
 * recompiled.
 */
using UnityEngine;

public struct LocalizationKeys
{
	/// <summary>
	/// Time unit labels, such as those for countdowns built from days, hours, minutes and seconds.
	/// </summary>
	public const string DAYS = "ui.menu.days";
	public const string HOURS = "ui.menu.hours";
	public const string MINUTES = "ui.menu.minutes";
	public const string SECONDS = "ui.menu.seconds";

	/// <summary>
	/// Despite the generic names, YES and NO point at the link-switch popup's button labels, so
	/// reusing them elsewhere shows that popup's wording.
	/// </summary>
	public const string YES = "ui.popup.linkswitch.yes.button.label";
	public const string NO = "ui.popup.linkswitch.no.button.label";
	public const string SWITCH_POPUP_MERGE_BODY_LABEL = "ui.popup.linkswitch.merge.body.label";

	/// <summary>
	/// Proposal labels: an availability notice and the free-chest condition of playing one battle.
	/// </summary>
	public const string BONUS_AVAILABLE =  "ui.proposals.available";
	public const string PLAY_ONE_BATTLE = "ui.proposals.free.chest.play.battle";

	/// <summary>
	/// Menu labels for the starter and master packs.
	/// </summary>
	public const string STARTED_PACK = "ui.menu.started.pack";
	public const string MASTER_PACK = "ui.menu.master.pack";

	/// <summary>
	/// Shop texts: starter pack description, chest shop no-ads header and starter pack popup chest
	/// description.
	/// </summary>
	public const string STARTER_PACK_DESCRIPTION = "ui.screen.shop.scroll.starterpack.description";
	public const string CHEST_SHOP_NO_ADS_HEADER = "ui.proposal.chestshop.scroll.item.noads.header";
	public const string STARTER_PACK_POPUP_CHEST_DESCRIPTION = "ui.screen.shop.starterpack.chests.description1";

	/// <summary>
	/// Rate-us popup body, header and two buttons; the social popups below follow the same text,
	/// header, action, close pattern.
	/// </summary>
	public const string POPUP_RATEUS_TEXT = "ui.popup.rateus.text";
	public const string POPUP_RATEUS_HEADER_TEXT = "ui.popup.rateus.header.text";
	public const string POPUP_RATEUS_BUTTON_RATE = "ui.popup.rateus.button.rate";
	public const string POPUP_RATEUS_BUTTON_CLOSE = "ui.popup.rateus.button.close";
	public const string POPUP_SOCIAL_FB_TEXT = "ui.popup.social.fb.text";
	public const string POPUP_SOCIAL_FB_HEADER_TEXT = "ui.popup.social.fb.header.text";
	public const string POPUP_SOCIAL_FB_BUTTON_ACTION = "ui.popup.social.fb.button.action";
	public const string POPUP_SOCIAL_FB_BUTTON_CLOSE = "ui.popup.social.fb.button.close";

	/// <summary>
	/// Second social popup, with the same four-key layout as the fb one above.
	/// </summary>
	public const string POPUP_SOCIAL_ING_TEXT = "ui.popup.social.ing.text";
	public const string POPUP_SOCIAL_ING_HEADER_TEXT = "ui.popup.social.ing.header.text";
	public const string POPUP_SOCIAL_ING_BUTTON_ACTION = "ui.popup.social.ing.button.action";
	public const string POPUP_SOCIAL_ING_BUTTON_CLOSE = "ui.popup.social.ing.button.close";

	/// <summary>
	/// Roulette win labels for coin and card rewards.
	/// </summary>
	public const string WIN_REWARD_COINS = "ui.roulette.labelwin.postfix_coins";
	public const string WIN_REWARD_CARD = "ui.roulette.labelwin.card";

	/// <summary>
	/// Main menu labels: default nickname, battle and tank requirements, and mode names.
	/// </summary>
	public const string DEFAULT_USER_NICKNAME = "ui.screen.mainmenu.label.default_user_nickname";
	public const string BATTLES_NEED = "ui.screen.mainmenu.label.battle.need";
	public const string TANKS_NEED = "ui.screen.mainmenu.label.tanks.need";
	public const string TOURNAMENT_MODE = "ui.screen.mainmenu.label.tournaments";
	public const string ONLINE_MODE = "ui.screen.mainmenu.label.onlinepvp";
	public const string ONE_VS_ONE_MODE = "ui.screen.mainmenu.label.vsfriend";

	//RoomScreen
	public const string POPUP_BUTTON_STATE_ON = "ui.popup.button.state.on";
	/// <summary>
	/// On and off state labels for popup toggle buttons.
	/// </summary>
	public const string POPUP_BUTTON_STATE_OFF = "ui.popup.button.state.off";

	//VersusScreen
	public const string PLAYER_ONE_CHOOSE_KEY = "ui.screen.garagemenu.playeronechoose.label";
	/// <summary>
	/// Garage prompts for which player picks a tank; the tournament pair asks for the first and
	/// second tank.
	/// </summary>
	public const string PLAYER_TWO_CHOOSE_KEY = "ui.screen.garagemenu.playertwochoose.label";
	public const string PLAYER_CHOOSE_KEY = "ui.screen.garagemenu.playerchoose.label";
	public const string CHOOSE_FIRST_TOURNAMENT_TANK = "ui.screen.garagemenu.tornament.tank.first.label";
	public const string CHOOSE_SECOND_TOURNAMENT_TANK = "ui.screen.garagemenu.tornament.tank.second.label";

	//MainMenuScreen
	public const string BATTLE_BUTTON_BUTTON = "ui.screen.mainmenu.label.battle";
	/// <summary>
	/// Battle button captions for its different states: battle, choose tank, play and cancel
	/// choice.
	/// </summary>
	public const string BATTLE_BUTTON_CHOOSE = "ui.screen.mainmenu.label.choose.tank";
	public const string BATTLE_BUTTON_PLAY = "ui.screen.mainmenu.label.play";
	public const string BATTLE_BUTTON_CANCEL = "ui.screen.mainmenu.label.cancelchoose.tank";

	//PopupRoultte
	public const string ROULETTE_POPUP_MULTIPLE_CLAIM_POSTFIX = "ui.popup.roulette.button.claim.multiple";

	//GameMenuScreen
	public const string POPUP_PAUSE_HEADER = "ui.popup.pause.header";
	/// <summary>
	/// Pause popup labels for the resume, sound, music, menu and vibration buttons.
	/// </summary>
	public const string POPUP_PAUSE_RESUME_BUTTON = "ui.popup.pause.resume.button";
	public const string POPUP_PAUSE_SOUND_BUTTON = "ui.popup.pause.sound.button";
	public const string POPUP_PAUSE_MUSIC_BUTTON = "ui.popup.pause.music.button";
	public const string POPUP_PAUSE_MENU_BUTTON = "ui.popup.pause.menu.button";
	public const string POPUP_PAUSE_VIBRATION_BUTTON = "ui.popup.pause.vibration.button";

	//SettingsScreen
	public const string POPUP_SETTINGS_HEADER = "ui.popup.settings.header";
	/// <summary>
	/// Settings popup restore and notification buttons.
	/// </summary>
	public const string POPUP_SETTINGS_RESTORE_BUTTON = "ui.popup.settings.restore.button";
	public const string POPUP_SETTINGS_NOTIFICATION_BUTTON = "ui.popup.settings.notification.button";

	/// <summary>
	/// Each failure popup below has a header key and a text key, one pair per NoPopupType case.
	/// </summary>
	public const string POPUP_NONETWORK_HEADER = "ui.popup.nonetwork.header.text";
	public const string POPUP_NONETWORK_TEXT = "ui.popup.nonetwork.text";

    public const string POPUP_NOSERVERCONNECT_HEADER = "ui.popup.noserverconnect.header.text";
    public const string POPUP_NOSERVERCONNECT_TEXT = "ui.popup.noserverconnect.text";

    public const string POPUP_NOVIDEO_HEADER = "ui.popup.novideo.header.text";
    public const string POPUP_NOVIDEO_TEXT = "ui.popup.novideo.text";

    public const string POPUP_NORESPONCE_HEADER = "ui.popup.noresponce.header.text";
    public const string POPUP_NORESPONCE_TEXT = "ui.popup.noresponce.text";

    /// <summary>
    /// Result screen open-button captions, one per OpenButtonType case: free chest, video and rate
    /// us.
    /// </summary>
    public const string SCREEN_RESULT_OPEN_BUTTON_TEXT_FREE = "ui.screen.result.open.button.text.freechest";
    public const string SCREEN_RESULT_OPEN_BUTTON_TEXT_VIDEO = "ui.screen.result.open.button.text.video";
    public const string SCREEN_RESULT_OPEN_BUTTON_TEXT_RATEUS = "ui.screen.result.open.button.text.rateus";
    /// <summary>
    /// Gold chest header on the result screen, for the ammo and ready states.
    /// </summary>
    public const string SCREEN_RESULT_GOLDCHEST_HEADER_TEXT_AMMO = "ui.screen.result.goldchest.header.text.ammo";
    public const string SCREEN_RESULT_GOLDCHEST_HEADER_TEXT_READY = "ui.screen.result.goldchest.header.text.ready";

    /// <summary>
    /// In-battle turn banner for enemy and player turns.
    /// </summary>
    public const string GAME_ENEMY_TURN = "ui.screen.game.turn.enemy";
    public const string GAME_PLAYER_TURN = "ui.screen.game.turn.your";
    /// <summary>
    /// Unit label for distances shown on navigation arrows.
    /// </summary>
    public const string METERS = "ui.game.navigation.arrows.meters";
    /// <summary>
    /// PLAYER reuses the invite popup's first label key rather than a game-screen key.
    /// </summary>
    public const string PLAYER = "ui.popup.invite.label.first";

    /// <summary>
    /// Progress label on the arsenal screen.
    /// </summary>
    public const string SCREEN_ARSENAL_PROGRESS_LABEL = "ui.screen.arsenal.progress.label";

    /// <summary>
    /// Try-free button text placed before and after the price in the diamond membership popup.
    /// </summary>
    public const string FREE_BUTTON_TEXT_BEFORE_PRICE = "ui.popup.diamondmembership.tryfree.button.label.before";
    public const string FREE_BUTTON_TEXT_AFTER_PRICE = "ui.popup.diamondmembership.tryfree.button.label.after";

    /// <summary>
    /// Chest shop item labels: one chest, many chests, many cards and the cards timer.
    /// </summary>
    public const string CHEST_SCREEN_CHEST_ONE = "ui.screen.chestshop.item.chest.one";
    public const string CHEST_SCREEN_CHESTS_MANY = "ui.screen.chestshop.item.chests.many";
    public const string CHEST_SCREEN_CARDS_MANY = "ui.screen.chestshop.item.cards.many";
    public const string CHEST_SCREEN_CARDS_TIMER = "ui.screen.chestshop.timer.cards";

	//TANK_OFFER
    public const string TANK_OFFER_PROPOSAL_BUY_BUTTON = "ui.popup.tankofferproposal.button.label";
    /// <summary>
    /// Tank offer popup timer and tank name labels.
    /// </summary>
    public const string TANK_OFFER_PROPOSAL_TIMER = "ui.popup.tankofferproposal.time.header.bottom.label";
    public const string TANK_OFFER_PROPOSAL_TANK_NAME = "ui.popup.tankofferproposal.name.label";
}
