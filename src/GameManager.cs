/*
 * Drives the menu flow and the in-game wave cycle of one scene. Unity callbacks and UI button
 * handlers switch panels on and off through the null-tolerant Open and Close helpers, and
 * coroutines add the timed pauses between steps. A chosen level goes from the shop panel to a
 * loading screen and a typed briefing, then On_Start loads that level's scene; inside play,
 * WaveCome activates a wave object, and OneWaveClear or OnFailed later fill the result labels.
 * Player control is switched by calling OnDisable and OnEnable directly, and m_PlayerIsDisabled
 * records which state applies. Progress, mute, sensor and menu state live in the static
 * GlobalSettingInfo, whose Level property reads and writes PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
		/// <summary>
		/// One GameObject per wave, indexed by wave number minus one, so WaveCome(3) activates
		/// Wave[2]; the array needs an entry for every wave number that can reach WaveCome.
		/// </summary>
		public GameObject[] Wave;
		public GameObject Player;
		/// <summary>
		/// Time.time at wave activation; OneWaveClear and OnFailed subtract it from the current
		/// time and truncate to whole seconds for the time labels, so 47.8 s shows as "Time: 47 s".
		/// </summary>
		private float	currentWaveStartTime;
		private float	waveClearedTime;
		private float	bonusPoints = 0;
		private bool	waveCleared = false;
	
		/// <summary>
		/// 1-based wave or level number. It picks the Wave entry, the briefing text and sprite, the
		/// scene index in On_Start (currentWave + 1) and the number on the result labels.
		/// </summary>
		private int currentWave = 1;
		public Texture healthbarHat;
		public Texture healthbarBG;
	
		/// <summary>
		/// Assigned in Awake, so it refers to the last GameManager that woke.
		/// </summary>
		public static GameManager instance;
		public string m_MainMenuImageName = "mainmenuscreen";
		public string m_ShopPanelImagName = "shopscreen";
		public GameObject m_MainMenuPanel;														/* reference to the Main Menu Panel */
		public GameObject m_ShopPanel;															/* reference to the Upgrades Panel */
		public GameObject m_OnGamePanel;															/* reference to the in game Panel */
		public GameObject m_ConfirmQuitPanel;															
		public GameObject m_PausePanel;
		public GameObject[] m_QuitPanelObjects;													
		public UILabel m_LabelAmmo;
		public UITexture m_ScreenImage;
		public GameObject m_LogoMark;
		public GameObject m_CompleteWavePanel;														/* reference to the Complete Wave Panel */
		public GameObject m_FailedPanel;
		public GameObject m_NextPanel;
		public GameObject m_NextPanel2;
		public GameObject m_ReplayPanel;
		public GameObject m_StoryPanel;
		public GameObject m_MainStoryPanel;
	
		public GameObject m_Typist;
		public GameObject m_WholeGameMission;
		public string urlMoreIOS = "http://";													/* Apple applications link */
		public string urlRateIOS = "http://";
		public string urlMoreAndroid = "http://";												/* Google Play applications link */
		public string urlRateAndroid = "http://"; 
		private bool m_TimePassed;
		private bool m_removedTAScript = false;
		/// <summary>
		/// Fetched from Player in Start; every method that touches health, ammo or pause through it
		/// relies on Start having run first.
		/// </summary>
		private vp_FPPlayerEventHandler 	m_Player;
		private bool OnGoingCleard = true;
		private bool	doingPlayButton = false;												/* lockey the play button, make no response when clicking it continously */
		private vp_SimpleInventory inventory;
		
		
		/// <summary>
		/// Amount passed to AddAmmo for each weapon in SupplyAmmo; OnPressed_Next sets it to 1000
		/// before using it.
		/// </summary>
		public int AmmoIncluded = 999;
	
		[HideInInspector]
		public bool	mute = false;																/* mute on/off */
		[HideInInspector]
		public bool	pause = false;
		[HideInInspector]
		public float fxscale = 1, fyscale = 1;
		private bool dead = false;	
	
		public string InventroyName;																/* name of the ammo belongs to */
		
		public RadarSystem m_radar;
		public TouchController tc;
		public vp_FPCamera m_Camera;
		public vp_FPInput m_Inputer;
		public vp_SimpleCrosshair m_crosshair;
	
		/// <summary>
		/// when the complete wave panel is on, disable player's input, so the player can't destroy the balloon when 
		/// he/she presses the fire button
		/// </summary>
		private bool m_PlayerIsDisabled = false;												/* for disable and enable the controller */
		[HideInInspector]
		public bool m_PlayerIsDead = false;
	

		
		#region Buttons
		public UIButton m_SoundButton;
		public UIButton m_SoundButton2;
		public UIButton[] levels;																/* contains all level buttons */
	
		/// <summary>
		/// Seconds TypeSoundStop waits before silencing the typing sound. OnFromSelectToBrief sets
		/// it to 10 for waves 1 to 6; its default branch leaves it unchanged.
		/// </summary>
		private float typingDelayTime;															/* delay in the Starting Intro Story */
	
	#endregion
	
	#region Labels	
	
		public UILabel healthLabel;
		
		public UISprite briefTitle;																/* 1st story title */
		public UISprite briefTitle2;															/* Next story title */
		public UILabel briefLabel2;																/* Next story label */

		public UILabel[] scoreLabels;															/* failed and success panel 2nd level score */
		public UILabel[] killLabels;															/* failed and success panel 2nd level kill count */
		public UILabel[] ammoLabels;															/* failed and success panel 2nd level ammo */
		public UILabel[] timeLabels;															/* failed and success panel 2nd level time */
		public UILabel[] levelLabels;															/* failed and success panel 2nd level level number */
	
		private bool	ammo = false;															/* ammo equip or not */
		/// <summary>
		/// Kills on the result labels are totalEnemyCount minus enemiesCount, so 7 enemies with 2
		/// remaining shows "Kills: 5".
		/// </summary>
		private	int		totalEnemyCount;														/* total number of enemies of the wave */
		private int		enemiesCount;															/* total number of enemies remaining of the wave */
	
		private float	elapsedTime;															/* elapsed time of the wave */
	#endregion
	
		public GameObject TipLabel;																/* Tip instruction for using the sight */
		
		/// <summary>
		/// With goingToGame, forms the auto-start timer in Update: OnFromSelectToBrief stores
		/// Time.time here, and once more than 40 seconds pass, On_Start loads the level.
		/// On_PlayToStory cancels it.
		/// </summary>
		private float timeTemp = 0;																/* a temporary float for timing */
		private bool goingToGame = false;														/* flag for stating moving to play area */
		public GameObject WholeMissionPanel;													
		/// <summary>
		/// Set by On_PlayToStory and cleared by OnPlayToBrief. TypeSoundStop1 checks it, so the
		/// automatic move to level select after the mission story only happens if the player has
		/// not already left the story.
		/// </summary>
		private bool skipButtonPressed = false;													
		public GameObject loadingScreen;														/* loading screen gameobject */
	
	#region levelBriefingText
		/// <summary>
		/// Briefing text for waves 1 to 6, read at index wave minus one; other wave numbers fall
		/// back to entry 0.
		/// </summary>
		private string[] texts  = new string[] {  " In this mission player will have to destroy 2 aircrafts which will be coming towards the base. Player will have to aim perfectly and destroy them as soon as possible as they will be attacking the player with missiles.",
			  									  " In this mission player will have to destroy 3 aircrafts which will be coming towards the base. Player will have to aim perfectly and destroy them as soon as possible as they will be attacking the player with missiles.",
												  " In this mission player will have to destroy 3 aircrafts and 2 helicopters which will be coming towards the base. Player will have to aim perfectly and destroy them as soon as possible as they will be attacking the player with missiles.",
												  " In this mission player will have to destroy 4 aircrafts and 3 helicopters which will be coming towards the base. Player will have to aim perfectly and destroy them as soon as possible as they will be attacking the player with missiles.",
												  " Lots of war materials are residing in the station. 10 bombers are covering over the sky. Shoot them down in 5 minutes. The war materials are highly explosive, so if you fail, the whole station will go down in ashes.",
												  " Lots of war materials are residing in the station. 15 bombers are covering over the sky. Shoot them down in 5 minutes. The war materials are highly explosive, so if you fail, the whole station will go down in ashes."};
	#endregion
	#region MonoBehaviour Functions
	/// <summary>
	/// disable the controller
	/// </summary>
	void OnDisable()
	{
		// Besides Unity calling it when the component is disabled, gameplay code calls this
		// directly to take control away. Each controller is null-checked so unassigned ones are
		// skipped, and the flag set at the end lets callers avoid disabling twice.
		if (m_radar != null)
		{
			m_radar.enabled = false;
		}
		if (tc != null)
		{
			tc.enabled = false;
		}
		if (m_Camera != null)
		{
			m_Camera.enabled = false;
		}
		if (m_Inputer != null)
		{
			m_Inputer.AllowGameplayInput = false;
		}
		m_PlayerIsDisabled = true;
	}
	/// <summary>
	/// Enable the controller
	/// </summary>
	void OnEnable()
	{
		// Mirror of OnDisable; WaitOnGame calls it last, after the in-game panel is open, to hand
		// control back.
		if (m_radar != null)
		{
			m_radar.enabled = true;
		}
		if (tc != null)
		{
			tc.enabled = true;
		}
		if (m_Camera != null)
		{
			m_Camera.enabled = true;
		}
		if (m_Inputer != null)
		{
			m_Inputer.AllowGameplayInput = true;
		}
		m_PlayerIsDisabled = false;
	}
	#endregion


    /// <summary>
    /// The parameter shadows the field of the same name, so callers pass the wave explicitly. It
    /// activates the wave, stamps its start time, and makes sure each hoMove enemy has an enabled
    /// enemyHealthBar.
    /// </summary>
    public void WaveCome(int currentWave)
	{
		Wave[currentWave-1].SetActive(true);
		currentWaveStartTime = Time.time;
		waveCleared = false;
		// Collected after SetActive(true), because GetComponentsInChildren without arguments skips
		// inactive objects.
		hoMove[] enemies = Wave[currentWave-1].GetComponentsInChildren<hoMove>();
		foreach (hoMove enemy in enemies)
        {
            GameObject objInList = enemy.gameObject;
            enemyHealthBar healthBar = objInList.GetComponent<enemyHealthBar>();
            // Adds a health bar where none exists; otherwise it re-enables one that was disabled
            // earlier.
            if (healthBar == null)
            {
                objInList.AddComponent<enemyHealthBar>();
            }
            else
            {
                healthBar.enabled = true;
            }
        }
	}

	/// <summary>
	/// Runs after a wave is cleared. It measures the wave time, waits 1 s, takes control away,
	/// shows the complete panel for 2 s if assigned, and waits 2 s more. Then it shows the next
	/// panel with filled result labels and unlocks the following level.
	/// </summary>
	IEnumerator OneWaveClear()
	{
        
		waveClearedTime = Time.time;
		elapsedTime = waveClearedTime - currentWaveStartTime;
		// waveClearedTime is only needed for the subtraction above, so it is cleared straight
		// away.
		waveClearedTime = 0;
        
        
		yield return new WaitForSeconds (1);
        OnDisable();
  
		if (m_CompleteWavePanel != null)
		{
			Open(m_CompleteWavePanel);
			yield return new WaitForSeconds(2);
			Close(m_CompleteWavePanel);
		}

		yield return new WaitForSeconds(2);

		// Wave cleared
       
		Open(m_LogoMark);
		Open(m_NextPanel);
		Close(m_OnGamePanel);

		int kills = totalEnemyCount - enemiesCount;
		// The success and failure panels each carry one label of each kind, so every label array
		// needs at least two entries, and both get the same text.
		for (int i = 0; i < 2; i++)
		{
			ammoLabels[i].text		= "Ammo: " + m_Player.CurrentWeaponAmmoCount.Get();
			scoreLabels[i].text		= "Score: " + ScoreManager.instance.currentPoints;
			killLabels[i].text		= "Kills: " + kills;
			timeLabels[i].text		= "Time: " + ((int)(elapsedTime)).ToString() + " s";
			levelLabels[i].text		= "Level " + currentWave;
		}

		// Only raises saved progress. Clearing wave 2 with Level 2 saves 3, while clearing wave 1
		// with Level 4 leaves it alone. Reading Level also refreshes GlobalSettingInfo.currentWave
		// from PlayerPrefs.
		if (currentWave >= GlobalSettingInfo.Level)
		{
			GlobalSettingInfo.Level = currentWave + 1;
		}

	}

	public void OnAllWavesClear()
	{
	}

	/// <summary>
	/// Failure counterpart of OneWaveClear, with the same 1 s, 2 s and 2 s timing. It also restores
	/// the time scale, clears the red damage flash, pauses the player and opens the replay panel
	/// instead of the next panel.
	/// </summary>
	public IEnumerator OnFailed()
	{
		m_PlayerIsDead = true;
		// Measured before the waits, so the 5 s of panel delays do not count toward the shown
		// time.
		elapsedTime		= Time.time - currentWaveStartTime;
        
		yield return new WaitForSeconds(1);
        OnDisable();
		
  
		if (m_FailedPanel != null)
		{
			Open (m_FailedPanel);
			yield return new WaitForSeconds(2);
			Close(m_FailedPanel);
		}

		yield return new WaitForSeconds(2);
		
		vp_TimeUtility.TimeScale = 1;
		m_Player.HUDDamageFlash.Send(0f);						// reset the player's screen red shade
		m_Player.Pause.Set (true);
		Open (m_ReplayPanel);
		Close(m_OnGamePanel);
		
		int kills = totalEnemyCount - enemiesCount;
		for (int i = 0; i < 2; i++)
		{
			ammoLabels[i].text		= "Ammo: " + m_Player.CurrentWeaponAmmoCount.Get();
			scoreLabels[i].text		= "Score: " + ScoreManager.instance.currentPoints;
			killLabels[i].text		= "Kills: " + kills;
			timeLabels[i].text		= "Time: " + ((int)(elapsedTime)).ToString() + " s";
			levelLabels[i].text		= "Level " + currentWave;
		}
		
		Open(m_LogoMark);
		// Cleared only after the score labels are filled, so they still show the points earned in
		// the failed attempt.
		ScoreManager.instance.currentPoints = 0;
	}



	#region BUTTONS CALLBACK

	/// <summary>
	/// Play again callBack from replay panel button
	/// </summary>
	public void On_Replay()
	{
		// Records the current wave in UserSelected before loading the scene at build index 1.
		GlobalSettingInfo.UserSelected = currentWave;
		Application.LoadLevel(1);
	}

	/// <summary>
	/// Next callback from panels' buttons
	/// </summary>
	public void On_Next()
	{
		// Incremented before the brief is chosen, so from wave 2 the panel shows wave 3's text and
		// "Level3" sprite. Past 6 it returns with currentWave at 7, which also makes Update return
		// early from then on.
		currentWave++;
		if (currentWave > 6)
			return;
		// hide the first panel, in replay mode, no first panel will ever show
		Close(m_NextPanel);
		// show the panel2
		Open(m_NextPanel2);
		Open(m_Typist);
		switch (currentWave)
		{
		case 1:
			briefLabel2.text		= texts[0];
			briefTitle2.spriteName	= "Level1";
			break;
		case 2:
			briefLabel2.text		= texts[1];
			briefTitle2.spriteName	= "Level2";
			break;
		case 3:
			briefLabel2.text		= texts[2];
			briefTitle2.spriteName	= "Level3";
			break;
		case 4:
			briefLabel2.text		= texts[3];
			briefTitle2.spriteName	= "Level4";
			break;
		case 5:
			briefLabel2.text		= texts[4];
			briefTitle2.spriteName	= "Level5";
			break;
		case 6:
			briefLabel2.text		= texts[5];
			briefTitle2.spriteName	= "Level6";
			break;
		default:
			briefLabel2.text		= texts[0];
			briefTitle2.spriteName	= "Level7";
			break;
		}
	}
	
	/// <summary>
	/// callback from panel2 fired button
	/// </summary>
	public void OnPressed_Next()
	{
		// Restores full health and ammo before starting the wave that On_Next selected; the health
		// label is written directly to match.
		m_Player.Health.Set(100f);
		healthLabel.text = "100";


		AmmoIncluded = 1000;
		m_Player.CurrentWeaponAmmoCount.Set(AmmoIncluded);
		m_Player.AddAmmo.Try(new object[] { "4Gatlinggun", AmmoIncluded });

		
		// WaitOnGame runs 0.3 s later and restores control only after the wave is already active.
		WaveCome(currentWave);
		OnGoingCleard = false;
		StartCoroutine(WaitOnGame(0.3f));

		if (m_Player.Pause.Get ())
		{
			m_Player.Pause.Set (false);
		}
	}

	/// <summary>
	/// callback from Panel back button, go back to main menu
	/// </summary>
	public void OnPressed_BackToMainMenuFromShop()
	{
		// An ad is shown unless the RemoveAds preference holds exactly the string "true"; a
		// missing key returns an empty string, which does not match.
		if (!PlayerPrefs.GetString("RemoveAds").Equals("true"))
		{
			ConsoliAds.Instance.ShowAd(0);
			
		}
		
		// GameObject.Find only returns active objects, so this only removes the typewriter when
		// the mission story label is showing; removing it stops any unfinished typing.
		if (GameObject.Find("UI Root/Camera/WholeMission/offset/WholeStoryLabel") != null)
		{
			Destroy(GameObject.Find("UI Root/Camera/WholeMission/offset/WholeStoryLabel").GetComponent<TypewriterEffect>());
			GameObject.Find("TypewriteSound").GetComponent<AudioSource>().Stop();
		}
		
		GlobalSettingInfo.mainMenuState = GlobalSettingInfo.MainMenuState.mainmenu;
		GlobalSettingInfo.IsPlaying = false;
		Close (WholeMissionPanel);
		Close (m_ShopPanel);
		Close (m_PausePanel);
		Close (m_ReplayPanel);
		Close (m_Typist);
		Close (m_StoryPanel);
		Close (m_NextPanel);
		Close (m_NextPanel2);
		Close (m_OnGamePanel);
		Close (m_LogoMark);
		// Puts the main menu backdrop back, loaded from Resources by name.
		m_ScreenImage.mainTexture = (Texture)Resources.Load (m_MainMenuImageName, typeof(Texture));
		m_MainMenuPanel.SetActive(true);
		GlobalSettingInfo.mainMenuState = GlobalSettingInfo.MainMenuState.mainmenu;
		
	}

	/// <summary>
	/// callback fired from panel3 button
	/// </summary>
	public void OnPressed_Pause()
	{
		// Input is only switched off if it is still on, keeping m_PlayerIsDisabled accurate;
		// On_Resume undoes this through WaitOnGame.
		m_Player.Pause.Set (true);
		if (!m_PlayerIsDisabled)
			OnDisable();
		
		Close(m_OnGamePanel);
		Open (m_LogoMark);
		Open (m_PausePanel);
		Close (TipLabel);
	}

	/// <summary>
	/// NA function for real game
	/// </summary>
	public void OnPressed_BackTo()
	{
	}
	

	

	public void OnPressed_Buy()
	{
	}

	public void OnPressed_Replenish()
	{
	}

	/// <summary>
	/// Callback from main menu panel
	/// </summary>
	public void OnPressed_Play()
	{
		Close (m_MainMenuPanel);
		Open (m_LogoMark);
		if (!m_PlayerIsDisabled)
			OnDisable();
		// Swaps the backdrop to the shop image before the shop panel opens.
		m_ScreenImage.mainTexture = (Texture)Resources.Load (m_ShopPanelImagName, typeof(Texture));
		Open (m_ShopPanel);
	}

	public void OnPressed_GameStart()
	{
		// Same start sequence as OnPressed_Next, but without resetting health or ammo and with a
		// 0.5 s delay.
		WaveCome(currentWave);
		OnGoingCleard = false;
		StartCoroutine(WaitOnGame(0.5f));
		m_Player.Pause.Set(false);
	}
		
	/// <summary>
	/// Shared by the start, next and resume paths. After t seconds it clears the backdrop, closes
	/// every menu panel and the typist, opens the in-game panel, and re-enables control last.
	/// </summary>
	IEnumerator WaitOnGame(float t)
	{
		yield return new WaitForSeconds(t);
		m_ScreenImage.mainTexture = null;
		Close (m_LogoMark);
		Close (m_ShopPanel);
		Close (m_PausePanel);
		Close (m_NextPanel);
		Close(m_MainMenuPanel);
		Close(m_NextPanel2);
		Close(m_Typist);
		Open (m_OnGamePanel);
		OnEnable();
	}

	/// <summary>
	/// Callback from shop panel
	/// </summary>
	public void OnPressed_Shop()
	{
		
	}
		
	/// <summary>
	/// Sound button callback from main menu
	/// </summary>
	public void OnPressed_Sound()
	{
		// Flips the stored mute flag, then applies it. The pressed sprite is always the opposite
		// of the normal one, so the button previews the state a press will give. Only
		// m_SoundButton is updated.
		mute = GlobalSettingInfo.Mute;
		if(mute)
			mute = false;
		else
			mute = true;
		GlobalSettingInfo.Mute = mute;

		
		if(mute)
		{
			m_SoundButton.GetComponent<UIButton>().normalSprite = "Sounds_2";
			m_SoundButton.GetComponent<UIButton>().pressedSprite = "Sounds_1";
			// AudioListener.volume is global, so 0 silences all audio in the game.
			AudioListener.volume = 0;
		}
		else
		{
			m_SoundButton.GetComponent<UIButton>().normalSprite = "Sounds_1";
			m_SoundButton.GetComponent<UIButton>().pressedSprite = "Sounds_2";
			AudioListener.volume = 1;
		}
	}
		
	/// <summary>
	/// Callback from main menu panel
	/// </summary>
	public void OnPressed_More()
	{
		Application.OpenURL ( urlMoreAndroid );
	}
	
	/// <summary>
	/// privacy policy
	/// </summary>
	public void OnPressed_Privacy()
	{
		
		Application.OpenURL("http://www.gamestudio.example/privacy-policy.php"); 
	}
		
	/// <summary>
	/// Callback from main menu panel
	/// </summary>
	public void OnPressed_Rate()
	{
		Application.OpenURL ( urlRateAndroid );
	}



	/// <summary>
	/// Callback from main menu panel
	/// </summary>
	public void OnPressed_Quit()
	{
		GlobalSettingInfo.mainMenuState = GlobalSettingInfo.MainMenuState.quit;
		Close (m_MainMenuPanel);
		Open (m_LogoMark);
		Open (m_ConfirmQuitPanel);
	}
		
	public void OnPressed_ConfirmYes()
	{
		
		Application.Quit();
	}
		
	public void OnPressed_ConfirmNo()
	{
		GlobalSettingInfo.mainMenuState = GlobalSettingInfo.MainMenuState.mainmenu;
		Close (m_ConfirmQuitPanel);
		Close (m_LogoMark);
		Open(m_MainMenuPanel);
		
	}
		
		
	/// <summary>
	/// The null check lets any panel field be left unassigned; Unity's bool conversion also treats
	/// destroyed objects as missing.
	/// </summary>
	private void Open( GameObject windowPanel )
	{
		if( windowPanel )
			windowPanel.SetActive( true );

	}
	
	private void Close( GameObject window )
	{
		if( window )
		{
			window.SetActive( false );
		}
	}
		
	/// <summary>
	/// Hides the given panel after waitTime. m_TimePassed stays false while waiting, and
	/// doingPlayButton is cleared at the end.
	/// </summary>
	IEnumerator WaitAndInactive( float waitTime, GameObject windowPanel )
	{
		// Sets the timer to false while waiting for wait time
		m_TimePassed = false;
		yield return new WaitForSeconds( waitTime );

		// Sets the timer to true to disable the window
		m_TimePassed = true;
		// rebuilt doing play button
		doingPlayButton = false;
		if(windowPanel != null)
			windowPanel.SetActive( false );

	}

	/// <summary>
	/// Same timing as the overload above, without a panel to hide.
	/// </summary>
	IEnumerator WaitAndInactive( float waitTime )
	{
		// Sets the timer to false while waiting for wait time
		m_TimePassed = false;
		yield return new WaitForSeconds( waitTime );
		// Sets the timer to true to disable the window
		m_TimePassed = true;
	}

	IEnumerator Wait( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );		
	}

	/// <summary>
	/// Tops up two weapons by name, AmmoIncluded each; InventroyName is left holding the second
	/// name.
	/// </summary>
	public void SupplyAmmo()
	{
		InventroyName = "3Machinegun";
		m_Player.AddAmmo.Try(new object[] { InventroyName, AmmoIncluded });
		
		InventroyName = "4Gatlinggun";
		m_Player.AddAmmo.Try(new object[] { InventroyName, AmmoIncluded });

	}

	public void replenishHealth()
	{
		
		m_Player.Health.Set(100f);
	}

	/// <summary>
	/// Reached from the skip button, from Escape during the briefing, or automatically after the
	/// mission story. It silences typing and removes both typewriter effects. It sets
	/// skipButtonPressed so a pending TypeSoundStop1 does not trigger this again, then shows the
	/// level select panel.
	/// </summary>
	public void On_PlayToStory()
	{
		GlobalSettingInfo.mainMenuState = GlobalSettingInfo.MainMenuState.levelselect;
		
		GameObject.Find("TypewriteSound").GetComponent<AudioSource>().Stop();
		if (GameObject.Find("UI Root/Camera/BriefPanel/offset/Story Label") != null)
		{
			Destroy(GameObject.Find("UI Root/Camera/BriefPanel/offset/Story Label").GetComponent<TypewriterEffect>());
		}
		
		if (GameObject.Find("UI Root/Camera/WholeMission/offset/WholeStoryLabel") != null)
		{
			Destroy(GameObject.Find("UI Root/Camera/WholeMission/offset/WholeStoryLabel").GetComponent<TypewriterEffect>());
		}
		skipButtonPressed = true;
		
		Close (WholeMissionPanel);
		Close (m_MainMenuPanel);
		Close(m_StoryPanel);
		Close(m_NextPanel);
		Close(m_NextPanel2);
		Close(m_Typist);

		Open (m_ShopPanel);
		Open (m_LogoMark);
		int level = GlobalSettingInfo.Level;
		// Disables level buttons from 6 downward and stops at the first unlocked one. With Level
		// 3, levels[5], levels[4] and levels[3] are disabled, and buttons at or below the saved
		// level are not touched.
		for (int i = 6; i > 0; i--)
		{
			if (level < i)
			{
				levels[i-1].state = UIButtonColor.State.Disabled;
			}
			else
				break;
			
		}
		// Cancels the 40 second auto-start timer checked in Update.
		timeTemp = 0;
		goingToGame = false;

	}
	
	/// <summary>
	/// Opens the mission story. It shows the loading screen, starts LoadingScreenAppear, and clears
	/// skipButtonPressed so the story's automatic move to level select is armed again.
	/// </summary>
	public void OnPlayToBrief()

	{

		if (!PlayerPrefs.GetString("RemoveAds").Equals("true"))
		{
			
			ConsoliAds.Instance.ShowAd(1);
			ConsoliAds.Instance.hideAdmobBanner();
		}
		
		loadingScreen.SetActive(true);
		skipButtonPressed = false;
		StartCoroutine("LoadingScreenAppear");
		GlobalSettingInfo.mainMenuState = GlobalSettingInfo.MainMenuState.levelselect;
		Close(m_MainMenuPanel);
		Open(WholeMissionPanel);
	}
	
	/// <summary>
	/// After 5 s it hides the loading screen, sets the story text, starts the typing sound and
	/// typewriter effect at 20 characters per second, and starts TypeSoundStop1.
	/// </summary>
	IEnumerator LoadingScreenAppear()
	{
		yield return new WaitForSeconds(5);
		loadingScreen.SetActive(false);
		m_WholeGameMission.GetComponent<UILabel>().text = "Enemy aircraft jets are detected flying towards your island base to destroy your warheads. Rally up your firepower to combat fast flying F16 and Eurofighter jets to save your Warheads. Get onto your Anti Air Craft Gun and use your expert aiming skills to take down the fast flying enemy aircrafts.";            
		GameObject.Find("TypewriteSound").GetComponent<AudioSource>().Play();
		GameObject.Find("UI Root/Camera/WholeMission/offset/WholeStoryLabel").AddComponent<TypewriterEffect>();
		GameObject.Find("UI Root/Camera/WholeMission/offset/WholeStoryLabel").GetComponent<TypewriterEffect>().charsPerSecond = 20;
		StartCoroutine(TypeSoundStop1());
	}

	public void OnFromSelectToBrief()
	{
		// Starts the auto-start timer: Update calls On_Start once more than 40 s pass, unless
		// On_PlayToStory resets the flag first.
		timeTemp = Time.time;
		goingToGame = true;
		switch (currentWave)
		{
		case 1:
			m_Typist.GetComponent<UILabel>().text = texts[0];
			typingDelayTime = 10;
			break;
		case 2:
			m_Typist.GetComponent<UILabel>().text = texts[1];
			typingDelayTime = 10;
			break;
		case 3:
			m_Typist.GetComponent<UILabel>().text = texts[2];
			typingDelayTime = 10;
			break;
		case 4:
			m_Typist.GetComponent<UILabel>().text = texts[3];
			typingDelayTime = 10;
			break;
		case 5:
			m_Typist.GetComponent<UILabel>().text = texts[4];
			typingDelayTime = 10;
			break;
		case 6:
			m_Typist.GetComponent<UILabel>().text = texts[5];
			typingDelayTime = 10;
			break;
		default:
			m_Typist.GetComponent<UILabel>().text = texts[0];
			break;
		}
		GameObject.Find("TypewriteSound").GetComponent<AudioSource>().Play();
		StartCoroutine(TypeSoundStop());
		// The typewriter effect is added fresh each time, because On_PlayToStory and On_Start
		// destroy it.
		GameObject.Find("UI Root/Camera/BriefPanel/offset/Story Label").AddComponent<TypewriterEffect>();
		GameObject.Find("UI Root/Camera/BriefPanel/offset/Story Label").GetComponent<TypewriterEffect>().charsPerSecond = 20;
	}
		
				
	/// <summary>
	/// Loads the scene at build index currentWave + 1, so wave 1 loads index 2 and wave 6 loads
	/// index 7. Index 1 is the scene On_Replay loads.
	/// </summary>
	public void On_Start()
	{
		if (!PlayerPrefs.GetString("RemoveAds").Equals("true"))
		{
			ConsoliAds.Instance.hideAdmobBanner();
		}
		GlobalSettingInfo.IsPlaying = true;
		Application.LoadLevel(currentWave + 1);
		GameObject.Find("TypewriteSound").GetComponent<AudioSource>().Stop();
		Destroy(GameObject.Find("UI Root/Camera/BriefPanel/offset/Story Label").GetComponent<TypewriterEffect>());
	}

	public void On_Resume()
	{	
		m_Player.Pause.Set(false);
		// Shorter 0.1 s delay before WaitOnGame restores control, which brings back the input
		// turned off in OnPressed_Pause.
		StartCoroutine(WaitOnGame(0.1f));
		Open (TipLabel);
	}

	/// <summary>
	/// Level 1 is always open. On_Level2 to On_Level6 return early unless
	/// GlobalSettingInfo.currentWave, the unlocked level last read or written through Level, is at
	/// least their number.
	/// </summary>
	public void On_Level1()
	{
		
		currentWave = 1;

		GlobalSettingInfo.UserSelected = 1;
		
		// LoadingAppear hides this loading screen after 5 s and fills the briefing, so the story
		// panel and typist are opened behind it now.
		loadingScreen.SetActive(true);
		StartCoroutine("LoadingAppear");
		Close(m_ShopPanel);
		Open(m_StoryPanel);
		m_ScreenImage.mainTexture = null;
		Open(m_Typist);
	}
	public void On_Level2()
	{
		// GlobalSettingInfo.currentWave only holds saved progress after Level has been read or
		// set, which Update does every frame.
		if (GlobalSettingInfo.currentWave < 2)
			return;
		currentWave = 2;
		GlobalSettingInfo.UserSelected = 2;
		loadingScreen.SetActive(true);
		StartCoroutine("LoadingAppear");
		Close(m_ShopPanel);
		Open(m_StoryPanel);
		m_ScreenImage.mainTexture = null;
		Open(m_Typist);
	}
	public void On_Level3()
	{
		if (GlobalSettingInfo.currentWave < 3)
			return;
		currentWave = 3;
		GlobalSettingInfo.UserSelected = 3;
		loadingScreen.SetActive(true);
		StartCoroutine("LoadingAppear");
		Close(m_ShopPanel);
		Open(m_StoryPanel);
		m_ScreenImage.mainTexture = null;
		Open(m_Typist);
	}
	public void On_Level4()
	{
		if (GlobalSettingInfo.currentWave < 4)
			return;
		currentWave = 4;

		GlobalSettingInfo.UserSelected = 4;
		loadingScreen.SetActive(true);
		StartCoroutine("LoadingAppear");
		Close(m_ShopPanel);
		Open(m_StoryPanel);
		m_ScreenImage.mainTexture = null;
		Open(m_Typist);
	}
	public void On_Level5()
	{
		if (GlobalSettingInfo.currentWave < 5)
			return;
		currentWave = 5;
		GlobalSettingInfo.UserSelected = 5;
		loadingScreen.SetActive(true);
		StartCoroutine("LoadingAppear");
		Close(m_ShopPanel);
		Open(m_StoryPanel);
		m_ScreenImage.mainTexture = null;
		Open(m_Typist);
	}
	public void On_Level6()
	{
		if (GlobalSettingInfo.currentWave < 6)
			return;
		currentWave = 6;
		GlobalSettingInfo.UserSelected = 6;
		loadingScreen.SetActive(true);
		StartCoroutine("LoadingAppear");
		Close(m_ShopPanel);
		Open(m_StoryPanel);
		m_ScreenImage.mainTexture = null;
		Open(m_Typist);
	}
	/// <summary>
	/// Started by name from the On_Level handlers. After 5 s it marks the menu state as the
	/// briefing, so Escape goes back to level select, then hides the loading screen and fills the
	/// brief.
	/// </summary>
	IEnumerator LoadingAppear()
	{
		yield return new WaitForSeconds(5);
		GlobalSettingInfo.mainMenuState = GlobalSettingInfo.MainMenuState.missionbriefing;
		loadingScreen.SetActive(false);
		OnFromSelectToBrief();
	}

	public void On_SelectTilt()
	{
		GlobalSettingInfo.Sensor = GlobalSettingInfo.SensorType.Tilt;
	}

	public void On_SelectSwipe()
	{
		GlobalSettingInfo.Sensor = GlobalSettingInfo.SensorType.Swipe;
	}


	public void Eliminate()
	{
		Close(TipLabel);
	}

	private void Awake()
	{
		// Set in Awake, so other scripts can use instance from their own Start onward.
		instance = this;
	}

	private void Start()
	{
		// Scale factors against an 800 by 480 layout; a 1600 by 960 screen gives 2 and 2.
		fxscale = (float)Screen.width / 800;
		fyscale = (float)Screen.height / 480;
		GlobalSettingInfo.points = 0;
		GlobalSettingInfo.mainMenuState = GlobalSettingInfo.MainMenuState.mainmenu;
		mute		= GlobalSettingInfo.Mute;
		// Time.timeScale persists across scene loads, so it is reset to normal speed here.
		Time.timeScale = 1;
		m_Player = Player.GetComponent<vp_FPPlayerEventHandler>();
		if (mute)
		{
			m_SoundButton.GetComponent<UIButton>().normalSprite = "Sounds_2";
			m_SoundButton.GetComponent<UIButton>().pressedSprite = "Sounds_1";
			AudioListener.volume = 0;
		}
		else
		{
			m_SoundButton.GetComponent<UIButton>().normalSprite = "Sounds_1";
			m_SoundButton.GetComponent<UIButton>().pressedSprite = "Sounds_2";
			AudioListener.volume = 1;
		}
		
		if (m_MainMenuPanel == null || m_ConfirmQuitPanel == null || m_ShopPanel == null)
		{
			Debug.LogError("Do not assigned the UI panels in Inspector!");
		}
		if (!m_MainMenuPanel.activeInHierarchy)
		{
			m_MainMenuPanel.SetActive (true);

		}
		// The main menu backdrop is loaded at startup to match the main menu panel opened above.
		m_ScreenImage.mainTexture = (Texture)Resources.Load (m_MainMenuImageName, typeof(Texture));

		if (!PlayerPrefs.GetString("RemoveAds").Equals("true"))
		{
			ConsoliAds.Instance.showAdmobBanner();
		}
		
	}

	void Update ()
	{
		// Escape works as a back button: level select goes to the main menu, the briefing goes to
		// level select, and the main menu opens the quit confirmation.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (GlobalSettingInfo.mainMenuState == GlobalSettingInfo.MainMenuState.levelselect)
			{
				OnPressed_BackToMainMenuFromShop();
			}
			else if (GlobalSettingInfo.mainMenuState == GlobalSettingInfo.MainMenuState.missionbriefing)
			{
				On_PlayToStory();
			}
			else if (GlobalSettingInfo.mainMenuState == GlobalSettingInfo.MainMenuState.mainmenu)
			{
				OnPressed_Quit();
			}
		}
		
		// check currentLevel
		int level = GlobalSettingInfo.Level;
		// Same lock rule as in On_PlayToStory, reapplied every frame. Reading Level here also
		// keeps GlobalSettingInfo.currentWave in step with PlayerPrefs for the On_Level guards.
		for (int i = 6; i > 0; i--)
		{
			if (level < i)
			{
				levels[i-1].state = UIButtonColor.State.Disabled;
			}
			else
				break;
			
		}

		if (Input.GetKeyDown (KeyCode.K))
		{
			OnPressed_Pause();
		}

		// Only the auto-start check below is skipped while paused or after wave 6; the key
		// handling above still runs.
		if (pause || currentWave > 6)
			return;
		
		// Fires once the briefing has been open for more than 40 s, starting the level without a
		// button press.
		if (goingToGame && (Time.time-timeTemp) > 40)
		{
			On_Start();
		}


	}
	#endregion

	IEnumerator TypeSoundStop()
	{
		// Uses the delay chosen in OnFromSelectToBrief for the current wave.
		yield return new WaitForSeconds(typingDelayTime);
		GameObject.Find("TypewriteSound").GetComponent<AudioSource>().Stop();
	}

	/// <summary>
	/// After 19 s it silences the typing sound. Unless the player skipped, it moves to level select
	/// 2 s later through SelectLevelNextBreifing.
	/// </summary>
	IEnumerator TypeSoundStop1()
	{
		yield return new WaitForSeconds(19);
		GameObject.Find("TypewriteSound").GetComponent<AudioSource>().Stop();
		if (!skipButtonPressed)
		{
			StartCoroutine(SelectLevelNextBreifing());
		}
	}

	IEnumerator SelectLevelNextBreifing()
	{
		yield return new WaitForSeconds(2);
		On_PlayToStory();
	}
}

