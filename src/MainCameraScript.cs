/*
 * Runs the in-game HUD and menus from one camera component. In Start it subscribes to static
 * events from VictimAI, QuestManager and MainCharController, redraws the health, XP, score and
 * level widgets whenever those events fire, and unsubscribes in OnDestroy. Player progress is kept
 * in PlayerPrefs and read back on each update instead of being cached: level, XP, stat points,
 * stat levels, quest and rating counters, and the tutorial flag. Opening a window pauses the game
 * through Time.timeScale and closing it resumes, while an active tutorial blocks the stat and menu
 * screens. Level-ups and the WithAds restart and menu paths alternate between two ad components.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SimpleJSON;

public class MainCameraScript : MonoBehaviour
{
    /// <summary>
    /// Raised by restartGame and gotoMainMenu just before the scene changes, so subscribers can
    /// store the score first.
    /// </summary>
    public delegate void SaveScore();

	private GameObject ads;

	public static event SaveScore savePlayerScore;

    /// <summary>
    /// Raised once per burst of level-ups; hideLevelUpEffect follows three seconds of game time
    /// later from WaitAndHideEffect.
    /// </summary>
    public delegate void ShowLevelUpEffect();
    public static event ShowLevelUpEffect showLevelUpEffect;

    public delegate void HideLevelUpEffect();
    public static event HideLevelUpEffect hideLevelUpEffect;

    /// <summary>
    /// Pulsing highlight behind the stats button, shown while showNewAlert is set after a level-up.
    /// </summary>
    public Image statBtnUnderlay;
    public Text healthStats;
    /// <summary>
    /// Overlay that covers the missing part of the player health bar; its width grows as health
    /// drops.
    /// </summary>
    public RectTransform noHpRect;

    public GameObject menuOverlay;
    public GameObject menuBox;
    public GameObject winOverlay;
    public GameObject playerStatsSCreen;
    public GameObject joystick;

    public Text winScoreLabel;
    public Text scoreLabel;
    public Text levelLabel;
    public Text statPts;
    public Text healthLabel;
    public Text attackLabel;
    public Text speedLabel;
    public Text frontLevelLabel;

    /// <summary>
    /// Overlay that covers the unearned part of the XP bar, sized in incPlayerXp.
    /// </summary>
    public RectTransform noXpRect;

    public GameObject tutorialWindow;
    public Text tutoriaText;
    public GameObject tutorialBtnNext;

	public GameObject victimBar;
    public Text victimHealthStats;
    public RectTransform noVictimHpRect;
	
    public GameObject questDoneWindow;
    public Text questRewardXpLabel;

    public GameObject rateWindow;

    /// <summary>
    /// Tutorial pointers indexed by a tip's arrow index; showTip keeps at most one of them active.
    /// </summary>
    public GameObject[] arrows;
    public GameObject arrowsObject;

    public static bool isGameRunning;
    public static bool isVictimBarActive;

    private GameObject player;
	private float victimHeight = 27.9f;
	/// <summary>
	/// Full width of the victim health overlay, used when the victim has no health left.
	/// </summary>
	private float victimMaxWidth = 245.1f;
    private const float height = 40f;
	/// <summary>
	/// Full width of the player health overlay.
	/// </summary>
	private const float maxWidth = 212f;
    /// <summary>
    /// Full width of the XP overlay.
    /// </summary>
    private float xpOverlayMaxWidth = 215f;
    /// <summary>
    /// Set on level-up and cleared when the stat screen opens; Update shows and pulses the underlay
    /// while it is true.
    /// </summary>
    private bool showNewAlert;
    private bool isTutorialOn;

	/// <summary>
	/// XP needed to leave each level, indexed by level minus one, so level 1 needs 400 and level 29
	/// needs 35704; the 30 entries match the level cap of 30.
	/// </summary>
	private int[] xpArray = {400, 880, 1440, 2080, 2800, 3600, 4480, 5440, 6480, 7600, 8712, 9878, 11096, 12364, 13680, 15040, 
						    16442, 17884, 19364, 20880, 22428, 24006, 25612, 27244, 29000, 30576, 32270, 33980, 35704, 37440};
	
	private int level;
	private float xp;
    private bool isEffectShowing;

    //////////Const/////////

    const string QUEST_NUMBER_KEY = "questNumber";
    const string playerLevelKey = "playerLevel";
    const string playerXpKey = "playerXp";
    const string playerStatPtsKey = "playerStatPts";
    const string healthPtsKey = "healthPts";
    const string attackPtsKey = "attackPts";
    const string speedPtsKey = "speedPts";
    const string questNumberKey = "questNumber";
    const string tipKey = "tipKey";
    const string TIP_FILE_NAME = "tutorialTips";
    const string TIP_COUNT_KEY = "tipCount";
    const string TIP_PREFIX_KEY = "tip";
    const string TIP_TEXT_KEY = "text";
    const string TIP_ARROW_INDEX_KEY = "arrowIndex";
    const string IS_APP_RATED_KEY = "isAppRated";
    const string QUEST_ID_RATE = "questIdRate";
    const string IS_FIRST_RUN_KEY = "isFirstRun";

    class TutorialTip
    {
        public string TipText { get; set; }
        public int ArrowIndex { get; set; }

        public void print()
        {
            Debug.Log("Tip text: " + TipText);
            Debug.Log("Arrow index: " + ArrowIndex);
        }

    }
    ////////////////////////////


    TutorialTip[] tips;
    /// <summary>
    /// Index into tips; a currentArrowIndex of -1 means that no arrow is shown.
    /// </summary>
    int currenTipIndex = 0;
    int currentArrowIndex = -1;

    /// <summary>
    /// Direction of the underlay pulse: true while alpha falls, false while it rises.
    /// </summary>
    bool fadeOut = false;

    /// <summary>
    /// Expects the resource to hold tipCount plus keys tip1 to tipN, each with text and arrowIndex;
    /// the JSON keys start at one while the array starts at zero. Every loaded tip is logged
    /// afterwards.
    /// </summary>
    private void loadTips()
    {
        TextAsset tipJson = Resources.Load(TIP_FILE_NAME, typeof(TextAsset)) as TextAsset;
        JSONNode jsonNode = JSON.Parse(tipJson.ToString());
        int tipCount = jsonNode[TIP_COUNT_KEY].AsInt;
        tips= new TutorialTip[tipCount];

        for (int i = 0; i < tipCount; i++)
        {
            JSONNode tipNode = jsonNode[TIP_PREFIX_KEY + (i + 1)];
            TutorialTip tip = new TutorialTip();
            tip.TipText = tipNode[TIP_TEXT_KEY].Value;
            tip.ArrowIndex = tipNode[TIP_ARROW_INDEX_KEY].AsInt;

            tips[i] = tip;
        }

        printTips();
    }

    private void printTips()
    {
        for (int i = 0; i < tips.Length; i++)
        {
            tips[i].print();
        }
    }
	
	private void showVictimBar(GameObject victim)
	{
		victimBar.SetActive(true);
		updateBar(victim);
	}
	
	/// <summary>
	/// Spends one stat point on a stat that is capped at 10. For example, a stat of 9 with 2 points
	/// becomes 10 with 1 point, while a stat of 10 or a count of 0 points leaves everything
	/// unchanged. Both values are saved before the controller is told.
	/// </summary>
	private void incStat(string statKey)
	{
		int stat = PlayerPrefs.GetInt(statKey);
		int statPts = PlayerPrefs.GetInt(playerStatPtsKey);
		
		if (statPts > 0 && stat < 10)
		{
            stat++;
            statPts--;
			PlayerPrefs.SetInt(statKey, stat);	
			PlayerPrefs.SetInt(playerStatPtsKey, statPts);

            MainCharController ctrl = (MainCharController)player.GetComponent(typeof(MainCharController));
			
			// Only a health increase also redraws the health bar, because it changes the maximum
			// used in that bar.
			switch( statKey)
			{
			case healthPtsKey:
					ctrl.incMaxHealth();
					updatePlayerBar();
					break;
			case attackPtsKey:
					ctrl.incAttack();
					break;
			case speedPtsKey:
					ctrl.incSpeed();
					break;
			}
					
			updateLabels();
	
		}
	}
	
	private void updateIconLevel()
	{
		frontLevelLabel.text = PlayerPrefs.GetInt(playerLevelKey).ToString();
	}
	
	public void incHealth()
	{
		incStat(healthPtsKey);
	}
	
	public void incAttack()
	{
		incStat(attackPtsKey);
	}
	
	public void incSpeed()
	{
		incStat(speedPtsKey);
	}
	
	private void updateLabels()
	{
		healthLabel.text = PlayerPrefs.GetInt(healthPtsKey).ToString();
		attackLabel.text = PlayerPrefs.GetInt(attackPtsKey).ToString();
		speedLabel.text = PlayerPrefs.GetInt(speedPtsKey).ToString();
		statPts.text = PlayerPrefs.GetInt(playerStatPtsKey).ToString();		
	}

	/// <summary>
	/// Overlay width is the missing fraction times 245.1. For example, 30 of 120 health gives (1 −
	/// 0.25) × 245.1 ≈ 183.8, and full health gives 0.
	/// </summary>
	private void updateBar(GameObject victim)
	{
		VictimAI ai = (VictimAI)victim.GetComponent(typeof(VictimAI));
		float currentHealth = ai.getHealth();
		float maxHealth = ai.getMaxHealth();

		victimHealthStats.text = currentHealth + " / " + maxHealth;

		float width = (1.0f - currentHealth/maxHealth)*(victimMaxWidth);
		noVictimHpRect.sizeDelta = new Vector2(width,noVictimHpRect.sizeDelta.y);
	
    }

    /// <summary>
    /// A missing level key reads as 0. Raising it to 1 keeps xpArray[level − 1] in range for
    /// incPlayerXp and ratedDone.
    /// </summary>
    private void checkLevel()
    {
        int playerLevel = PlayerPrefs.GetInt(playerLevelKey);
        if (playerLevel == 0)
        {
            playerLevel = 1;
            PlayerPrefs.SetInt(playerLevelKey, playerLevel);
        }
    }
	
	public void showStatScreen()
	{
        if (!isTutorialOn)
        {
            pauseGame();
            menuOverlay.SetActive(true);
            playerStatsSCreen.SetActive(true);
            joystick.SetActive(false);
            showNewAlert = false;
            updateLabels();
        }
	}

    /// <summary>
    /// Pauses the game and shows the reward text exactly as passed in.
    /// </summary>
    public void showQuestFinishedWindow(string score)
    {
        pauseGame();
        menuOverlay.SetActive(true);
        questDoneWindow.SetActive(true);
        joystick.SetActive(false);

        questRewardXpLabel.text = score;
    }
	
	public void closeStatScreen()
	{
        resumeRunning();
		menuOverlay.SetActive(false);
		playerStatsSCreen.SetActive(false);
		joystick.SetActive(true);
	}

    private void registerLevelUp(int level)
    {

    }
	
	/// <summary>
	/// Adds XP, applies any level-ups, saves level and XP, and redraws the level labels and XP bar.
	/// XP is saved as an int, so any fraction is dropped. At level 30 XP is pinned to the last
	/// threshold. A gain of 0 only redraws, which Start relies on.
	/// </summary>
	private void incPlayerXp(int ammount)
	{
		int playerLevel = PlayerPrefs.GetInt(playerLevelKey);
        float playerXp = PlayerPrefs.GetInt(playerXpKey);
        float xpToLevelUp = xpArray[playerLevel - 1];

        if (playerLevel != 30)
        {
            playerXp += ammount;
            // One large gain can cross several levels, up to level 30. Each pass adds a level and a
            // stat point and carries the leftover XP forward. For example, at level 1 with 300 XP,
            // gaining 600 gives 900. That becomes level 2 with 500 XP, and the next target is 880.
            while (playerXp >= xpToLevelUp && playerLevel < 30)
            {
                playerLevel++;
                registerLevelUp(playerLevel);
				// Each level-up shows an ad. A stored flag of 0 picks the UniAd full-screen ad and
				// any other value picks the StartAppAd reward. The flag is then flipped so the
				// next ad uses the other component.
				int UnityVsStart = PlayerPrefs.GetInt("UniOrStar");
				Debug.Log ("WERBUNG");
				if(UnityVsStart == 0)
				{
					Debug.Log ("UNITY");
					ads.GetComponent<UniAd>().ShowAdFull();
				}
				else
				{
					Debug.Log ("STARTAPP");
					ads.GetComponent<StartAppAd>().ShowReward();
				}
				if(UnityVsStart == 0)
				{
					UnityVsStart = 1;
				}
				else
				{
					UnityVsStart = 0;
				}
				PlayerPrefs.SetInt("UniOrStar",UnityVsStart);
                // Stops several level-ups in one gain, or within three seconds, from starting
                // overlapping effects; the flag is cleared when the coroutine hides the effect.
                if (!isEffectShowing)
                {
                    isEffectShowing = true;
                    showLevelUpEffect();

                    StartCoroutine(WaitAndHideEffect(3.0f));
                    
                }

                showNewAlert = true;                

                int statsPts = PlayerPrefs.GetInt(playerStatPtsKey);
                statsPts++;
                PlayerPrefs.SetInt(playerStatPtsKey, statsPts);

                // Carries the leftover XP into the new level and moves on to that level's
                // threshold.
                playerXp -= xpToLevelUp;
                xpToLevelUp = xpArray[playerLevel - 1];

            }
        }
        else
        {
            // Pinning XP to the threshold makes the bar width 0, so the bar is drawn full.
            playerXp = xpToLevelUp;
        }

		levelLabel.text = playerLevel.ToString();
		
		PlayerPrefs.SetInt(playerLevelKey, playerLevel);
		PlayerPrefs.SetInt(playerXpKey, (int)playerXp);

        updateIconLevel();

		// For example, level 2 with 500 of 880 XP gives (1 − 0.568) × 215 ≈ 92.8.
		float width = (1.0f - playerXp/xpToLevelUp) * xpOverlayMaxWidth;
		noXpRect.sizeDelta = new Vector2(width, noXpRect.sizeDelta.y);
	}
	
	private void hideVictimBar()
	{
		victimBar.SetActive(false);
	}

    private void showEndGame(int score)
    {
        winOverlay.SetActive(true);
        menuOverlay.SetActive(true);
        winScoreLabel.text = score.ToString();
    }
	
	private void updatePlayerBar()
	{
		MainCharController ctrl = (MainCharController)player.GetComponent(typeof(MainCharController));
		float currentHealth = ctrl.getHealth();
		float maxHealth = ctrl.getMaxHealth();

		healthStats.text = currentHealth + " / " + maxHealth;

		// Same formula as the victim bar, with a full width of 212; 50 of 100 health gives 106.
		float width = (1.0f - currentHealth/maxHealth)*(maxWidth);
		noHpRect.sizeDelta = new Vector2(width,noHpRect.sizeDelta.y);
	}
	
	public void showMenuBtnAction()
	{
        if (!isTutorialOn)
        {
            pauseGame();
            menuOverlay.SetActive(true);
            menuBox.SetActive(true);
        }
	}

    public void hideMenuBtnAction()
    {
        resumeRunning();
        menuOverlay.SetActive(false);
        menuBox.SetActive(false);
    }

    /// <summary>
    /// Restoring timeScale restarts Update's fading and the WaitForSeconds coroutines, which stop
    /// while time is scaled to zero.
    /// </summary>
    private void resumeRunning()
    {
        Time.timeScale = 1.0f;
        isGameRunning = true;
    }

    /// <summary>
    /// With timeScale at 0, Time.deltaTime is 0, so the underlay pulse and the timed coroutines
    /// freeze until resumeRunning.
    /// </summary>
    private void pauseGame()
    {
        Time.timeScale = 0.0f;
        isGameRunning = false;
    }
	
	/// <summary>
	/// Uses the same alternating flag as level-ups, so ads keep alternating across both paths.
	/// </summary>
	public void restartWithAds()
	{
		int UnityVsStart = PlayerPrefs.GetInt("UniOrStar");
		Debug.Log ("WERBUNG");
		if(UnityVsStart == 0)
		{
			Debug.Log ("UNITY");
			ads.GetComponent<UniAd>().ShowAdFull();
		}
		else
		{
			Debug.Log ("STARTAPP");
			ads.GetComponent<StartAppAd>().ShowReward();
		}
		if(UnityVsStart == 0)
		{
			UnityVsStart = 1;
		}
		else
		{
			UnityVsStart = 0;
		}
		PlayerPrefs.SetInt("UniOrStar",UnityVsStart);
		restartGame ();
	}
    /// <summary>
    /// timeScale carries over scene loads, so resuming first keeps the reloaded scene from starting
    /// paused. The current scene is then reloaded.
    /// </summary>
    public void restartGame()
    {
        resumeRunning();
        savePlayerScore();
        Application.LoadLevel(Application.loadedLevel);
    }
	public void gotoMainMenuWithAds()
	{
		int UnityVsStart = PlayerPrefs.GetInt("UniOrStar");
		Debug.Log ("WERBUNG");
		if(UnityVsStart == 0)
		{
			Debug.Log ("UNITY");
			ads.GetComponent<UniAd>().ShowAdFull();
		}
		else
		{
			Debug.Log ("STARTAPP");
			ads.GetComponent<StartAppAd>().ShowReward();
		}
		if(UnityVsStart == 0)
		{
			UnityVsStart = 1;
		}
		else
		{
			UnityVsStart = 0;
		}
		PlayerPrefs.SetInt("UniOrStar",UnityVsStart);
		gotoMainMenu ();
	}
    /// <summary>
    /// Resets the nextLevel key and loads scene index 0.
    /// </summary>
    public void gotoMainMenu()
    {
        resumeRunning();
        savePlayerScore();
        PlayerPrefs.SetInt("nextLevel", 0);
        Application.LoadLevel(0);
    }
	
	private void updateScore(int score)
	{
		scoreLabel.text = score.ToString();
	}
	
	/// <summary>
	/// A missing soundOn key reads as 0, so audio stays paused until the key is set to a nonzero
	/// value.
	/// </summary>
	private void checkSound()
	{
		AudioListener.pause = (PlayerPrefs.GetInt("soundOn") == 0);
	}

    IEnumerator WaitAndHideEffect(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        hideLevelUpEffect();
        isEffectShowing = false;
    }

    IEnumerator WaitAndCheckTutorial(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        checkTutorial();
    }

    public void rateApp()
    {
        Application.OpenURL("http://itms-apps//itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_STORE_ID");
        ratedDone();
    }

    IEnumerator WaitAndCloseRateWindow(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        ratedDone();
    }

    /// <summary>
    /// The first call grants half of the current level's threshold. For example, at level 3 that is
    /// 0.5 × 1440 = 720 XP. Later calls only close the window and resume. WaitAndCloseRateWindow
    /// also ends here.
    /// </summary>
    private void ratedDone()
    {
        if (PlayerPrefs.GetInt(IS_APP_RATED_KEY) == 0)
        {
            PlayerPrefs.SetInt(IS_APP_RATED_KEY, 1);
            incPlayerXp((int)(0.5f * xpArray[PlayerPrefs.GetInt(playerLevelKey) - 1]));
        }

        rateWindow.SetActive(false);
        menuOverlay.SetActive(false);
        joystick.SetActive(true);

        resumeRunning();
    }

    /// <summary>
    /// Pushes the rating prompt three quests later. With the first-run value of 3, declining lifts
    /// the threshold to 6.
    /// </summary>
    public void rateLater()
    {
        int questId = PlayerPrefs.GetInt(QUEST_ID_RATE);
        questId += 3;
        PlayerPrefs.SetInt(QUEST_ID_RATE, questId);

        rateWindow.SetActive(false);
        menuOverlay.SetActive(false);
        joystick.SetActive(true);

        resumeRunning();
    }

	/// <summary>
	/// On first run the rating threshold is seeded with 3. checkLevel must run before
	/// incPlayerXp(0) so the threshold lookup gets a valid index. The tutorial check waits 0.3 s of
	/// game time.
	/// </summary>
	private void Start () 
	{
		ads = GameObject.Find ("Ads");
        if (PlayerPrefs.GetInt(IS_FIRST_RUN_KEY) == 0)
        {
            PlayerPrefs.SetInt(IS_FIRST_RUN_KEY, 1);
            PlayerPrefs.SetInt(QUEST_ID_RATE, 3);
        }

        statBtnUnderlay.gameObject.SetActive(false);

        checkLevel();

        player = GameObject.FindGameObjectWithTag("Player");
		// Every subscription made here is removed in OnDestroy.
		VictimAI.updVictimBar += new VictimAI.UpdVictimBarActtion (updateBar);
		VictimAI.incXp += new VictimAI.IncPlayerXp (incPlayerXp);

        QuestManager.incXp += new QuestManager.IncPlayerXp(incPlayerXp);
        QuestManager.showQuestDoneWindow += new QuestManager.ShowQuestDonewindow(showQuestFinishedWindow);

		MainCharController.updPlayerBar += new MainCharController.UpdPlayerBarActtion (updatePlayerBar);
		MainCharController.hideBar += new MainCharController.HideBarAction (hideVictimBar);
		MainCharController.showBar += new MainCharController.ShowBarAction (showVictimBar);
		MainCharController.updateScore += new MainCharController.UpdatePlayerScore (updateScore);
        MainCharController.showEndGame += new MainCharController.ShowEndGameScreen(showEndGame);
			
		hideVictimBar ();
		updatePlayerBar ();

		menuOverlay.SetActive(false);
		menuBox.SetActive(false);
		
		isGameRunning = true;
		isVictimBarActive = false;
		winOverlay.SetActive(false);

		updateLabels();
		checkSound();

		incPlayerXp(0);

        updateIconLevel();

        StartCoroutine(WaitAndCheckTutorial(0.3f));

        
	}

    /// <summary>
    /// Alpha bounces between 0.2 and 1 at one unit per second, so each sweep takes about 0.8 s. The
    /// direction is checked before the step is applied.
    /// </summary>
    private void checkUnderlayUpdate()
    {
        if (fadeOut)
        {
            if (statBtnUnderlay.color.a <= 0.2f)
            {
                fadeOut = false;
            }
        }

        if (!fadeOut)
        {
            if (statBtnUnderlay.color.a >= 1.0f)
            {
                fadeOut = true;
            }
        }

        if (fadeOut)
        {
            statBtnUnderlay.color = new Color(1.0f, 1.0f, 1.0f, statBtnUnderlay.color.a - Time.deltaTime);
        }
        else
        {
            statBtnUnderlay.color = new Color(1.0f, 1.0f, 1.0f, statBtnUnderlay.color.a + Time.deltaTime);
        }
    }
	
	// Update is called once per frame
	void Update () 
	{
        // The underlay is toggled every frame to follow showNewAlert.
        if (showNewAlert)
        {
            statBtnUnderlay.gameObject.SetActive(true);
            checkUnderlayUpdate();
        }
        else
        {
            statBtnUnderlay.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// Resets progress and sets tipKey to 0, so the next checkTutorial replays the tutorial. The
    /// rating and first-run keys are left as they are.
    /// </summary>
    private void clearStats()
    {
        PlayerPrefs.SetInt(playerLevelKey, 0);
        PlayerPrefs.SetInt(playerXpKey, 0);
        PlayerPrefs.SetInt(playerStatPtsKey, 0);
        PlayerPrefs.SetInt(healthPtsKey, 0);
        PlayerPrefs.SetInt(attackPtsKey, 0);
        PlayerPrefs.SetInt(speedPtsKey, 0);
        PlayerPrefs.SetInt(QUEST_NUMBER_KEY, 0);
        PlayerPrefs.SetInt(tipKey, 0);
    }


    private void showRateWindow()
    {
        pauseGame();
        menuOverlay.SetActive(true);
        rateWindow.SetActive(true);
        joystick.SetActive(false);
    }

    /// <summary>
    /// Resumes the game first; the rating window may then pause it again if the app is unrated and
    /// the quest number has reached the threshold.
    /// </summary>
    public void hideQuestFinishedWindow()
    {
        
        menuOverlay.SetActive(false);
        questDoneWindow.SetActive(false);
        joystick.SetActive(true);
        resumeRunning();

        if (PlayerPrefs.GetInt(IS_APP_RATED_KEY) == 0)
        {
            int currentQuestNumber = PlayerPrefs.GetInt(QUEST_NUMBER_KEY);
            int rateId = PlayerPrefs.GetInt(QUEST_ID_RATE);

            if (currentQuestNumber >= rateId)
            {
                showRateWindow();
            }
        }
       
    }

    /// <summary>
    /// Loads the tips and shows the tip at currenTipIndex. While isTutorialOn is set, the stat and
    /// menu buttons do nothing.
    /// </summary>
    private void startTutorial()
    {
        loadTips();
        joystick.SetActive(false);
        tutorialWindow.SetActive(true);
        isTutorialOn = true;
        showTip();
    }

    /// <summary>
    /// Hides the current arrow and sets tipKey to 1, so checkTutorial skips the tutorial from then
    /// on.
    /// </summary>
    public void endTutorial()
    {
        Debug.Log("BLALBALSDKFDHSFSAGHF");
        joystick.SetActive(true);
        tutorialWindow.SetActive(false);
        isTutorialOn = false;
        if (currentArrowIndex >= 0)
        {
            arrows[currentArrowIndex].SetActive(false);
        }
        PlayerPrefs.SetInt(tipKey, 1);
    }

    /// <summary>
    /// Arrows are toggled only when the index changes, so consecutive tips can share one arrow. A
    /// negative index shows no arrow.
    /// </summary>
    private void showTip()
    {
        TutorialTip currentTip = tips[currenTipIndex];
        tutoriaText.text = currentTip.TipText;
        int newArrowIndex = currentTip.ArrowIndex;

        if (newArrowIndex != currentArrowIndex)
        {
            if (currentArrowIndex >= 0)
            {
                arrows[currentArrowIndex].SetActive(false);
            }
            currentArrowIndex = newArrowIndex;
            if (currentArrowIndex >= 0)
            {
                arrows[currentArrowIndex].SetActive(true);
            }
        }
    }

    /// <summary>
    /// On the last tip the Next button is hidden; stepping past the end calls endTutorial.
    /// </summary>
    public void nextTip()
    {
        currenTipIndex++;

        if (currenTipIndex < tips.Length)
        {
            showTip();
            if (currenTipIndex == tips.Length - 1)
            {
                tutorialBtnNext.SetActive(false);
            }
        }
        else
        {
            endTutorial();
        }
    }

    /// <summary>
    /// Starts the tutorial only while tipKey is still 0, which is its state before any tutorial has
    /// ended.
    /// </summary>
    public void checkTutorial()
    {
        int tipCheck = PlayerPrefs.GetInt(tipKey);
        if (tipCheck == 0)
        {
            startTutorial();
        }
    }

    /// <summary>
    /// The static events outlive this component, for example across the reload in restartGame.
    /// Removing a new delegate instance works because delegate removal matches by target and
    /// method.
    /// </summary>
    void OnDestroy()
    {
        VictimAI.updVictimBar -= new VictimAI.UpdVictimBarActtion(updateBar);
        VictimAI.incXp -= new VictimAI.IncPlayerXp(incPlayerXp);

        QuestManager.incXp -= new QuestManager.IncPlayerXp(incPlayerXp);
        QuestManager.showQuestDoneWindow -= new QuestManager.ShowQuestDonewindow(showQuestFinishedWindow);

        MainCharController.updPlayerBar -= new MainCharController.UpdPlayerBarActtion(updatePlayerBar);
        MainCharController.hideBar -= new MainCharController.HideBarAction(hideVictimBar);
        MainCharController.showBar -= new MainCharController.ShowBarAction(showVictimBar);
        MainCharController.updateScore -= new MainCharController.UpdatePlayerScore(updateScore);
        MainCharController.showEndGame -= new MainCharController.ShowEndGameScreen(showEndGame);
    }

}
