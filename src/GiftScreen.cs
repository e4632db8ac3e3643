/*
 * Builds a grid of gift cells from the GiftManager's sequence and keeps the coins and gems bars in
 * step with ProgressManager. Awake sizes the cell and row arrays from the sequence, then fills
 * rootLayout with row containers wrapped in flexible spacer objects, so the GiftManager singleton
 * and its sequence must exist by then. OnEnable and OnDisable pair their subscriptions to coin,
 * gem and claim events, whose handlers redraw a bar with a counter sound or schedule a reward
 * effect. Start fills and sizes both bars.
 */
using UnityEngine;

public class GiftScreen : GUIScreen {
	[SerializeField] private GiftCell    giftPrefab;
	[SerializeField] private Transform   rowPrefab;
	[SerializeField] private Transform   rowLayoutPrefab;
	[SerializeField] private Transform   flexSpacePrefab;
	[SerializeField] private Vector2     blockSize = new Vector2(140.0f, 180.0f);
	[Header("Coins")]
	[SerializeField] private GUILayoutCell coinsCell;
	[SerializeField] private GUILayouter   coinsLayouter;
	[SerializeField] private GUILayoutCell rootCoinsCell;
	[SerializeField] private tk2dTextMesh  coinsLabel;
	[SerializeField] private GameObject    coinsRoot;
	[SerializeField] private Transform     coinsIconSprite;
	[Header("Gems")]
	[SerializeField] private GUILayoutCell gemsCell;
	[SerializeField] private GUILayouter   gemsLayouter;
	[SerializeField] private GUILayoutCell rootGemsCell;
	[SerializeField] private tk2dTextMesh  gemsLabel;
	[SerializeField] private GameObject    gemsRoot;
	[SerializeField] private Transform     gemsIconSprite;
	[SerializeField] private GUILayouter   rootLayout;

	private GiftCell[]        giftCellsArray;
	private Transform[]       rowsArray;
	private GiftManager cachedGiftManager;

	/// <summary>
	/// Looks the singleton up on first use and reuses the cached reference afterwards.
	/// </summary>
	private GiftManager CachedGiftManager {
		get {
			if (cachedGiftManager == null) {
				cachedGiftManager = SingletonMonoBehaviour<GiftManager>.Instance;
			}
			return cachedGiftManager;
		}
	}

	public SequenceFields Sequence => CachedGiftManager.GiftSequence;

	private  void Awake() {
		// One slot per sequence entry, indexed row-major as column + row × columnsNum.
		giftCellsArray = new GiftCell[Sequence.info.Length];
		rowsArray      = new Transform[(int) Sequence.rowsNum];
		CreateAllGifts();
		// Start sets this label again and also sizes its bar.
		coinsLabel.text = SingletonMonoBehaviour<ProgressManager>.Instance.Coins.ToString();
	}

	private void OnEnable() {
		ProgressManager.CoinsUpdate += ProgressManager_CoinsUpdate;
		ProgressManager.GemsUpdate  += ProgressManager_GemsUpdate;
		GiftCell.GiftClaimed             += GiftCell_GiftClaimed;
	}

	private void OnDisable() {
		ProgressManager.CoinsUpdate -= ProgressManager_CoinsUpdate;      
		ProgressManager.GemsUpdate  -= ProgressManager_GemsUpdate;
		GiftCell.GiftClaimed             -= GiftCell_GiftClaimed;
	}

	private void Start() {
		InitializeGemsAndCoinsBar(SingletonMonoBehaviour<ProgressManager>.Instance.Coins.ToString(), coinsLabel, coinsCell, coinsLayouter, rootCoinsCell);
		InitializeGemsAndCoinsBar(SingletonMonoBehaviour<ProgressManager>.Instance.Gems.ToString(),  gemsLabel,  gemsCell,  gemsLayouter,  rootGemsCell);
	}

	/// <summary>
	/// Each row gets a spacer and a row container in rootLayout, then its gifts, then a trailing
	/// spacer in rootLayout. When the index reaches info.Length the row is closed with a spacer and
	/// its remaining columns are skipped: with 7 gifts and 3 columns, row 2 creates index 6, then
	/// at j = 1 index 7 ends the row.
	/// </summary>
	private void CreateAllGifts() {
		var rowsNum     = (int) Sequence.rowsNum;
		var columnRNum = (int) Sequence.columnsNum;
		for (var i = 0; i < rowsNum; i++) {
			CreateRowCell(i);
			for (var j = 0; j < columnRNum; j++) {
				// For example row 1, column 2 with 3 columns gives index 5.
				var currentNumber = j + i * columnRNum;
				if (currentNumber >= Sequence.info.Length) {
					CreateFlexSpaceWithParent(rowsArray[i]);
					break;
				}
				CreateGift(i, j, currentNumber, columnRNum, rowsNum);
			}
			CreateFlexSpaceWithParent(rootLayout.transform);
		}
	}