/// <summary>
/// Static settings shared across scenes, since static fields outlive scene loads; only Level is
/// written to PlayerPrefs.
/// </summary>
public static class GlobalSettingInfo
{
	public enum MainMenuState
	{
		mainmenu,
		levelselect,
		missionbriefing,
		wholemission,
		quit
	}
	/// <summary>
	/// Read by GameManager.Update to decide what Escape does.
	/// </summary>
	public static MainMenuState mainMenuState;
	
	public enum SensorType
	{
		Swipe,
		Tilt,
		Both
	}
	/// <summary>
	/// Stays Both until On_SelectTilt or On_SelectSwipe picks one.
	/// </summary>
	private static SensorType sensorType = SensorType.Both;

	public static bool pause = false;																					/* flag for having the updating int this class */	
	public static bool Pause { get { return pause; } set { pause = value; } }												/* pause property */
	
	public static int currentWave;
	/// <summary>
	/// Highest unlocked level, stored under the "TownDefense" key and defaulting to 1 when the key
	/// is absent. Both accessors also copy the value into currentWave, which the level buttons
	/// check.
	/// </summary>
	public static int Level
	{
		get
		{
		
			currentWave = PlayerPrefs.GetInt("TownDefense", 1);
			return currentWave;
		}
		set
		{

			currentWave = value;
			PlayerPrefs.SetInt("TownDefense", value);
		}
	}
	
	public static int userWave = 1;
	/// <summary>
	/// Wave number handed to the next scene; set by the On_Level handlers and On_Replay.
	/// </summary>
	public static int UserSelected
	{
		get { return userWave; }
		set { userWave = value;}
	}

	public static float points = 0;
	public static float Points
	{
		get { return points; }
		set { points = value; }
	}
	
	public static float bonusPoints;
	public static bool muteMusic;
	public static bool muteSounds;
	public static float duration;
	public static bool replay = false;

	public static bool isPlaying;
	public static bool IsPlaying
	{

		get { return isPlaying; }

		set { isPlaying = value; }
	}
	
	
	public static bool mute;
	public static bool Mute
	{
		get { return mute; }
		set { mute = value;}
	}
	
	public static SensorType Sensor
	{
		get { return sensorType; }
		set { sensorType = value; }
	}
	
	public static bool leadboltFlag = false;
	public static bool videoFlag = false;
}
