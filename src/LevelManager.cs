/*
 * Runs one level's lifecycle as a state machine over GameStates: a timed Ready screen, play with a
 * countdown clock, pause, dying and winning, and fades into a restart, the menu scene or the next
 * build index. Awake caches scene objects, places the camera's activator and shredders just
 * outside the view and fills a pool of score popups. Start then calls Initialization, which
 * freezes the world until GameResumes sets InGame and unfreezes it. Update drives the ready
 * timers, the clock and Escape handling, and acts on the fade flags once fadeCompleted is set.
 * Score, coins, stars, level unlocks, analytics and ad timing flow from here into GameManager and
 * AdManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// Byte-backed level states; numbering starts at 1, so the members run 1 to 8 and a default
	/// (zero) GameStates value matches none of them.
	/// </summary>
	public enum GameStates : byte
	{
		GettingReady = 1,
		InGame,
		Dying,
		DeadScreen,
		PausedScreen,
		Winning,
		WonScreen,
		BossWinning
	}

	[Header("UI elements - in Game UI")]                                                                                // HEADER
	public GameObject bossHPPanel;
	public AudioSource audioSource;
	public GameObject gameUICanvas;
	public Text GameSecLeftText;
	public Text scoreText;
	public Animator scoreTextAnim;
	public Text coinsAvailableText;
	public Text coinsObtainedText;
	public Animator coinsObtainedTextAnim;
	public GameUIIcons iconTimeLeft;
	public GameUIIcons iconCoin;
	public GameObject HurryUpObject;
	public Animator HurryUpAnimator;
	/// <summary>
	/// Set once the Hurry Up warning has fired, so it fires at most once per level.
	/// </summary>
	public bool HurryUpAlready = false;
	/// <summary>
	/// While true, PauseGame sets the Hurry Up animator's speed to 0 and GameResumes sets it back
	/// to 1.
	/// </summary>
	public bool HurryUpFlashing = false;
	public GameObject scoreEarnedCanvas;
	public List<GameObject> scoreEarnedCanvases;

	[Header("UI elements - Ready/Go")]                                                                                  // HEADER
	public GameObject readyCanvas;
	public Text levelNoText;
	/// <summary>
	/// Seconds the Ready canvas stays fully shown before its fade animation starts;
	/// readyFadeDuration is the following fade time before the canvases swap.
	/// </summary>
	public float readyStayDuration;
	public float readyStayLeft;
	public float readyFadeDuration;
	public float readyFadeLeft;

	[Header("UI elements - Paused")]                                                                                    // HEADER
	public GameObject pausedPanel;
	public Button soundButton;
	public Sprite mutedSprite;
	public Sprite unMutedSprite;
	/// <summary>
	/// PauseGame clears this flag, and Escape in the paused state does nothing until it is true
	/// again.
	/// </summary>
	public bool pauseCompleted = false;

	[Header("UI elements - GameOver")]                                                                                  // HEADER
	public GameObject gameOverPanel;

	[Header("UI elements - Game Won")]                                                                                  // HEADER
	public GameObject gameWonPanel;
	public bool gameWonCompleted = false;
	public Text wonCoinsObtainedText;
	public Text wonCoinsAvailableText;
	public Text wonScoreText;
	public Text wonGemsText;

	[Header("UI elements other dialogs")]                                                                               // HEADER
	public GameObject otherDialogManagerObject;
	public OtherDialogsManager otherDialogsManager;
	public Animator otherDialogsManagerAnim;

	[Header("UI elements - Fade Panel")]
	public bool loadingMenu = false;
	public bool restarting = false;
	public bool loadingNextLevel = false;
	/// <summary>
	/// Update loads a scene only once this is true, so the fade animation finishes before the
	/// switch.
	/// </summary>
	public bool fadeCompleted = false;
	public GameObject fadePanel;

	[Header("Components or Objects")]                                                                                   // HEADER
	public GameSoundManager gameSoundManager;
	public GameMusicManager gameMusicManager;
	public GameManager gameManager;
	public AdManager adManager;
	public WinningFlag winningFlag;
	public PlayerController player;
	public GameObject activator;
	public GameObject leftShredder, sweepingShredder;
	/// <summary>
	/// Disabled while frozen and re-enabled on unfreeze.
	/// </summary>
	public BoxCollider2D activatorBoxCol;

	private Vector3 leftViewportVector3, rightViewportVector3;

	/// <summary>
	/// Static, so one analytics payload is shared by every instance; it keeps the level_no written
	/// in Initialization, and the LevelEnded events send it again.
	/// </summary>
	private static Dictionary<string, object> dict = new Dictionary<string, object>();

	public Animator readyCanvasAnim;

	public ScoreEarnedText cc;

	public Monster[] monsters;

	public MovableWorldObject[] movingWorldObjects;

	public ScoreEarnedText[] scoreEarnedTexts;

	[Header("LevelNumber")]                                                                                             // HEADER
	public int levelNumber;

	[Header("Game Statistics and States")]                                                                              // HEADER
	public bool isWater;
	public bool GameSecLeftRunning = false;
	public bool isTimeFrozen;
	/// <summary>
	/// Static total of coins available in the level, reset to zero in Awake; it is the denominator
	/// of the star ratio and fills the "available" labels.
	/// </summary>
	public static int coinsThisLevel;
	public int coinsObtainedThisLevel;
	public int scoreObtainedInLevel;
	public GameStates gameState;
	public int GameSecAllowed;
	/// <summary>
	/// Remaining play time in seconds as a float; it counts down until it is no longer above -1,
	/// and then Update makes the player die.
	/// </summary>
	public float GameSecLeft;
	/// <summary>
	/// Scratch value for the next GameSecLeft, compared with the old one so the label changes only
	/// when the whole second changes.
	/// </summary>
	public float NewGameSecLeft;
	public bool cameraMovable = false;
	public byte starsEarned;
	public int gemsToAdd;
	public int musicToPlay;
	/// <summary>
	/// Power-ups held back while the game is frozen; GameResumes applies them and clears them.
	/// </summary>
	public bool toSuperPending, invinciblePending;

	// The Boss Finale
	public bool bossAppeared = false;

	public Boss boss;

	public float randNo;

	public Camera mainCam;

	[Header("UI elements - Score Earned Canvas")]                                                                       // HEADER
	public int scoreEarnedCanvasCount = 8;

	/// <summary>
	/// True until the first GameResumes, which starts the music and wakes the monsters already in
	/// range instead of merely resuming.
	/// </summary>
	public bool firstStart = true;

	/// <summary>
	/// Cached zero-padded strings for 0 to 349, so the timer and coin labels reuse stored strings
	/// instead of formatting new ones; any index outside 0 to 349 throws.
	/// </summary>
	public string[] numString = new string[350];

	void Awake()
	{
		// Fills the table, for example index 7 becomes "007" and index 120 becomes "120".
		for (int i = 0; i < 350; i++)
		{
			numString[i] = i.ToString("000");
		}

		mainCam = Camera.main;

		coinsThisLevel = 0;

		scoreEarnedCanvases = new List<GameObject>();
		// Preallocates inactive popup canvases; IncreaseScore takes the first inactive one, so at
		// most this many popups show at the same time.
		for (int i = 0; i < scoreEarnedCanvasCount; i++)
		{
			GameObject go = Instantiate(scoreEarnedCanvas);
			go.SetActive(false);
			scoreEarnedCanvases.Add(go);
		}

		activator = mainCam.transform.Find("Activator").gameObject;
		activatorBoxCol = activator.GetComponent<BoxCollider2D>();

		leftShredder = mainCam.transform.Find("LeftShredder").gameObject;
		sweepingShredder = mainCam.transform.Find("SweepingShredder").gameObject;

		// Viewport x = 1 is the right screen edge; the activator sits 0.7 world units past it and
		// the sweeping shredder 3.5 units past it, and the left shredder sits 2.5 units left of
		// the left edge (viewport x = 0).
		rightViewportVector3 = mainCam.ViewportToWorldPoint(new Vector3(1f, 0f, 0f));
		activator.transform.position = new Vector2(rightViewportVector3.x + 0.7f, activator.transform.position.y);
		sweepingShredder.transform.position = new Vector2(rightViewportVector3.x + 3.5f, sweepingShredder.transform.position.y);

		leftViewportVector3 = mainCam.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
		leftShredder.transform.position = new Vector2(leftViewportVector3.x - 2.5f, leftShredder.transform.position.y);

		audioSource = GetComponent<AudioSource>();
		player = FindObjectOfType<PlayerController>();
		gameSoundManager = GameObject.Find("GameSoundManager").GetComponent<GameSoundManager>();
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
		gameMusicManager = GameObject.Find("GameMusicManager").GetComponent<GameMusicManager>();
		winningFlag = FindObjectOfType<WinningFlag>();

		// Needed before Update's GettingReady branch, which sets the fade parameter on this
		// animator.
		readyCanvasAnim = readyCanvas.GetComponentInChildren<Animator>();

		HurryUpAlready = false;
		HurryUpFlashing = false;
		HurryUpObject.SetActive(false);

		bossAppeared = false;
	}

	private void Start()
	{
		// Runs after every Awake, so player, managers and the activator collider are already
		// cached when it freezes the world.
		Initialization();

		bossHPPanel.SetActive(false);

		System.GC.Collect();
	}

	public void Initialization()
	{
		// Reuses the static payload, so LevelEnded later reports the same level number.
		dict["level_no"] = levelNumber;
		Analytics.CustomEvent("LevelStarted", dict);
		gameState = GameStates.GettingReady;
		GameSecLeftRunning = false;
		isTimeFrozen = false;
		coinsObtainedThisLevel = 0;
		scoreObtainedInLevel = 0;
		// The clock restarts from the full allowance; the labels are filled here because
		// DecreaseGameSecleft only rewrites the timer text when the whole second changes.
		GameSecLeft = GameSecAllowed;
		GameSecLeftText.text = ((int)GameSecLeft).ToString("000");
		scoreText.text = scoreObtainedInLevel.ToString("000000");
		coinsObtainedText.text = coinsObtainedThisLevel.ToString("000");
		coinsAvailableText.text = coinsThisLevel.ToString("000");
		coinsObtainedTextAnim = coinsObtainedText.GetComponent<Animator>();
		scoreTextAnim = scoreText.GetComponent<Animator>();
		levelNoText.text = "Level " + levelNumber.ToString();

		readyCanvas.SetActive(true);
		gameUICanvas.SetActive(false);
		pausedPanel.SetActive(false);
		gameWonPanel.SetActive(false);
		gameOverPanel.SetActive(false);
		otherDialogManagerObject.SetActive(true);
		fadePanel.SetActive(true);
		// The world stays frozen through the Ready screen; the state leaves GettingReady only when
		// GameResumes sets InGame.
		FreezeAllObjectsPause();
		player.FreezeOnPause();

		readyStayLeft = readyStayDuration;
		readyFadeLeft = readyFadeDuration;

		// Keeps the mute button sprite and both audio managers in step with the saved sound
		// setting, as SetSound does after a toggle.
		if (gameManager.IsSoundEnabled)
		{
			soundButton.image.sprite = unMutedSprite;
			gameSoundManager.Unmute();
			gameMusicManager.Unmute();
		}
		else
		{
			soundButton.image.sprite = mutedSprite;
			gameSoundManager.Mute();
			gameMusicManager.Mute();
		}
		gameMusicManager.Stop();
		toSuperPending = false;
		invinciblePending = false;
	}

	void Update()
	{
		// Fires every frame while fadeCompleted stays true; the build-index branches need the
		// levels in consecutive build order.
		if (fadeCompleted)
		{
			if (restarting)
			{
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			}
			else if (loadingMenu)
			{
				SceneManager.LoadScene("0B");
			}
			else if (loadingNextLevel)
			{
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
			}
		}

		if (gameState == GameStates.GettingReady)
		{
			// Two phases in sequence: first the stay timer runs down and starts the fade
			// animation, then the fade timer runs down and swaps the Ready canvas for the game UI.
			if (readyStayLeft > 0)
			{
				readyStayLeft -= Time.deltaTime;
				if (readyStayLeft <= 0)
				{
					readyCanvasAnim.SetBool(isFading_hash, true);
				}
			}
			else if (readyFadeLeft > 0)
			{
				readyFadeLeft -= Time.deltaTime;
				if (readyFadeLeft <= 0)
				{
					readyCanvas.SetActive(false);
					gameUICanvas.SetActive(true);
				}
			}
		}
		else if (gameState == GameStates.InGame)
		{
			// The clock runs until it is no longer above -1; for example 4 fading to -0.99 still
			// ticks and keeps (int) at 0, so numString is never given a negative index.
			if (GameSecLeft > -1f)
			{
				// Both flags must allow it: GameSecLeftRunning is off during pause and after
				// winning, and isTimeFrozen stops the clock while play goes on.
				if (GameSecLeftRunning && !isTimeFrozen)	// HAVE TO CHECK IF IT IS FROZEN
				{
					DecreaseGameSecleft();
				}
			}
			else
			{
				player.Starts_Dying();
			}

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				PauseGame();
			}
		}
		else if (gameState == GameStates.PausedScreen)
		{
			// Escape closes the open dialog only after that dialog's fade-in has completed, in the
			// priority order gems-unlocked, gems, skins, add-on; with no dialog open it unpauses.
			if(pauseCompleted)
			{
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					if (otherDialogsManager.isGemsUnlockedActive)
					{
						if (otherDialogsManager.isGemsUnlockedCompleted)
						{
							otherDialogsManager.YouGotGemsFadeOut();
						}
					}
					else if (otherDialogsManager.isGemsPanelActive)
					{
						if (otherDialogsManager.isGemsPanelCompleted)
						{
							otherDialogsManager.GemsPanelFadeOut();
						}
					}
					else if (otherDialogsManager.isSkinsPanelActive)
					{
						if (otherDialogsManager.isSkinsPanelCompleted)
						{
							otherDialogsManager.SkinsPanelFadeOut();
						}
					}
					else if (otherDialogsManager.isAddOnPanelActive)
					{
						if (otherDialogsManager.isAddOnPanelCompleted)
						{
							otherDialogsManager.AddOnPanelFadeOut();
						}
					}
					else
					{
						UnPauseGame();
					}
				}
			}
		}
		else if (gameState == GameStates.Dying)
		{
			// Here and in the winning states Escape only closes an open dialog; there is no pause
			// to leave.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (otherDialogsManager.isGemsUnlockedActive)
				{
					if (otherDialogsManager.isGemsUnlockedCompleted)
					{
						otherDialogsManager.YouGotGemsFadeOut();
					}
				}
				else if (otherDialogsManager.isGemsPanelActive)
				{
					if (otherDialogsManager.isGemsPanelCompleted)
					{
						otherDialogsManager.GemsPanelFadeOut();
					}
				}
				else if (otherDialogsManager.isSkinsPanelActive)
				{
					if (otherDialogsManager.isSkinsPanelCompleted)
					{
						otherDialogsManager.SkinsPanelFadeOut();
					}
				}
				else if (otherDialogsManager.isAddOnPanelActive)
				{
					if (otherDialogsManager.isAddOnPanelCompleted)
					{
						otherDialogsManager.AddOnPanelFadeOut();
					}
				}
			}
		}
		else if (gameState == GameStates.WonScreen || gameState == GameStates.Winning)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (otherDialogsManager.isGemsUnlockedActive)
				{
					if (otherDialogsManager.isGemsUnlockedCompleted)
					{
						otherDialogsManager.YouGotGemsFadeOut();
					}
				}
				else if (otherDialogsManager.isGemsPanelActive)
				{
					if (otherDialogsManager.isGemsPanelCompleted)
					{
						otherDialogsManager.GemsPanelFadeOut();
					}
				}
				else if (otherDialogsManager.isSkinsPanelActive)
				{
					if (otherDialogsManager.isSkinsPanelCompleted)
					{
						otherDialogsManager.SkinsPanelFadeOut();
					}
				}
				else if (otherDialogsManager.isAddOnPanelActive)
				{
					if (otherDialogsManager.isAddOnPanelCompleted)
					{
						otherDialogsManager.AddOnPanelFadeOut();
					}
				}
			}
		}
	}

	/// <summary>
	/// Advances the clock by one frame; once the whole second changes, the label shows the whole
	/// second before the step, for example 100.01 to 99.99 writes "100", so the label shows the
	/// second still running.
	/// </summary>
	void DecreaseGameSecleft()
	{
		NewGameSecLeft = GameSecLeft - Time.deltaTime;

		if ((int)NewGameSecLeft != (int)GameSecLeft)
		{
			GameSecLeftText.text = numString[(int)GameSecLeft];
		}
		GameSecLeft = NewGameSecLeft;

		// Triggers once, when the whole second drops to 49 or below, that is with under 50 seconds
		// left.
		if ((int)NewGameSecLeft <= 49 && HurryUpAlready == false)
		{
			HurryUpObject.SetActive(true);
			HurryUpAnimator.Play("hurryup_flash");
			gameSoundManager.Play("clockTicking");
			HurryUpFlashing = true;
			HurryUpAlready = true;
		}
	}

	void OnApplicationPause()
	{
		// Pauses only from InGame; PauseGame checks the same state again.
		if (gameState == GameStates.InGame)
		{
			PauseGame();
		}
	}

	public void FreezeAllObjectsLost()
	{
		monsters = FindObjectsOfType(typeof(Monster)) as Monster[];
		foreach (Monster monster in monsters)
		{
			monster.Freeze();
		}

		movingWorldObjects = FindObjectsOfType(typeof(MovableWorldObject)) as MovableWorldObject[];
		foreach (MovableWorldObject movingWorldObject in movingWorldObjects)
		{
			movingWorldObject.Freeze();
		}

		if (winningFlag) { winningFlag.Freeze(); }
	}

	public void FreezeAllObjectsWon()
	{
		monsters = FindObjectsOfType(typeof(Monster)) as Monster[];
		foreach (Monster monster in monsters)
		{
			monster.Freeze();
		}

		movingWorldObjects = FindObjectsOfType(typeof(MovableWorldObject)) as MovableWorldObject[];
		foreach (MovableWorldObject movingWorldObject in movingWorldObjects)
		{
			movingWorldObject.Freeze();
		}

		if (winningFlag) { winningFlag.Freeze(); }
	}

	public void FreezeAllObjectsPause()
	{
		// When the player holds a transition freeze, the world objects and icons are already held
		// by FreezeAllObjectsTransition, so they are left alone here; score popups are frozen in
		// every case.
		if (!player.isTransitionFrozen)
		{
			activatorBoxCol.enabled = false;
			monsters = FindObjectsOfType(typeof(Monster)) as Monster[];
			foreach (Monster monster in monsters)
			{
				monster.Freeze();
			}

			movingWorldObjects = FindObjectsOfType(typeof(MovableWorldObject)) as MovableWorldObject[];
			foreach (MovableWorldObject movingWorldObject in movingWorldObjects)
			{
				movingWorldObject.Freeze();
			}

			if (winningFlag) { winningFlag.Freeze(); }

			iconTimeLeft.Freeze();
			iconCoin.Freeze();
		}

		scoreEarnedTexts = FindObjectsOfType(typeof(ScoreEarnedText)) as ScoreEarnedText[];
		foreach (ScoreEarnedText scoreEarnedText in scoreEarnedTexts)
		{
			scoreEarnedText.Freeze();
		}
	}

	public void FreezeAllObjectsTransition()
	{
		activatorBoxCol.enabled = false;
		monsters = FindObjectsOfType(typeof(Monster)) as Monster[];
		foreach (Monster monster in monsters)
		{
			monster.Freeze();
		}

		movingWorldObjects = FindObjectsOfType(typeof(MovableWorldObject)) as MovableWorldObject[];
		foreach (MovableWorldObject movingWorldObject in movingWorldObjects)
		{
			movingWorldObject.Freeze();
		}

		if (winningFlag) { winningFlag.Freeze(); }

		iconTimeLeft.Freeze();
		iconCoin.Freeze();
	}

	public void UnfreezeAllObjectsPause()
	{
		// Mirrors FreezeAllObjectsPause, so unpausing during a transition does not release what
		// the transition still holds; the time icon stays frozen while isTimeFrozen is set.
		if (!player.isTransitionFrozen)
		{
			activatorBoxCol.enabled = true;
			monsters = FindObjectsOfType(typeof(Monster)) as Monster[];
			foreach (Monster monster in monsters)
			{
				monster.Unfreeze();
			}

			movingWorldObjects = FindObjectsOfType(typeof(MovableWorldObject)) as MovableWorldObject[];
			foreach (MovableWorldObject movingWorldObject in movingWorldObjects)
			{
				movingWorldObject.Unfreeze();
			}

			if (winningFlag) { winningFlag.Unfreeze(); }

			if (!isTimeFrozen)
			{
				iconTimeLeft.Unfreeze();
			}
			iconCoin.Unfreeze();
		}

		scoreEarnedTexts = FindObjectsOfType(typeof(ScoreEarnedText)) as ScoreEarnedText[];
		foreach (ScoreEarnedText scoreEarnedText in scoreEarnedTexts)
		{
			scoreEarnedText.Unfreeze();
		}
	}

	/// <summary>
	/// Releases everything FreezeAllObjectsTransition froze, except the time icon while time is
	/// frozen.
	/// </summary>
	public void UnfreezeAllObjectsTransition()
	{
		activatorBoxCol.enabled = true;
		monsters = FindObjectsOfType(typeof(Monster)) as Monster[];
		foreach (Monster monster in monsters)
		{
			monster.Unfreeze();
		}

		movingWorldObjects = FindObjectsOfType(typeof(MovableWorldObject)) as MovableWorldObject[];
		foreach (MovableWorldObject movingWorldObject in movingWorldObjects)
		{
			movingWorldObject.Unfreeze();
		}

		if (winningFlag) { winningFlag.Unfreeze(); }

		if (!isTimeFrozen)
		{
			iconTimeLeft.Unfreeze();
		}
		iconCoin.Unfreeze();
	}


	/// <summary>
	/// Wakes only monsters whose parent lies left of the activator and marks them appeared; the
	/// others stay frozen. Each monster needs a parent transform.
	/// </summary>
	public void UnfreezeAppearedMonsterOnStart()
	{
		monsters = FindObjectsOfType(typeof(Monster)) as Monster[];
		foreach (Monster monster in monsters)
		{
			if (monster.transform.parent.transform.position.x < activator.transform.position.x)
			{
				monster.appeared = true;
				monster.Unfreeze();
			}
		}
	}


	/// <summary>
	/// Adds any value, zero or negative included, to the score and label; only a positive score
	/// plays the shrink animation and uses a popup at objectPos.
	/// </summary>
	public void IncreaseScore(int score, Vector3 objectPos)
	{
		scoreObtainedInLevel += score;
		scoreText.text = scoreObtainedInLevel.ToString("000000");
		if (score > 0)
		{
			scoreTextAnim.Play("gameUI_text_shrink", -1, 0f);
			// Takes the first inactive pooled canvas and parents it to the camera so it moves with
			// the view; if all are active, no popup shows but the score still counts.
			for (int i = 0; i < scoreEarnedCanvases.Count; i++)
			{
				if (!scoreEarnedCanvases[i].activeInHierarchy)
				{
					scoreEarnedCanvases[i].transform.position = objectPos;
					scoreEarnedCanvases[i].transform.SetParent(mainCam.transform);
					scoreEarnedCanvases[i].SetActive(true);
					cc = scoreEarnedCanvases[i].GetComponent<ScoreEarnedText>();
					cc.ShowScore(score);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Score with no popup; values of zero or less are ignored here, unlike the positional
	/// overload.
	/// </summary>
	public void IncreaseScore(int score)
	{
		if (score > 0)
		{
			scoreObtainedInLevel += score;
			scoreText.text = scoreObtainedInLevel.ToString("000000");
			scoreTextAnim.Play("gameUI_text_shrink", -1, 0f);
		}
	}

	/// <summary>
	/// The label comes from numString, so the running coin count must stay between 0 and 349.
	/// </summary>
	public void IncreaseCoin(int coinSize)
	{
		coinsObtainedThisLevel += coinSize;
		coinsObtainedText.text = numString[coinsObtainedThisLevel];
		coinsObtainedTextAnim.Play("gameUI_text_shrink", -1, 0f);
	}

	/// <summary>
	/// Opens the add-on panel and then pauses; PauseGame does nothing outside InGame, but the panel
	/// opens either way.
	/// </summary>
	public void AddOnWithPause()
	{
		otherDialogManagerObject.SetActive(true);
		otherDialogsManager.UpdateAddOnDisplay();
		otherDialogsManager.AddOnPanelFadeIn();
		PauseGame();
	}

	public void AddOnWithoutPause()
	{
		if (gameManager.IsSoundEnabled)
		{
			audioSource.Play();
		}
		otherDialogManagerObject.SetActive(true);
		otherDialogsManager.UpdateAddOnDisplay();
		otherDialogsManager.AddOnPanelFadeIn();
	}

	/// <summary>
	/// Only InGame can pause; the state changes first, then the player, world, sounds and music
	/// freeze, the pause panel fades in and the banner shows.
	/// </summary>
	public void PauseGame()
	{
		if (gameState == GameStates.InGame)
		{
			pauseCompleted = false;
			gameState = GameStates.PausedScreen;
			GameSecLeftRunning = false;
			player.FreezeOnPause();
			FreezeAllObjectsPause();
			gameSoundManager.Pause();
			gameMusicManager.Pause();
			pausedPanel.SetActive(true);
			pausedPanel.GetComponent<Animator>().SetBool("isFadeIn", true);
			gameUICanvas.GetComponent<Animator>().SetBool("isFadeOut", true);
			adManager.ShowBanner();

			if (HurryUpFlashing)
			{
				HurryUpAnimator.speed = 0;
			}
			
			if (bossAppeared)
			{
				// Looked up again on each call rather than cached, then its HP panel is hidden for
				// the pause.
				boss = FindObjectOfType<Boss>();
				boss.HPPanelAnim.SetBool(isHidden_hash, true);
			}
		}
	}

	/// <summary>
	/// Only starts the fade animations and hides the banner; it does not change gameState, which
	/// returns to InGame only through GameResumes.
	/// </summary>
	public void UnPauseGame()
	{
		if (gameManager.IsSoundEnabled)
		{
			audioSource.Play();
		}
		gameUICanvas.GetComponent<Animator>().SetBool("isFadeOut", false);
		if (pausedPanel.activeSelf)
		{
			pausedPanel.GetComponent<Animator>().SetBool("isFadeIn", false);
		}

		adManager.HideBanner();
	}

	/// <summary>
	/// Sets InGame and unfreezes; on the first call it wakes monsters already in range and starts
	/// the chosen track, and on later calls it resumes the paused music.
	/// </summary>
	public void GameResumes()
	{
		if (firstStart)
		{
			UnfreezeAppearedMonsterOnStart();
			gameMusicManager.Play(musicToPlay);
			firstStart = false;
		}
		else
		{
			gameMusicManager.Resume();
		}

		gameState = GameStates.InGame;
		UnfreezeAllObjectsPause();
		player.UnfreezeAfterPause();
		GameSecLeftRunning = true;
		gameSoundManager.UnPause();

		// One TransitUp sound covers either pending power-up.
		if (toSuperPending || invinciblePending)
		{
			gameSoundManager.Play("TransitUp");
		}

		if (toSuperPending)
		{
			// The super upgrade applies only from the Normal player state, but the pending flag is
			// cleared in every case.
			if (player.playerState == PlayerController.PlayerStates.Normal)
			{
				player.UpgradeToSuper();
			}
			toSuperPending = false;
		}

		if (invinciblePending)
		{
			player.SetInvincible();
			invinciblePending = false;
		}

		if (HurryUpFlashing)
		{
			HurryUpAnimator.speed = 1;
		}

		if (bossAppeared)
		{
			boss = FindObjectOfType<Boss>();
			boss.HPPanelAnim.SetBool(isHidden_hash, false);
		}
	}

	/// <summary>
	/// Starts the fade and sets the flag; Update loads the menu scene once fadeCompleted is true.
	/// </summary>
	public void StartLoadMenu()
	{
		if (gameManager.IsSoundEnabled)
		{
			audioSource.Play();
		}
		fadePanel.SetActive(true);
		fadePanel.GetComponent<Animator>().SetBool("isFadeIn", true);
		loadingMenu = true;
		adManager.HideBanner();
	}

	/// <summary>
	/// Toggles the saved setting first, then reads it back to set the sprite and both managers.
	/// </summary>
	public void SetSound()
	{
		gameManager.TurnSound();
		if (gameManager.IsSoundEnabled)
		{
			soundButton.image.sprite = unMutedSprite;
			gameSoundManager.Unmute();
			gameMusicManager.Unmute();
		}
		else
		{
			soundButton.image.sprite = mutedSprite;
			gameSoundManager.Mute();
			gameMusicManager.Mute();
		}
	}

	public void StartRestart()
	{
		if (gameManager.IsSoundEnabled)
		{
			audioSource.Play();
		}
		fadePanel.SetActive(true);
		fadePanel.GetComponent<Animator>().SetBool("isFadeIn", true);
		restarting = true;
		adManager.HideBanner();
	}

	/// <summary>
	/// Levels up to 59 fade into the next build index; for example level 59 loads index + 1, while
	/// level 60 or above plays the all-levels animation and loads nothing.
	/// </summary>
	public void StartNextLevel()
	{
		if (gameManager.IsSoundEnabled)
		{
			audioSource.Play();
		}
		adManager.HideBanner();
		if (levelNumber <= 59)
		{
			fadePanel.SetActive(true);
			fadePanel.GetComponent<Animator>().SetBool("isFadeIn", true);
			loadingNextLevel = true;
		}
		else
		{
			gameWonPanel.GetComponent<Animator>().Play("GameWonPanel_all_levels_fade_in");
		}
	}

	/// <summary>
	/// Fades the game UI out, shows the game-over panel and freezes monsters, movable objects and
	/// the flag; it does not change gameState.
	/// </summary>
	public void GameOverStarts()
	{
		gameUICanvas.GetComponent<Animator>().SetBool("isFadeOut", true);
		gameOverPanel.SetActive(true);
		gameOverPanel.GetComponent<Animator>().SetBool("isFadeIn", true);
		if (bossAppeared)
		{
			boss = FindObjectOfType<Boss>();
			boss.HPPanelAnim.SetBool(isFadeIn_hash, false);
		}

		monsters = FindObjectsOfType(typeof(Monster)) as Monster[];
		foreach (Monster monster in monsters)
		{
			monster.Freeze();
		}

		movingWorldObjects = FindObjectsOfType(typeof(MovableWorldObject)) as MovableWorldObject[];
		foreach (MovableWorldObject movingWorldObject in movingWorldObjects)
		{
			movingWorldObject.Freeze();
		}

		if (winningFlag) { winningFlag.Freeze(); }
		gameMusicManager.state = 2;
		gameManager.PlayerToNormal();
		gameManager.AddGame();
		// Called by name after one second, so renaming ShowBanner would break this call without
		// any compile error.
		Invoke("ShowBanner", 1f);
	}

	public void ShowBanner()
	{
		adManager.ShowBanner();
	}

	public void SkinButtonPressed()
	{
		if (gameManager.IsSoundEnabled)
		{
			audioSource.Play();
		}
		otherDialogsManager.SkinsPanelFadeIn();
	}

	/// <summary>
	/// Order matters: GetGameWonShowStars must set starsEarned before SetStarsLevel stores it.
	/// </summary>
	public void ReachedWinningFlag()		// When the player reaches the winning flag and puts them in the winning state.
	{
		gameState = GameStates.Winning;
		GameSecLeftRunning = false;
		player.Won();
		monsters = FindObjectsOfType(typeof(Monster)) as Monster[];
		foreach (Monster monster in monsters)
		{
			monster.Freeze();
		}

		movingWorldObjects = FindObjectsOfType(typeof(MovableWorldObject)) as MovableWorldObject[];
		foreach (MovableWorldObject movingWorldObject in movingWorldObjects)
		{
			movingWorldObject.Freeze();
		}

		if (winningFlag) { winningFlag.Freeze(); }

		Analytics.CustomEvent("LevelEnded", dict);
		gameUICanvas.GetComponent<Animator>().SetBool("isFadeOut", true);
		gameWonPanel.SetActive(true);
		gameWonPanel.GetComponent<Animator>().SetBool("isFadeIn", true);

		wonCoinsObtainedText.text = coinsObtainedThisLevel.ToString();
		wonCoinsAvailableText.text = coinsThisLevel.ToString();
		wonScoreText.text = scoreObtainedInLevel.ToString();
		wonGemsText.text = gameManager.gemsOwned.ToString("0000");
		GetGameWonShowStars();

		// Unlocks only when this is the furthest unlocked level, so replaying an earlier level
		// unlocks nothing.
		if (gameManager.levelsUnlocked == levelNumber)
		{
			gameManager.UnlockLevel();
		}
		gameManager.AddGame();
		gameManager.SetStarsLevel(levelNumber, starsEarned);

		gameSoundManager.Stop();
		gameSoundManager.Play("flagPulled");

		gameMusicManager.state = 2;
	}

	/// <summary>
	/// Stars from coins collected over coins available: 10 of 10 gives 3, 5 of 10 gives 2 (0.5), 4
	/// of 10 gives 1. With no coins available, 0/0 is NaN and gives 1 star.
	/// </summary>
	public void GetGameWonShowStars()
	{
		float ratio = (float)coinsObtainedThisLevel / (float)coinsThisLevel;
		if (ratio == 1)
		{
			starsEarned = 3;
		}
		else if (ratio >= 0.50f)
		{
			starsEarned = 2;
		}
		else
		{
			starsEarned = 1;
		}
	}

	/// <summary>
	/// Goes straight to WonScreen and freezes only movable objects and the flag, not monsters;
	/// unlike ReachedWinningFlag it neither stops nor plays sounds.
	/// </summary>
	public void BossDead()
	{
		bossAppeared = false;
		gameState = GameStates.WonScreen;
		GameSecLeftRunning = false;
		player.Won();

		movingWorldObjects = FindObjectsOfType(typeof(MovableWorldObject)) as MovableWorldObject[];
		foreach (MovableWorldObject movingWorldObject in movingWorldObjects)
		{
			movingWorldObject.Freeze();
		}

		if (winningFlag) { winningFlag.Freeze(); }

		Analytics.CustomEvent("LevelEnded", dict);
		gameUICanvas.GetComponent<Animator>().SetBool("isFadeOut", true);
		gameWonPanel.SetActive(true);
		gameWonPanel.GetComponent<Animator>().SetBool("isFadeIn", true);

		wonCoinsObtainedText.text = coinsObtainedThisLevel.ToString();
		wonCoinsAvailableText.text = coinsThisLevel.ToString();
		wonScoreText.text = scoreObtainedInLevel.ToString();
		wonGemsText.text = gameManager.gemsOwned.ToString("0000");
		GetGameWonShowStars();

		if (gameManager.levelsUnlocked == levelNumber)
		{
			gameManager.UnlockLevel();
		}
		gameManager.AddGame();
		gameManager.SetStarsLevel(levelNumber, starsEarned);
		gameMusicManager.state = 2;
	}

	public void OpenLink(string url)
	{
		if (gameManager.IsSoundEnabled)
		{
			audioSource.Play();
		}
		Application.OpenURL(url);
	}

	public void ViewAdPressed()
	{
		if (gameManager.IsSoundEnabled)
		{
			audioSource.Play();
		}
		adManager.ShowRewardedVideo();
	}

	/// <summary>
	/// In the session's first game (gamesPlayedSession at most 1), a random draw in 0 to 1 shows
	/// the interstitial when it is 0.075 or more, about 92.5% of the time. Later games show one if
	/// none has shown yet, otherwise only once 73.5 seconds have passed since the last.
	/// </summary>
	public void CheckInterstitial()
	{
		if (gameManager.gamesPlayedSession <= 1)
		{
			randNo = Random.Range(0f, 1f);
			if (randNo >= 0.075f)
			{
				adManager.ShowInterStitital();
				gameManager.secSinceLastInterstitial = 0f;
				gameManager.interstitialBefore = true;
			}
		}
		else
		{
			if (!gameManager.interstitialBefore)
			{
				adManager.ShowInterStitital();
				gameManager.secSinceLastInterstitial = 0f;
				gameManager.interstitialBefore = true;
			}
			else
			{
				if (gameManager.secSinceLastInterstitial >= 73.5f)
				{
					adManager.ShowInterStitital();
					gameManager.secSinceLastInterstitial = 0f;
				}
			}
		}
	}

	/// <summary>
	/// Forwarders that relay UI button presses and releases to the player controller.
	/// </summary>
	public void SetPlayerJumpButtonDown()
	{
		player.JumpButtonDown();
	}

	public void SetPlayerJumpButtonUp()
	{
		player.JumpButtonUp();
	}

	public void SetPlayerShootButtonDown()
	{
		player.ShootButtonDown();
	}

	public void SetPlayerShootButtonUp()
	{
		player.ShootButtonUp();
	}

	public void SetPlayerIsMoveLeft()
	{
		player.SetIsMoveLeft();
	}

	public void SetPlayerIsMoveRight()
	{
		player.SetIsMoveRight();
	}

	public void SetPlayerNotMoveLeft()
	{
		player.SetNotMoveLeft();
	}

	public void SetPlayerNotMoveRight()
	{
		player.SetNotMoveRight();
	}

	/// <summary>
	/// Animator parameter IDs, hashed once when the instance is created; they name the same
	/// parameters as strings such as "isFadeIn" used elsewhere in this class.
	/// </summary>
	public int isFading_hash = Animator.StringToHash("isFading");
	public int isHidden_hash = Animator.StringToHash("isHidden");
	public int isFadeIn_hash = Animator.StringToHash("isFadeIn");
	public int isFadeOut_hash = Animator.StringToHash("isFadeOut");
}
