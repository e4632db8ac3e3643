using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flies each side's weapon icons into their slots, then moves them onto the tanks and switches the
/// game to the Game state.
/// </summary>
public class VersusScreen : GUIScreen
{
	public const float DELAY_BEFORE_CHOOSING = 0.5F; 											// задержка между показом иконок и запуску обработки  
	public const float DELAY_BETWEEN_SELECTION = 0.015F; 										// задержка между выбором отдельно иконок
	public const float DEALY_BEFORE_MOVING = 0.2F;   											// задержка перед переходом к следующему оружию
	public const float FADE_BACK_DURATION = 1.5F;   											// длительность скрытия заднего фона
	public const float FRAME_DURATION = 0.125F;													// задержка между показом ячеек 
	public const float SCALE_DURATION = 0.5F;
	public const float MIN_SCALE_VALUE  = 1.4f;    											    // минимальная скорость анимации
	public const int FADING_ITERATIONS = 20;													// длительность анимации исчезания
	public const float FADING_DURATION = 0.3F;
	
	[SerializeField] float delayBeforeFinishMoving= 0.5f;
	[SerializeField] float delayBeforeFirstMoving = 0.2f;
	[SerializeField] float delayForNextMove = 0.2f;
	[SerializeField] float nameTweenScaleDuration = 0.2f;
	
	#region Previous version fields
	
	[SerializeField] MatrixWeapon      weaponMatrixPrefab;										// префаб матрицы
	[SerializeField] Transform[]       weaponSelectTransformPlayer1;                            // массивы ссылок на смещения выбранного оружия
	[SerializeField] Transform[]       weaponSelectTransformPlayer2;
	[SerializeField] GUILayoutCell[]   flexSpacesCell;											// ссылки на скрытые разделители
	[SerializeField] GUILayoutCell[]   weaponCells;												// ссылки на ячейки
	[SerializeField] GUILayoutCell     topOffsetByName;											// смещение от матрицы до имени
	[SerializeField] Transform 		   weapons1FinishTransform;									// Трансформ конечной цели оружия для левого танка
	[SerializeField] Transform		   weapons2FinishTransform;									// Трансформ конечной цели оружия для правого танка
	[SerializeField] GameObject        selectedWeaponEffect;									// Объект эффекта выбранного оружия
	[SerializeField] float             weaponSelectScale;     									// Масштаб при выборе
	
	[SerializeField] TweenColor		   tweenBack;												// ссылка на компонент, который отвечает за подложку
	[SerializeField] TweenScale        tweenNamePlayer1Scale;									// ссылка на первый
	[SerializeField] TweenScale        tweenNamePlayer2Scale;									// ссылка на второй.
	
	[SerializeField] tk2dTextMesh      weaponNamePlayer1Text;                                   // Надпись имени оружия первого игрока
	[SerializeField] tk2dTextMesh      weaponNamePlayer2Text;                                   // Надпись имени оружия второго игрока

	[Header("Weapon name")]
	[SerializeField] AnimationCurve    nameTextScaleCurve;										// кривая скейла для надписей имени выбранного оружия
	
	#endregion
	
	[Header("New Versus")]
	[SerializeField] MatrixWeaponCell  weaponCellPrefab;										// префаб ячейки для новой версии
	
	Level 			currentLevel;																// текущий уровень
	List<MatrixWeaponCell>	generatedPlayer1Weapon = new List<MatrixWeaponCell>();				// сгенерированные ячейки для первого игрока
	List<MatrixWeaponCell>  generatedPlayer2Weapon = new List<MatrixWeaponCell>();				// сгенерированные ячейки для второго игрока
	bool isTwoRows;																				// две строки для 1 на 1
	
	/// <summary>
	/// Cached on first read, so it must not be read before LevelManager has a level.
	/// </summary>
	Level CurrentLevel 																			// свойство для получения текущего уровня
	{
		get 
		{
			if (currentLevel == null) 
			{
				currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.Level;
			}
			
			return currentLevel;
		}
	}
	