	/// <summary>
	/// The first column gets a leading spacer and the last a trailing one, so full rows are centred
	/// between spacers; a row cut short gets its trailing spacer from CreateAllGifts instead.
	/// </summary>
	private void CreateGift(int rowNumber, int ColomnNumber, int currentNumber, int giftCountInRow, int rowsCount) {
		if (ColomnNumber == 0) {
			CreateFlexSpaceWithParent(rowsArray[rowNumber]);
		}
		var cell = Instantiate(giftPrefab, rowsArray[rowNumber].transform);
		// Cells sit blockSize.x apart along the row, so column 2 lands at x = 280 with the default
		// 140.
		cell.transform.localPosition = new Vector2(blockSize.x * ColomnNumber, 0);
		// The cell receives its own index, the manager's current gift number and whether it is the
		// last cell in its row.
		cell.InitWithOptions(currentNumber, CachedGiftManager.CurrentGiftNumber, ColomnNumber == giftCountInRow - 1);
		if (ColomnNumber == giftCountInRow - 1) {
			CreateFlexSpaceWithParent(rowsArray[rowNumber]);
		}
		giftCellsArray[currentNumber] = cell;
	}

	private void CreateFlexSpaceWithParent(Transform parent) {
		Instantiate(flexSpacePrefab, parent);
	}

	/// <summary>
	/// rowPrefab must carry a GUILayoutCell, because CreateRowLayout registers the new row layout
	/// in that cell's LayoutHandlerObjects.
	/// </summary>
	private void CreateRowCell(int number) {
		var commonRowLayouter = rootLayout.transform;
		CreateFlexSpaceWithParent(commonRowLayouter);
		var rowCell = Instantiate(rowPrefab, commonRowLayouter);
		CreateRowLayout(number, rowCell);
	}

	private void CreateRowLayout(float rowNumber, Transform parent) {
		rowsArray[(int)rowNumber] = Instantiate(rowLayoutPrefab, parent);
		parent.GetComponent<GUILayoutCell>().LayoutHandlerObjects.Add(rowsArray[(int) rowNumber].gameObject);
	}

	/// <summary>
	/// Same sizing as InitializeGemsAndCoinsBar, fixed to the coins bar and current coin count.
	/// </summary>
	private void InitializeCoinsBar() {
		var text = SingletonMonoBehaviour<ProgressManager>.Instance.Coins.ToString();          
		coinsLabel.text  = text;                                                                
		coinsCell.SizeValue = Mathf.Min(Mathf.Max(4, text.Length) * 15.0f + 100.0f, rootCoinsCell.ReceivedRect.width); 
		coinsLayouter.UpdateLayout();
	}

	private void InitializeGemsAndCoinsBar(string text, tk2dTextMesh label, GUILayoutCell cell, GUILayouter layouter, GUILayoutCell rootCell) {
		var sum = text;          
		label.text  = sum;                                                                
		// Width is 15 per character with at least 4 characters counted, plus 100, capped at the
		// root cell's received width: "7" gives 160, "12345" gives 175.
		cell.SizeValue = Mathf.Min(Mathf.Max(4, sum.Length) * 15.0f + 100.0f, rootCell.ReceivedRect.width); 
		layouter.UpdateLayout();
	}

	private void PlayGiftEffect(Transform parrent) {
		// The effect starts 0.3 seconds later through the Scheduler, anchored at coinsIconSprite.
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
			SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.DailyChooseCoins, coinsIconSprite, 1.5f, true);
		}, 0.3f);
	}

	private void GiftCell_GiftClaimed(GiftInfo obj) {
		// The coins bar is hidden for chest gifts and shown for every other gift type.
		coinsRoot.SetActive(!(obj.giftType == GiftType.Chest));
		if (obj.giftType == GiftType.Coins) {
			PlayGiftEffect(coinsIconSprite);
		}
		if (obj.giftType == GiftType.Gems) {
			PlayGiftEffect(gemsIconSprite);
		}
	}

	/// <summary>
	/// The isIncrease flag is not read, so any change plays the counter sound and redraws the bar.
	/// </summary>
	private void ProgressManager_CoinsUpdate(bool isIncrease) {
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("coinCounter");
		InitializeGemsAndCoinsBar(SingletonMonoBehaviour<ProgressManager>.Instance.Coins.ToString(), coinsLabel, coinsCell, coinsLayouter, rootCoinsCell);
	}
	
	/// <summary>
	/// The int argument is not read; the bar is rebuilt from ProgressManager's current gem count.
	/// </summary>
	private void ProgressManager_GemsUpdate(int obj) {
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("coinCounter");
		InitializeGemsAndCoinsBar(SingletonMonoBehaviour<ProgressManager>.Instance.Gems.ToString(), gemsLabel, gemsCell, gemsLayouter, rootGemsCell);
	}
}
