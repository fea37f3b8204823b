/*
 * Keeps the 10 by 10 puzzle board as a singleton, with placed blocks stored in a dictionary keyed
 * by the text "row,col" that Check and addNewBlock read and write. The RemoveBlocks coroutine
 * scans for full rows and columns, removes their blocks and awards score. It also drives the fire
 * streak and power bolt state held on GameManager, spawning powerup effects, score popups and
 * banners. CheckCanPutOtherBlock tests whether any enabled piece still fits and, if none does,
 * either ends the game or highlights the trash can. ReleaseGameObjects destroys the placed blocks
 * and must come last, since it leaves the dictionary null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System;

public class GameBoard : MonoBehaviour {

	private enum BLOCKSTATUS
	{
		CreateAnimating = 0,
		Normal = 1,
		RemovingAnimationg = 2
	}

	/// <summary>
	/// Set in Awake and by GetInstance; PowerupBoardBlinking and PowerupText reach the board
	/// through GetInstance.
	/// </summary>
	public static GameBoard instance = null;
	
	public Block blockPrefab;								//－　ブロックの元オブジェクト

	public Image imgBlockBoard;

	public Image imgPowerupBoard;

	/// <summary>
	/// Sized 10 by 10 and cleared in Awake, but the occupancy tests in Check and RemoveBlocks read
	/// putBlock instead.
	/// </summary>
	public bool[,] bBlock;									//－　ブロック情報

	/// <summary>
	/// RemoveBlocks uses 0 and 1 for multi-line clears of a row or a column, and 2 and 3 for the
	/// same directions while a fire streak runs.
	/// </summary>
	public PowerupManager[] listPowerup;

	/// <summary>
	/// A key such as "3,7" means row 3, column 7, and it is present exactly while a block occupies
	/// that cell.
	/// </summary>
	public Dictionary<string, Block> putBlock = new Dictionary<string, Block>();		//－　設置したブロック情報

	public Score scorePrefab;

	public PowerupBoardBlinking[] powerupBoardBlinkPrefab;

	public PowerupText[] powerupTextPrefab;

	/// <summary>
	/// Stays on screen across turns while a streak is running; DisableFireStreak removes it and
	/// sets this back to null.
	/// </summary>
	public PowerupBoardBlinking firestreamBlink;

	/// <summary>
	/// Current banner; PowerupText.Remove sets this back to null.
	/// </summary>
	public PowerupText poweruptext;

	/// <summary>
	/// Latest powerup score popup; before a new one is made, this one is pushed on with its Move
	/// coroutine.
	/// </summary>
	public Score powerupscore;

	//－　ゲーム盤の情報を取得する Propertiy
	public static GameBoard GetInstance
	{
		get
		{
			// Lazy lookup: the first access searches the scene and later ones reuse the cached
			// reference.
			if (instance == null) {
				instance = FindObjectOfType (typeof(GameBoard)) as GameBoard;
				//－　間違えてPrefabの方からインスタンスを取った場合
				if (instance == null) {
					// Callers get null when no active GameBoard exists in the scene.
					return null;
				}
			}

			return instance;
		}
	}

	private void Awake()
	{
		Debug.Log ("TTT");
		Debug.Log (GameManager.soundManager);
		// The sound manager is found here so that later board code, such as RemoveBlocks, can play
		// effects through GameManager.soundManager.
		GameManager.soundManager = FindObjectOfType<SoundManager>();
		Debug.Log (GameManager.soundManager);

		// Keeps an instance that is already cached, otherwise finds one in the scene.
		instance = GetInstance;
		bBlock = new bool[10, 10];
		for (int row = 0; row < 10; row++)
		{
			for (int col = 0; col < 10; col++)
			{
				bBlock[row, col] = false;
			}
		}
		putBlock.Clear();
	}


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	//－　Check row col is in board
	public bool IsInBoard(int row, int col)
	{
		// Valid indices are 0 to 9 on both axes; e.g. (9,0) is inside, while (10,0) and (-1,3) are
		// not.
		if (row > 9 || col > 9 || row < 0 || col < 0) {
			return false;
		}
		return true;
	}

	//－　Check if (row, col) is Blank
	public bool Check(int row, int col)
	{
		if (!IsInBoard(row, col)) {
			return false;
		}
		// A cell counts as free only when it is on the board and no placed block is keyed there.
		return !putBlock.ContainsKey(row.ToString()+","+col.ToString());
	}

	//－　Add a block on (row, col)
	public Block addNewBlock(int row, int col, int color)
	{
		string posKey = row.ToString() + "," + col.ToString();

		Block blockTemp = Instantiate(blockPrefab);
		blockTemp.Create (row, col, color);

		// Dictionary.Add throws on a key that is already present, so a caller should confirm the
		// cell is free with Check first.
		putBlock.Add (posKey, blockTemp);

		return blockTemp;
	}

	//－　Remove blocks
	IEnumerator RemoveBlocks()
	{
		yield return new WaitForSeconds (0.1f);

		// CheckStatus gets false here and true at the end of the coroutine, bracketing the whole
		// line check.
		BlockPiece.CheckStatus (false);

		int iRemoveCount = 0;
		int iAddScore = 0;
		bool bFireStreak = false;

		bool bPowerBolt = false;

		float posScoreX = 0;
		float posScoreY = 0;

		int iCntBlocks = 0;

		List<PowerUp> powerups = new List<PowerUp>();

		// One loop index serves as both a row and a column number: each pass tests row `row` with
		// keys "row,col" and column `row` with keys "col,row".
		for (int row = 0; row < 10; row++)
		{
			bool bRowHasGap = false;
			bool bColumnHasGap = false;

			//－　縦横１０個置かれているかを判定する
			for (int col = 0; col < 10; col++) {				
				string posKey = row.ToString () + "," + col.ToString ();
				if (!putBlock.ContainsKey (posKey)) {
					bRowHasGap = true;
				}

				posKey = col.ToString () + "," + row.ToString ();
				if (!putBlock.ContainsKey (posKey)) {
					bColumnHasGap = true;
				}
			}

			if (!bRowHasGap) {
				PowerUp p;
				p = new PowerUp ();
				p.bHorizontal = true;
				p.posIndex = row;
				powerups.Add (p);
				
				//－　縦にブロックを除去する
				for (int col = 0; col < 10; col++) {				
					string posKey = row.ToString () + "," + col.ToString ();

					// Blocks are only marked here and removed later, so a block where a full row
					// meets a full column is still found when the column is scanned.
					putBlock [posKey].bWillRemove = true;

					// Positions of all cleared blocks are summed to centre the score popup, and a
					// block at a crossing is added twice.
					posScoreX += putBlock [posKey].transform.localPosition.x;
					posScoreY += putBlock [posKey].transform.localPosition.y;

					iCntBlocks++;
				}

				iRemoveCount++;
			}

			if (!bColumnHasGap) {
				PowerUp p;
				p = new PowerUp ();
				p.bHorizontal = false;
				p.posIndex = row;
				powerups.Add (p);

				//－　横にブロックを除去する
				for (int col = 0; col < 10; col++) {				
					string posKey = col.ToString () + "," + row.ToString ();

					putBlock [posKey].bWillRemove = true;

					posScoreX += putBlock [posKey].transform.localPosition.x;
					posScoreY += putBlock [posKey].transform.localPosition.y;

					iCntBlocks++;
				}			

				iRemoveCount++;
			}
		}

		// Averaging gives the popup position; e.g. one full row divides the sum by 10, and a row
		// plus a column divides it by 20.
		posScoreX /= iCntBlocks;
		posScoreY /= iCntBlocks;

		if (powerups.Count > 0) {
			for (int row = 0; row < 10; row++)
			{
				for (int col = 0; col < 10; col++) {				
					string posKey = row.ToString () + "," + col.ToString ();

					if (putBlock.ContainsKey (posKey)) {

						if (putBlock [posKey].bWillRemove) {

							if (bPowerBolt && bFireStreak) {
								putBlock [posKey].transform.Find ("imgFire").gameObject.SetActive (true);
							}

							putBlock [posKey].transform.Find ("imgBolt").gameObject.SetActive (true);

							putBlock [posKey].bRemoved = true;
							putBlock [posKey].StartCoroutine ("RemoveAnimation");
	
							// Removing the key at once frees the cell for Check while the block's
							// own removal animation still plays.
							putBlock.Remove (posKey);
						}						

					}
				}
			}

			//bFireStreakがfalseの時、bLastTurnがtrueの場合　－＞今回Falseにする
			if (!GameManager.GetInstance.bFireStreak && GameManager.GetInstance.bPowerupLastTurn) {
				GameManager.GetInstance.bFireStreak = true;
				GameManager.GetInstance.bPowerupLastTurn = false;

				GameManager.GetInstance.iFireStreak = 0;
			}
			//bFireStreakがfalseの時、Powerupが発動していない－＞今回に一個を除去する時だけ
			if (!GameManager.GetInstance.bFireStreak && powerups.Count == 1) {
				//bFireStreakをTrue
				GameManager.GetInstance.bFireStreak = true;

				iAddScore = 100;
				GetInstance.AddScore (new Vector2 (posScoreX, posScoreY), iAddScore, false);

				GameManager.soundManager.PlaySfx(SoundManager.SFX_GAIN);
				GameManager.GetInstance.iFireStreak = 0;
			}
			//bFireStreakがFalse、Powerup発動の場合
			//Powerup発動時にFireStreakがTrueの場合　－＞GG 戻る
			//bFireStreakがTrueの場合　－＞bFireStreakを継続させる
			else {
				// Each cleared line spawns up to two effects: one when more than one line was
				// cleared, and one when a streak is running.
				foreach (var p1 in powerups) {
					PowerupManager power;
					if (p1.bHorizontal) {
						if (iRemoveCount > 1) {
							power = Instantiate<PowerupManager> (listPowerup [0]);
							power.Create (p1.posIndex);
						}

						if (GameManager.GetInstance.bFireStreak) {
							power = Instantiate<PowerupManager> (listPowerup [2]);
							power.Create (p1.posIndex);
						}
					} else {
						if (iRemoveCount > 1) {
							power = Instantiate<PowerupManager> (listPowerup [1]);
							power.Create (p1.posIndex);
						}

						if (GameManager.GetInstance.bFireStreak) {
							power = Instantiate<PowerupManager> (listPowerup [3]);
							power.Create (p1.posIndex);
						}
					}
				}

				// Base score is 100 per line, e.g. three lines give 300.
				iAddScore = iRemoveCount * 100;
				GetInstance.AddScore (new Vector2 (posScoreX, posScoreY), iAddScore, false);

				GameManager.soundManager.PlaySfx(SoundManager.SFX_GAIN);

				//Firestreak
				yield return new WaitForSeconds (0.2f);

				bool firestreak = false;
				int ifirestreak = 0;

				if (GameManager.GetInstance.bFireStreak) {

					firestreak = true;

					// The streak counter grows by one on each clearing turn while the streak is
					// on.
					GameManager.GetInstance.iFireStreak++;

					ifirestreak = GameManager.GetInstance.iFireStreak;
				}

				if (powerups.Count > 1) {
				
					GameManager.soundManager.PlaySfx(SoundManager.SFX_POWERBOLT);

					// The power bolt bonus is 200 per line beyond the first, e.g. three lines give
					// 400.
					iAddScore = 200 * (iRemoveCount - 1);

					// An older popup that is still waiting has its Delay stopped and Move started,
					// so the new popup takes its place.
					if (powerupscore != null) {
						if(powerupscore.bDelay){
							powerupscore.StopCoroutine ("Delay");
						}
						powerupscore.StartCoroutine ("Move");
					}

					powerupscore = GetInstance.AddScore (new Vector2 (0, -330), iAddScore, true);
					GameManager.soundManager.PlaySfx(SoundManager.SFX_POWERBOLT);

					PowerupBoardBlinking powerupBoardBlink = Instantiate<PowerupBoardBlinking> (powerupBoardBlinkPrefab [0]);
					powerupBoardBlink.Create (0);
						
					bPowerBolt = true;
					// Marks the power bolt so that the next clearing turn starts a streak if none
					// is running.
					if (!bFireStreak) {
						GameManager.GetInstance.bPowerupLastTurn = true;
					}

					// Only one banner is shown at a time: a live one is removed before the new one
					// is created.
					if (PowerupText.CNT > 0 && (poweruptext != null)) {
						poweruptext.Remove ();
					}
					poweruptext = Instantiate<PowerupText> (powerupTextPrefab [0]);
					poweruptext.Create ();

					yield return new WaitForSeconds (2f);

					Debug.Log ("POWERBOLT!!!!!!!!");
				}

				if (firestreak) {
					Debug.Log ("FIRESTREAK!!!!!!!!");

					// The streak bonus is 150 on the first streak turn plus 100 for each later
					// one, e.g. a count of 3 gives 350.
					iAddScore = 150 + 100 * (ifirestreak - 1);

					if (powerupscore != null) {
						if(powerupscore.bDelay){
							powerupscore.StopCoroutine ("Delay");
						}
						powerupscore.StartCoroutine ("Move");
					}

					Vector2 pos = new Vector2 (0, -330);
					// A ratio below 9:16 after rounding to two places moves the popup up; e.g.
					// 1080x2340 rounds to 0.46, below 0.56, while 1080x1920 rounds to 0.56 and
					// keeps -330.
					if(Math.Round( 1f * Screen.width / Screen.height, 2) < Math.Round(9f/16, 2)){
						Debug.Log("KK >9/16!");
						pos = new Vector2 (0, -270);
					}
					powerupscore = GetInstance.AddScore (pos, iAddScore, true);

					// The streak blink is created once and reused across turns; the null check
					// keeps a second one from stacking.
					if ((firestreamBlink == null) && GameManager.GetInstance.bFireStreak) {
						firestreamBlink = Instantiate<PowerupBoardBlinking> (powerupBoardBlinkPrefab [1]);
						firestreamBlink.Create (1);
						GameManager.soundManager.PlayFireStreak();
					}

					if (PowerupText.CNT > 0 && (poweruptext != null)) {
						poweruptext.Remove ();
					}
					poweruptext = Instantiate<PowerupText> (powerupTextPrefab [1]);
					poweruptext.Create ();
	
					yield return new WaitForSeconds (2f);
				}
			}

			// The running total is reported to the Skillz match only while a match is in progress.
			if (SkillzCrossPlatform.IsMatchInProgress()) {
				SkillzCrossPlatform.UpdatePlayersCurrentScore (GameManager.GetInstance.iScore);
			}

		} else {
			// A turn that clears nothing ends the streak; DisableFireStreak runs before the flag
			// is cleared because it only acts while bFireStreak is still true.
			DisableFireStreak ();
			GameManager.GetInstance.bFireStreak = false;
			GameManager.GetInstance.bPowerupLastTurn = false;

			GameManager.GetInstance.iFireStreak = 0;
		}

		powerups.Clear ();
		powerups = null;

		BlockPiece.CheckStatus (true);

	}

	/// <summary>
	/// Stops the streak sound and removes the streak blink, doing nothing if no streak is running;
	/// clearing the GameManager flags is left to the caller.
	/// </summary>
	public void DisableFireStreak(){
		if (GameManager.GetInstance.bFireStreak) {
			GameManager.soundManager.StopFireStreak();

			if (firestreamBlink != null) {
				firestreamBlink.Remove ();
			}
			firestreamBlink = null;
		}
	}

	//－　調べて、次のBlockをおけない場合、ゲームオーバ
	public bool CheckCanPutOtherBlock()
	{
		//GameEnd

		for (int n = 0; n < 3; n++) {
			BlockPiece blockPiece = GameManager.GetInstance.blockPiece [n];
			if (blockPiece.bEnable) {
				// Anchors from -5 to 14 let piece offsets between -5 and 5 reach every cell; x of
				// each offset is added to the row and y to the column.
				for (int row = -5; row < 15; row++) {
					for (int col = -5; col < 15; col++) {
						bool bSucess = true;
						for (int i = 0; i < blockPiece.blockData.Count; i++) {
							int new_row = row + (int)blockPiece.blockData [i].x;
							int new_col = col + (int)blockPiece.blockData [i].y;

							if (!IsInBoard (new_row, new_col)) {
								bSucess = false;
								break;
							}

							if (!Check (new_row, new_col)) {
								bSucess = false;
								break;
							}
						}

						if (bSucess) {
							// The first fitting position of any enabled piece is enough, and the
							// scan stops there.
							return true;
						}
					}
				}
			}
		}

		//-=　GAME OVER　=-
		if (GameManager.GetInstance.iTrashCan == 0) {
			GameManager.GetInstance.imgOutOfMoves.enabled = true;

			GameManager.GetInstance.bGameActive = false;
			GameManager.GetInstance.bGamePaused = true;

			GameManager.GetInstance.ShowGameOver ();
		} else {
			StartCoroutine (ShowTrashHighlight ());
		}

		return false;
	}

	[SerializeField]
	private GameObject trashHighlight;
	/// <summary>
	/// Shows the highlight 0.3 seconds after the failed check and hides it 4 seconds later.
	/// </summary>
	private IEnumerator ShowTrashHighlight(){
		yield return new WaitForSeconds (0.3f);

		trashHighlight.SetActive (true);
		yield return new WaitForSeconds (4f);
		trashHighlight.SetActive (false);
	}
		

	//－　スコアを追加する関数
	public Score AddScore(Vector2 pos, int amount, bool bPowerup)
	{
		// Each call makes a new popup and returns it, so callers such as RemoveBlocks can keep it
		// and move it later.
		Score scoreTemp = Instantiate(scorePrefab);
		scoreTemp.Create (pos, amount, bPowerup);

		return scoreTemp;
	}

	/// <summary>
	/// Destroys every placed block and then leaves putBlock null, so Check, addNewBlock and
	/// RemoveBlocks must not run afterwards.
	/// </summary>
	public void ReleaseGameObjects()
	{
		foreach (var p in putBlock) {
			Block item = p.Value;
			Destroy(item.gameObject);
		}

		putBlock.Clear ();
		putBlock = null;
	}

	/// <summary>
	/// One cleared line: bHorizontal is true for a row and false for a column, and posIndex is its
	/// index from 0 to 9.
	/// </summary>
	private struct PowerUp
	{
		public bool bHorizontal;
		public int posIndex;
	}
}