	void Awake()
	{
		// When the sequence is off, no cells are built. Show and both team handlers check the same
		// flag, so the empty lists are never used.
		if (!SingletonMonoBehaviour<LevelManager>.Instance.ShouldViewWeaponIconSequence)
		{
			return;
		}
		
		List<WeaponBarInfo> weapons1 = SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionWeaponLeftPlayer;		// пришлось отнаследоваться от WeaponBarInfo, так как requestedlevelinfo генерится после проигрыша и не содержит инфы об оружии
		List<WeaponBarInfo> weapons2 = SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionWeaponRightPlayer;


		// Only a one-vs-one level uses two rows. Otherwise the flex spaces and weapon cells
		// collapse to 0, and only player 1's cells are built.
		isTwoRows = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.OneVsOneLevel;
		
		foreach (GUILayoutCell cell in flexSpacesCell)
		{
			cell.SizeValue = isTwoRows ? 0.5f : 0;
		}
		
		foreach (GUILayoutCell cell in weaponCells)
		{
			cell.SizeValue = isTwoRows ? 100 : 0;
		}
		
		// Приводим размер и расположение внутренностей к текущей версии с двумя рядами ячеек
		topOffsetByName.SizeValue /= GameManager.RetinaMultiplier;						                // корректировка сгенерениного смещения по названию оружия
		// With a multiplier of 2 and a size of 40, the offset becomes 20, then 80 for one row or
		// stays 20 for two rows.
		topOffsetByName.SizeValue *= isTwoRows ? 1 : 4;													//для двухрядного не умножаем

		// Генерация ячеек с иконками для новой версии
		GeneratedWeaponCell(weapons1, generatedPlayer1Weapon, weaponSelectTransformPlayer1);
		
		if (isTwoRows)
		{
			// The second player's cells use row 1 and start below the screen instead of above it.
			GeneratedWeaponCell(weapons2, generatedPlayer2Weapon, weaponSelectTransformPlayer2, false);
		}
	}
	
	void OnEnable()
	{
		// Subscribed only while enabled, so the static events do not call into a disabled screen.
		Level.OnRightTeamShow += Level_OnRightShow;
		Level.OnLeftTeamShow += Level_OnLeftShow;
	}
	
	void OnDisable()
	{
		Level.OnRightTeamShow -= Level_OnRightShow;
		Level.OnLeftTeamShow -= Level_OnLeftShow;
	}
	
	public override void Show(System.Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{					
		if (!SingletonMonoBehaviour<LevelManager>.Instance.ShouldViewWeaponIconSequence)                    // Если показ версуса выключен, то стартуем нормальный такой игровой процесс
		{
			base.Show(onFinished, immediately, delay, callInvokes);
			
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => 
			{
				SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Game;
				
			}, 0.6f);
			
			return;
		}

		// Надписи первого игрока
		tweenNamePlayer1Scale.gameObject.SetActive(true);
		tweenNamePlayer1Scale.duration = nameTweenScaleDuration;
		tweenNamePlayer1Scale.animationCurve = nameTextScaleCurve;

		// Надписи второго игрока
		tweenNamePlayer2Scale.gameObject.SetActive(true);
		tweenNamePlayer2Scale.duration = nameTweenScaleDuration;
		tweenNamePlayer2Scale.animationCurve = nameTextScaleCurve;

		// Input stays off until Hide turns it back on, so every Show on this path needs a matching
		// Hide.
		GUIManager.InputDisable(this);
		
		tweenBack.duration = FADE_BACK_DURATION;
		tweenBack.SetEndStateImmediately();                                                                 // минимальные затраты, чтобы поставить прозрачность в обход аниматору
		
		// Names are set 0.1 s after Show. The sequence starts DELAY_BEFORE_CHOOSING later, at 0.6
		// s.
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => 								// Задержка, чтобы успели создаться иконки
			{
				if (isTwoRows)
				{
					// The number is appended to the localised text, giving one label ending in 1
					// and one ending in 2.
					weaponNamePlayer1Text.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.invite.label.first") + 1;
					weaponNamePlayer2Text.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.invite.label.first") + 2;
				}

				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{	
					// Stops every coroutine on this screen, including any EndWeaponsTransform
					// already running, before the sequence starts.
					StopAllCoroutines();
					if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.LevelTutorial)
					{
						SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Game;						// пропускаем анимацию для туториала
					}
					else
					{
						StartCoroutine(GenerateWeaponsForPlayer());
					}
				}, DELAY_BEFORE_CHOOSING);
				
			}, 0.1f); 																								// проинициализировать немного позже
		
		// The scheduled callbacks run after this call, once the screen has begun showing.
		base.Show(onFinished, immediately, delay, callInvokes);
	}
	
	public override void Hide(System.Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		GUIManager.InputEnable(this);
		
		base.Hide(onFinished, immediately, delay, callInvokes);
	}
	
	#region New Versus Methods
	
	IEnumerator GenerateWeaponsForPlayer()
	{
		foreach (MatrixWeaponCell cell in generatedPlayer1Weapon)
		{
			cell.ShowCell(false);									// чтобы сначала программно задать места, затем показать, дадим 1 кадр
		}

		if (isTwoRows)
		{
			foreach (MatrixWeaponCell cell in generatedPlayer2Weapon)
			{
				cell.ShowCell(false);								// аналогичные действия для второього игрока
			}
		}

		for (int i = 0; i < generatedPlayer1Weapon.Count; i++) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(
				"WEAPON_FLY_IN", null);

			// The cell list and the transform array share the index i, so the array needs at least
			// as many entries as there are cells.
			StartTransformForCell(generatedPlayer1Weapon[i], weaponSelectTransformPlayer1[i]);

			// Player 2 may have fewer cells, so indexes beyond its list are skipped.
			if (isTwoRows && i < generatedPlayer2Weapon.Count) {
				SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(
					"WEAPON_FLY_IN", null);

				StartTransformForCell(generatedPlayer2Weapon[i], weaponSelectTransformPlayer2[i]);
			}

			yield return new WaitForSeconds(delayForNextMove);

			if (i == 1) {
				List<MatrixWeaponCell> weapons = new List<MatrixWeaponCell>(generatedPlayer1Weapon);
				weapons.AddRange(generatedPlayer2Weapon);
			}
		}

		yield return new WaitForSeconds(nameTweenScaleDuration + delayBeforeFinishMoving);

		// Clears the landing callbacks so that a late tween finish cannot replay the name, effect
		// and vibration during the fade-out.
		for (int i = 0, iMax = generatedPlayer1Weapon.Count; i < iMax; i++)									// убираем действия на финиш Tween'а всех ячеек
		{
			generatedPlayer1Weapon[i].TweenSelectTransform.SetOnFinishedDelegate(null);
			
			if (isTwoRows && i < generatedPlayer2Weapon.Count)
			{
				generatedPlayer2Weapon[i].TweenSelectTransform.SetOnFinishedDelegate(null); 
			}
		}
		
		// Player 1's cells fade out 0.1 s apart, then player 2's. In single-row mode the name is
		// hidden by the last cell's landing callback instead.
		for (int i = 0; i < generatedPlayer1Weapon.Count; i++)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(
				"WEAPON_FLY_OUT", null);

			generatedPlayer1Weapon[i].FinalFade();					// тоже самое для ячейки первого игрока
			yield return new WaitForSeconds(0.1f);
		}
		
		if (isTwoRows)
		{
			HideName1();
			
			for (int i = 0; i < generatedPlayer2Weapon.Count; i++)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(
					"WEAPON_FLY_OUT", null);

				generatedPlayer2Weapon[i].FinalFade();
				yield return new WaitForSeconds(0.1f);
			}
			HideName2();
		}
		
		tweenBack.SetBeginState();								// прячем задний фон
		
		yield return new WaitForEndOfFrame();                   // ждем 1 кадр. В этом кадре происходит аниматор, очередность вызова системы tk2d.Tween, хоть и по порядку, не всегда происходит в последний кадр игровой симуляции, поэтому для избежания доп аллокаций и ускорения перехода в игру мы можем дождаться только 1 кадра
	}
	
	/// <summary>
	/// In one row, the landed weapon's name scales in from its start state. In two rows, both
	/// player labels snap to their end state.
	/// </summary>
	void TransformCell(MatrixWeaponCell cell)
	{
		if (!isTwoRows)
		{
			weaponNamePlayer1Text.text = cell.WeaponCellName;
			tweenNamePlayer1Scale.SetBeginStateImmediately();
			tweenNamePlayer1Scale.SetEndState(0, null);
		}
		else 
		{
			tweenNamePlayer1Scale.SetEndStateImmediately();
			tweenNamePlayer2Scale.SetEndStateImmediately();
		}
		cell.PlayFinalBounce();
	}
	
	// сделать магию с ячейкой и добавлением в матрицу
	void StartTransformForCell(MatrixWeaponCell cell, Transform endTransform, bool isShow = true)								// case : выбор оружия для игрока для новой версии
	{
		cell.CachedTransform.position += Vector3.back * 10;
		cell.Move(endTransform, weaponSelectScale, true, isShow);
		cell.TweenFading.gameObject.SetActive(false);
		
		// Runs when the icon reaches its slot.
		cell.TweenSelectTransform.SetOnFinishedDelegate((tw) =>									// попадание иконки в ячейку прошло
			{
				// делаем преобразования со всей матрицей один раз
				TransformCell(cell);
				
				// The effect is pushed forward by 40 × (multiplier − 1): 0 at multiplier 1, 40 at
				// multiplier 2.
				Instantiate(selectedWeaponEffect, endTransform).transform.localPosition += Vector3.forward * 40 * (GameManager.RetinaMultiplier - 1);
				SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);
				
				// Only the last player 1 cell in single-row mode schedules the name hide, 0.2 s
				// after landing.
				if (cell == generatedPlayer1Weapon[generatedPlayer1Weapon.Count-1] && !isTwoRows)
				{
					SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => 
					{
						HideName1();
					}, DEALY_BEFORE_MOVING);
				}
			});
	}
	
	IEnumerator MakeBouncesWithText(float delay)											// анимация появлений имени
	{
		yield return new WaitForSeconds(nameTweenScaleDuration);
		for (int i = 0; i < generatedPlayer1Weapon.Count; i++)									// проиграем все, что внутри матрицы, как-то так
		{
			TransformCell(generatedPlayer1Weapon[i]);
			
			yield return new WaitForSeconds(nameTweenScaleDuration);
		}
	}
	
	void HideName1()
	{
		// Turning the curve off makes the hide play without the name scale curve.
		tweenNamePlayer1Scale.useCurve = false;
		tweenNamePlayer1Scale.SetBeginState();
	}
	
	void HideName2()
	{
		tweenNamePlayer2Scale.useCurve = false;
		tweenNamePlayer2Scale.SetBeginState();
	}
	
	// сгенерировать матрицы и положить в список ячеек, чтобы мы могли уже с ними работать по отдельности
	void GeneratedWeaponCell(List<WeaponBarInfo> weapons, List<MatrixWeaponCell> cells, Transform[] transforms, bool isOne = true) // сгенерировать ячейки для 1 игрока, они все одним массивом
	{
		ContentManager contentManager = SingletonMonoBehaviour<ContentManager>.Instance;
		// Only the list is cleared. Cells created earlier stay in the scene.
		cells.Clear();
		
		#region Адекватный вариант
		for (int i = 0; i < weapons.Count; i++)
		{
			GUIWeapon tempWeapon = contentManager.GetWeaponByType(weapons[i].type);
			
			// Unknown weapon types are skipped with a warning. After a miss, a cell's list index
			// no longer equals the index i used for its parent and Initialize.
			if (tempWeapon)
			{
				MatrixWeaponCell cell = (MatrixWeaponCell)Instantiate(weaponCellPrefab, transforms[i]); 
				cell.Initialize(tempWeapon.WeaponIconName, true, tempWeapon.WeaponType, i, isOne ? 0 : 1, 1, 1, tempWeapon.WeaponName);
				// Player 1 starts 500 × multiplier above its slot and player 2 the same distance
				// below, both 60 units back on z. With a multiplier of 2 that is ±1000.
				cell.CachedTransform.localPosition = Vector3.up * 500 * GameManager.RetinaMultiplier * (isOne ? 1 : -1) + Vector3.back * 60;
				cell.TweenAdditive.SetBeginStateImmediately();
				cell.TweenFading.gameObject.SetActive(false);
				
				cells.Add(cell);
			}
			else
			{
				CustomDebug.LogWarning("Not found item with type " + weapons[i].type);
			}
		}
		#endregion
	}

	void Level_OnRightShow()
	{
		if (SingletonMonoBehaviour<LevelManager>.Instance.ShouldViewWeaponIconSequence)
		{
			// The right side starts 0.4 s after its event. It takes player 1's cells when the
			// player's team is the second team, otherwise player 2's cells, which are empty in
			// single-row mode.
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
			{
				StartCoroutine(EndWeaponsTransform((CurrentLevel.PlayerTeam == CurrentLevel.SecondTeamTanks) ? generatedPlayer1Weapon : generatedPlayer2Weapon, CurrentLevel.SecondTeamTanks.FirstObject(), true));
			}, 0.4f);
		}
	}
	
	void Level_OnLeftShow()
	{
		if (SingletonMonoBehaviour<LevelManager>.Instance.ShouldViewWeaponIconSequence)
		{
			// Only the left side's handler switches the game state afterwards.
			StartCoroutine(EndWeaponsTransform((CurrentLevel.PlayerTeam == CurrentLevel.FirstTeamTanks) ? generatedPlayer1Weapon : generatedPlayer2Weapon, CurrentLevel.FirstTeamTanks.FirstObject(), false, true));
		}
	}
	
	IEnumerator EndWeaponsTransform(List<MatrixWeaponCell> weapons, Tank tank, bool isRightTank, bool isSwitchToGame = false)
	{
		// With three cells, the left side reaches Game after 1.4 + 3 × 0.2 + 0.5 = 2.5 s.
		yield return new WaitForSeconds(MIN_SCALE_VALUE);
		
		foreach (var cell in weapons)
		{
			cell.TransformToTank(tank, isRightTank ? weapons2FinishTransform : weapons1FinishTransform);
			yield return new WaitForSeconds(DEALY_BEFORE_MOVING);
		}

		if (isSwitchToGame)
		{
			yield return new WaitForSeconds(0.5f);
			SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Game;
		}
	}
	
	#endregion
}
