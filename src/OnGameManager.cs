/*
 * Runs one level's gameplay and its menus in a Unity scene. Start sets the UI scale, restores
 * mute, finds the player event handler, sets the countdown for the current wave and loads ammo.
 * Update then polls health, ammo, enemy count and the clock every frame. When no object tagged
 * Enemy is left after the spawner stops, OneWaveClear shows the result panels and freezes time;
 * when health, ammo or time run out, OnFailed does the same with a failure reason. Button handlers
 * switch between menu, level-select, briefing, pause, next and replay panels through Open and
 * Close, and the OnGoingCleard and goingOnFailed flags stop a running clear or fail sequence from
 * being started again on later frames.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OnGameManager : MonoBehaviour
{
	/// <summary>
	/// One object per wave, indexed by wave number minus one, so wave 1 uses element 0.
	/// </summary>
	public GameObject[] Wave;
	public GameObject Player;
	/// <summary>
	/// 1-based wave number; it picks the wave object, the time limit, the briefing text and the
	/// scene to load, which is this value plus one.
	/// </summary>
	public int currentWave = 1;
	//--------
	//Time.
	private float currentWaveStartTime;
	private float waveClearedTime;
	private float bonusPoints;
	//--------

	//Flags.
	private bool waveCleared;
	
	//Health
	public Texture healthbarHat;
	public Texture healthbarBG;
	//--------
	
	//Misc.
	public static OnGameManager instance;
	//--------
	
	//Panels
	public GameObject m_MainMenuPanel;
	public GameObject m_ShopPanel;
	public GameObject m_OnGamePanel;
	public GameObject m_ConfirmQuitPanel;
	public GameObject m_PausePanel;
	
	public GameObject[] m_QuitPanelObjects;
	// -----
	
	//Labels
	public UILabel m_LabelAmmo;
	// -----
	
	//Menu depending on the game
	public UITexture m_ScreenImage;  //Menu on game table
	public string m_MainMenuImageName = "mainmenuscreen";  //Name of the main menu screen
	/// <summary>
	/// Loaded as a Texture through Resources.Load in OnPressed_Play and shown on m_ScreenImage;
	/// WaitOnGame clears it again.
	/// </summary>
	public string m_ShopPanelImagName = "shopscreen";  //Name of the shop menu screen
	// -----
	
	public GameObject m_LogoMark;
	public GameObject m_CompleteWavePanel;
	public GameObject m_FailedPanel;
	public GameObject m_NextPanel;
	
	public GameObject m_NextPanel2;
	public GameObject m_ReplayPanel;
	
	public GameObject m_StoryPanel;
	public GameObject m_Typist;
	
	/// <summary>
	/// Goes false when a WaitAndInactive delay starts and true when it ends.
	/// </summary>
	private bool m_TimePassed;
	private bool m_removedTAScript;
	
	[HideInInspector]
	public vp_FPPlayerEventHandler m_Player;
	
	private bool doingPlayButton;
	
	private vp_SimpleInventory inventory;
	[HideInInspector]
	public bool mute;
	[HideInInspector]
	public bool pause;
	
	/// <summary>
	/// True while a clear or fail sequence runs. It blocks another OneWaveClear, the countdown
	/// label, the timeouts and the Escape pause. Start, OnPressed_GameStart and OnPressed_Next
	/// reset it.
	/// </summary>
	private bool OnGoingCleard;
	/// <summary>
	/// Once true, the health and ammo failure check in Update cannot fire again.
	/// </summary>
	private bool dead;
	
	//interface disable.
	public RadarSystem m_radar;
	public TouchController tc;
	public vp_FPCamera m_Camera;
	public vp_FPInput m_Inputer;
	public vp_SimpleCrosshair m_crosshair;
	/// <summary>
	/// Records whether OnDisable ran more recently than OnEnable, so pause and play only freeze
	/// controls that are still live.
	/// </summary>
	private bool m_PlayerIsDisabled = false;
	[HideInInspector]
	public bool m_PlayerIsDead = false;
	
	// Settings for the game.
	//ammo counter.
	public string InventoryName = "4Gatlinggun";
	/// <summary>
	/// Ammo added at start and on the next wave, and also the divisor of the ammo bar: 500 rounds
	/// left of 1000 fills it halfway.
	/// </summary>
	public float AmmoIncluded = 1000;
	//------
	[HideInInspector]
	public float fxscale = 1;
	/// <summary>
	/// Start sets fxscale to Screen.width / 800 and fyscale to Screen.height / 480; a 1920 by 1080
	/// screen gives 2.4 and 2.25.
	/// </summary>
	[HideInInspector]
	public float fyscale = 1;
	
	public UIButton m_SoundButton;
	public UIButton m_SoundButton2;
	
	public UIButton[] levels;
	public UILabel healthLabel;
	
	/// <summary>
	/// Briefing text per wave at index wave minus one. Only five entries exist, so the briefing
	/// switches fall back to entry 0 for any other wave.
	/// </summary>
	private string [] texts = new string[] {
				" In this mission player will have to destroy 2 aircrafts which will be coming towards the base. Player will have to aim perfectly and destroy them as soon as possible as they will be attacking the player with missiles. ", 
				" In this mission player will have to destroy 3 aircrafts which will be coming towards the base. Player will have to aim perfectly and destroy them as soon as possible as they will be attacking the player with missiles.", 
				" In this mission player will have to destroy 3 aircrafts and 2 helicopters which will be coming towards the base. Player will have to aim perfectly and destroy them as soon as possible as they will be attacking the player with missiles.", 
				" In this mission player will have to destroy 4 aircrafts and 3 helicopters which will be coming towards the base. Player will have to aim perfectly and destroy them as soon as possible as they will be attacking the player with missiles.", 
				" Lots of war materials are residing in the station. 10 bombers are covering over the sky. Shoot them down in 5 minutes. The war materials are highly explosive, so if you fail, the whole station will go down in ashes."};
	
	public UISprite briefTitle;
	public UISprite briefTitle2;
	public UILabel briefLabel2;
	
	/// <summary>
	/// Set only when ammo is at zero after the five-second grace of AmmoEmptyModule; it then feeds
	/// the failure check.
	/// </summary>
	private bool ammo;
	
	//widgets.
	public UILabel [] scoreLabels;
	/// <summary>
	/// Each label array needs at least two elements, because the result code writes elements 0 and
	/// 1 together.
	/// </summary>
	public UILabel [] killLabels;
	public UILabel [] ammoLabels;
	public UILabel [] timeLabels;
	public UILabel [] levelLabels;
	
	/// <summary>
	/// Highest count of Enemy-tagged objects seen once spawning stopped. Kills are this minus the
	/// enemies still alive.
	/// </summary>
	int totalEnemyCount;
	int enemiesCount;
	private float elapsedTime;
	
	public GameObject TipLabel;
	public UISlider ammo_bar;
	public UISlider healthbar;
	
	public UILabel m_TimeLabel;
	/// <summary>
	/// Seconds allowed for the wave. Zero or less shows "-- : --" and turns the countdown display
	/// off.
	/// </summary>
	public float timeLimit = 0;
	
	public string failBriefText;
	
	/// <summary>
	/// Stays false for the first five seconds after Start, so an empty gun right at spawn does not
	/// fail the level.
	/// </summary>
	private bool ammoEmptyFlag;
	
	/// <summary>
	/// Makes OnFailed start only once; nothing here resets it.
	/// </summary>
	private bool goingOnFailed;
	
	/// <summary>
	/// Unity calls this, and the code also calls it directly to freeze play: it hides the radar,
	/// disables touch control and camera, and blocks gameplay input. Each reference is
	/// null-checked.
	/// </summary>
	void OnDisable()
	{
		if(m_radar != null)
			m_radar.Show = false;
		
		if(tc != null)
			tc.enabled = false;
		
		if(m_Camera != null)
			m_Camera.enabled = false;
		
		if(m_Inputer != null)
			m_Inputer.AllowGameplayInput = false;
		
		m_PlayerIsDisabled = true;
	}
	
	/// <summary>
	/// Reverses OnDisable; WaitOnGame calls it once the menus are closed.
	/// </summary>
	void OnEnable()
	{
		if(m_radar != null)
			m_radar.Show = true;
		
		if(tc != null)
			tc.enabled = true;
		
		if(m_Camera != null)
			m_Camera.enabled = true;
		
		if(m_Inputer != null)
			m_Inputer.AllowGameplayInput = true;
		
		m_PlayerIsDisabled = false;
	}
	
	/// <summary>
	/// The parameter hides the field of the same name. The limit array has six entries, so the
	/// value must be 1 to 6, and Wave needs that many elements.
	/// </summary>
	public void WaveCome(int currentWave)
	{
		Wave[currentWave-1].SetActive(true);
		currentWaveStartTime = Time.time;
		// The countdown takes this wave's limit, as Start does for the first
		timeLimit = new float[] { 60, 90, 150, 240, 300, 400 }[currentWave-1];
		waveCleared = false;
		// The wave object must be active first, because GetComponentsInChildren skips inactive
		// children by default. Each mover gets an enabled enemyHealthBar, added if missing.
		hoMove[] enemies = Wave[currentWave-1].GetComponentsInChildren<hoMove>();
		foreach(hoMove enemy in enemies)
		{
			GameObject obj = enemy.gameObject;
			enemyHealthBar healthBar = obj.GetComponent<enemyHealthBar>();
			if(healthBar==null)
			{
				obj.AddComponent<enemyHealthBar>();
			}
			else
			{
				healthBar.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Shows an ad unless the RemoveAds pref is "true", then records the elapsed time. After one
	/// second it freezes controls, shows the complete panel for two seconds, waits two more, and
	/// then shows the next panel with the stats.
	/// </summary>
	IEnumerator OneWaveClear()
	{
		//Ad
		if( !PlayerPrefs.GetString("RemoveAds").Equals("true"))
			ConsoliAds.Instance.ShowAd(3);
		
		waveClearedTime = Time.time;
		// Example: a wave started at 10.0 and cleared at 73.4 gives 63.4, shown as "Time: 63 s".
		elapsedTime = waveClearedTime - currentWaveStartTime;
		waveClearedTime = 0;
		yield return new WaitForSeconds(1.0f);
		OnDisable();
		
		if(m_CompleteWavePanel != null)
		{
			Open(m_CompleteWavePanel);
			yield return new WaitForSeconds(2.0f);
			Close(m_CompleteWavePanel);
		}
		
		yield return new WaitForSeconds(2.0f);
		
		Open(m_LogoMark);
		Open(m_NextPanel);
		
		
		Close(m_OnGamePanel);
		
		// Example: 7 enemies counted and 0 left gives "Kills: 7".
		int kills = totalEnemyCount - enemiesCount;
		
		for(int i = 0; i < 2; ++i)
		{
			ammoLabels[i].text = "Ammo: " + m_Player.CurrentWeaponAmmoCount.Get().ToString();
			scoreLabels[i].text = "Score: " +ScoreManager.instance.currentPoints;
			killLabels[i].text = "Kills: " + kills;
			timeLabels[i].text = "Time: " + (int)elapsedTime + " s";
			levelLabels[i].text = "Level " + currentWave;
		}
		
		// Clearing wave 3 while Level is 3 unlocks level 4; replaying an earlier wave leaves Level
		// unchanged.
		if( currentWave >= GlobalSettingInfo.Level )
		{
			GlobalSettingInfo.Level = currentWave+1;
		}
		
		m_Player.Pause.Set(true);
		// Comes after all the waits, because WaitForSeconds counts scaled time and would never
		// finish at a time scale of 0.
		Time.timeScale = 0.0f;
	}
	
	public void OnAllWavesClear()
	{
	}
	
	/// <summary>
	/// Mirrors OneWaveClear for a loss: it mutes audio, marks the player dead and shows the replay
	/// panel. failBriefText goes where the level label would be, and the score resets to 0 after it
	/// has been displayed.
	/// </summary>
	public IEnumerator OnFailed()
	{
		//Ad
		if( !PlayerPrefs.GetString("RemoveAds").Equals("true"))
			ConsoliAds.Instance.ShowAd(3);
		
		// Set at once so the countdown, timeouts and wave-clear check stop on the next frame.
		OnGoingCleard = true;
		
		AudioListener.volume = 0;
		m_PlayerIsDead = true;
		
		elapsedTime = Time.time - currentWaveStartTime;
		yield return new WaitForSeconds(1.0f);
		OnDisable();
		
		
			if(m_FailedPanel != null)
			{
				Open(m_FailedPanel);
				yield return new WaitForSeconds(2.0f);
				Close(m_FailedPanel);
			}
		yield return new WaitForSeconds(0.1f);
		vp_TimeUtility.TimeScale = 1;
		m_Player.HUDDamageFlash.Send(0);
		
		m_Player.Pause.Set(true);
		vp_TimeUtility.Paused = true;
		Time.timeScale = 0.0f;
		
		Open(m_ReplayPanel);
		
		Close(m_OnGamePanel);
		
		int kills = totalEnemyCount - enemiesCount;
		
		for(int i = 0; i < 2; ++i)
		{
			ammoLabels[i].text = "Ammo: " + m_Player.CurrentWeaponAmmoCount.Get().ToString();
			scoreLabels[i].text = "Score: " +ScoreManager.instance.currentPoints;
			killLabels[i].text = "Kills: " + kills;
			timeLabels[i].text = "Time: " + (int)elapsedTime + " s";
			levelLabels[i].text = failBriefText;
		}
		
		Open(m_LogoMark);
		ScoreManager.instance.currentPoints = 0;

		m_Player.Pause.Set(true);
		Time.timeScale = 0;
	}
	
	/// <summary>
	/// Restores volume unless muted and reloads the scene for this wave; wave 2 reloads scene 3.
	/// </summary>
	public void On_Replay()
	{
		if (!GlobalSettingInfo.mute)
		{
			AudioListener.volume = 1;
		}
		GlobalSettingInfo.UserSelected = currentWave;
		m_Player.Pause.Set(false);
		Time.timeScale = 1;
		Application.LoadLevel(currentWave + 1);
	}
	
	/// <summary>
	/// Advances the wave before showing its briefing. Past 5 it returns without changing panels,
	/// but the wave number has still gone up.
	/// </summary>
	public void On_Next()
	{
		currentWave++;
		if( currentWave>5 )
			return;
		
		Close(m_NextPanel);
		Open(m_NextPanel2);
		Open(m_Typist);
		
		switch(currentWave)
		{
		case 1:
			briefLabel2.text = texts[0];
			briefTitle2.spriteName = "Level1";
			break;
		case 2:
			briefLabel2.text = texts[1];
			briefTitle2.spriteName = "Level2";
			break;
		case 3:
			briefLabel2.text = texts[2];
			briefTitle2.spriteName = "Level3";
			break;
		case 4:
			briefLabel2.text = texts[3];
			briefTitle2.spriteName = "Level4";
			break;
		case 5:
			briefLabel2.text = texts[4];
			briefTitle2.spriteName = "Level5";
			break;
		default:
			briefLabel2.text = texts[0];
			briefTitle2.spriteName = "Level1";
			break;
		}
	}
	
	/// <summary>
	/// Refills health to 100 and adds 1000 Gatlinggun rounds, then starts the wave that On_Next
	/// advanced to. The menus close 0.3 seconds later.
	/// </summary>
	public void OnPressed_Next()
	{
		//Supply Ammo module.
		m_Player.Health.Set(100f);
		healthLabel.text = "100";
		AmmoIncluded = 1000;
		m_Player.AddAmmo.Try("4Gatlinggun", AmmoIncluded);

		WaveCome(currentWave);
		OnGoingCleard = false;
		StartCoroutine(WaitOnGame(0.3f));
		
		// Unpauses only if the result screen left the game paused.
		if(m_Player.Pause.Get())
		{
			m_Player.Pause.Set(false);
			Time.timeScale = 1;
		}
	}
	
	public void OnPressed_BackToMainMenuFromShop()
	{
		if( !GlobalSettingInfo.mute)
		{
			AudioListener.volume = 1;
		}
		Time.timeScale = 1;
		Application.LoadLevel(1);
	}
	
	
	/// <summary>
	/// Reached from the pause button, the K key and Escape. It mutes audio, stops time and swaps
	/// the game panel for the pause panel.
	/// </summary>
	public void OnPressed_Pause()
	{
		AudioListener.volume = 0;
		m_Player.Pause.Set(true);
		Time.timeScale = 0.0f;
		
		// Skipped when controls are already frozen, so the disabled state is not applied twice.
		if(!m_PlayerIsDisabled)
			OnDisable();
		
		Close(m_OnGamePanel);
		Open(m_LogoMark);
		Open(m_PausePanel);
		
		Close(TipLabel);
		
		//Pause Ad.
		if( !PlayerPrefs.GetString("RemoveAds").Equals("true"))
			ConsoliAds.Instance.ShowAd(2);
	}
	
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
	/// Freezes controls, loads the shop backdrop and opens the shop panel over the logo.
	/// </summary>
	public void OnPressed_Play()
	{
		Close(m_MainMenuPanel);
		Open(m_LogoMark);
		
		if(!m_PlayerIsDisabled)
			OnDisable();
		
		m_ScreenImage.mainTexture = (Texture)Resources.Load(m_ShopPanelImagName,typeof(Texture));
		Open(m_ShopPanel);
	}
	
	/// <summary>
	/// Starts the current wave at once and hides the menus after half a second.
	/// </summary>
	public void OnPressed_GameStart()
	{
		WaveCome(currentWave);
		OnGoingCleard = false;
		StartCoroutine(WaitOnGame(0.5f));
		
		m_Player.Pause.Set(false);
		Time.timeScale = 1;
	}
	
	
	/// <summary>
	/// The delay uses scaled time, so callers set the time scale to 1 in the same frame. It then
	/// closes every menu panel, opens the game panel and re-enables controls.
	/// </summary>
	IEnumerator WaitOnGame(float t)
	{
		yield return new WaitForSeconds(t);
		
		if(m_ScreenImage)
			m_ScreenImage.mainTexture = null;
	

		Close(m_LogoMark);
		Close(m_ShopPanel);
		Close(m_PausePanel);
		Close(m_NextPanel);
		Close(m_MainMenuPanel);
		
		Close(m_NextPanel2);
		Close(m_Typist);
		
		Open(m_OnGamePanel);
		
		OnEnable();
	}
	
	/// <summary>
	/// Flips the stored mute setting. The button shows its pressed state while sound is off.
	/// </summary>
	public void OnPressed_Sound()
	{		
		mute = GlobalSettingInfo.Mute;
		if( mute )
		{
			mute = false;
		}
		else //Mute currently false
		{
			mute = true;
		}
		GlobalSettingInfo.Mute = mute;
		
		if( mute )
		{
			m_SoundButton.SetState(UIButtonColor.State.Pressed, true );
			AudioListener.volume = 0;
		}
		else
		{
			m_SoundButton.SetState(UIButtonColor.State.Normal, true );
			AudioListener.volume = 1;
		}
		
		
	}
	
	public string urlMore = "http://";
	public string urlRate = "http://";
	
	public void OnPressed_More() // More pressed.
	{
		 Application.OpenURL(urlMore);
	}
	
	public void OnPressed_Rate() //Rate pressed
	{
		Application.OpenURL(urlRate);
	}
	
	public void OnPressed_Quit()
	{
		Close (m_MainMenuPanel);
		Open(m_LogoMark);
		Open(m_ConfirmQuitPanel);
	}
	
	public void OnPressed_ConfirmYes()
	{
		Application.Quit();
	}
	
	public void OnPressed_ConfirmNo()
	{
		Close(m_ConfirmQuitPanel);
		Close (m_LogoMark);
		Open(m_MainMenuPanel);
	}
	
	/// <summary>
	/// Open and Close both ignore a null or destroyed object.
	/// </summary>
	void Open(GameObject windowPanel)
	{
		if(windowPanel)
		{
			windowPanel.SetActive(true);
		}
	}
	
	void Close(GameObject window)
	{
		if(window)
		{
			window.SetActive(false);
		}
	}
	
	/// <summary>
	/// After the wait it also clears doingPlayButton and hides the given panel if one was passed.
	/// </summary>
	IEnumerator WaitAndInactive (float waitTime, GameObject windowPanel)
	{
		m_TimePassed = false;
		yield return new WaitForSeconds(waitTime);
		m_TimePassed = true;
		doingPlayButton = false;
		
		if (windowPanel != null)
		{
			windowPanel.SetActive(false);
		}
	}
	
	IEnumerator WaitAndInactive (float waitTime)
	{
		m_TimePassed = false;
		yield return new WaitForSeconds(waitTime);
		m_TimePassed = true;
	}

	IEnumerator Wait(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
	}
	
	/// <summary>
	/// Adds ammo to both guns and leaves InventoryName as "4Gatlinggun", the weapon Start selects.
	/// </summary>
	public void SupplyAmmo()
	{
		InventoryName = "3Machinegun";
		m_Player.AddAmmo.Try(InventoryName, AmmoIncluded);
		
		InventoryName = "4Gatlinggun";
		m_Player.AddAmmo.Try(InventoryName, AmmoIncluded);
	}
	
	public void replenishHealth()
	{
		m_Player.Health.Set(100.0f);
	}
	
	/// <summary>
	/// Opens level select and disables the buttons for locked levels; levels needs six entries.
	/// </summary>
	public void On_PlayToStory()
	{
		Close(m_MainMenuPanel);
		Close(m_StoryPanel);
		Close(m_NextPanel);
		Close(m_NextPanel2);
		Close(m_Typist);
		
		Open(m_ShopPanel);
		Open(m_LogoMark);
		
		int level = GlobalSettingInfo.Level;
		// Walks down from 6 until it reaches an unlocked level. With Level 3, buttons 6, 5 and 4
		// (indices 5 to 3) are disabled and the loop stops at i = 3.
		for( int i = 6; i > 0; --i)
		{
			if( level < i)
			{
				levels[i-1].state =UIButtonColor.State.Disabled;
			}
			else
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Puts the briefing for currentWave into m_Typist's UILabel and starts the AdvancedPlayer
	/// audio as the typing sound. On_Start or TypingSoundStopModule stops it.
	/// </summary>
	public void OnFromSelectToBrief()
	{
		Close(m_NextPanel);
		Close(m_ShopPanel);
		
		Open(m_StoryPanel);
		Open(m_Typist);
		
		switch(currentWave)
		{
		case 1:
			m_Typist.GetComponent<UILabel>().text = texts[0];
			break;
		case 2:
			m_Typist.GetComponent<UILabel>().text = texts[1];
			break;
		case 3:
			m_Typist.GetComponent<UILabel>().text = texts[2];
			break;
		case 4:
			m_Typist.GetComponent<UILabel>().text = texts[3];
			break;
		case 5:
			m_Typist.GetComponent<UILabel>().text = texts[4];
			break;
		default:
			m_Typist.GetComponent<UILabel>().text = texts[0];
			break;
		}
		
		//Typing Sound
		if(GameObject.Find("AdvancedPlayer").GetComponent<AudioSource>()!=null)
		{
			Debug.Log("Not Null");
		}
		GameObject.Find("AdvancedPlayer").GetComponent<AudioSource>().Play();
	}
	
	/// <summary>
	/// Stops the typing sound, restores volume unless muted, marks play as started and loads the
	/// wave's scene.
	/// </summary>
	public void On_Start()
	{
		GameObject.Find("AdvancedPlayer").GetComponent<AudioSource>().Stop();
		if(!GlobalSettingInfo.mute)
		{
			AudioListener.volume = 1;
		}
		GlobalSettingInfo.IsPlaying = true;
		print( currentWave);
		m_Player.Pause.Set(false);
		Time.timeScale = 1;
		// The scene index is the wave plus one, so wave 1 loads scene 2.
		Application.LoadLevel(currentWave+1);
	}
	
	/// <summary>
	/// Unpauses at once and closes the pause menu after 0.1 seconds.
	/// </summary>
	public void On_Resume()
	{
		if(!GlobalSettingInfo.mute)
		{
			AudioListener.volume = 1;
		}
		m_Player.Pause.Set(false);
		Time.timeScale = 1;
		
		StartCoroutine(WaitOnGame(0.1f));
		
		Open(TipLabel);
	}
	
	/// <summary>
	/// Level 1 is always selectable. The other level handlers return without change while
	/// GlobalSettingInfo.currentWave is below their number.
	/// </summary>
	public void On_Level1()
	{
		currentWave = 1;
		GlobalSettingInfo.UserSelected = 1;
		OnFromSelectToBrief();
	}
	
	public void On_Level2()
	{
		if( GlobalSettingInfo.currentWave<2)
		{
			return;
		}
		currentWave = 2;
		GlobalSettingInfo.UserSelected = 2;
		OnFromSelectToBrief();
	}
	
	public void On_Level3()
	{
		if( GlobalSettingInfo.currentWave<3)
		{
			return;
		}
		currentWave = 3;
		GlobalSettingInfo.UserSelected = 3;
		OnFromSelectToBrief();
	}
	
	public void On_Level4()
	{
		if( GlobalSettingInfo.currentWave<4)
		{
			return;
		}
		currentWave = 4;
		GlobalSettingInfo.UserSelected = 4;
		OnFromSelectToBrief();
	}
	
	public void On_Level5()
	{
		if( GlobalSettingInfo.currentWave<5)
		{
			return;
		}
		currentWave = 5;
		GlobalSettingInfo.UserSelected = 5;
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
	
	/// <summary>
	/// Called by name through the EventDelegate set in Start when the tip fade ends, so the method
	/// name must stay.
	/// </summary>
	public void Eliminate()
	{
		Close(TipLabel);
	}
	
	/// <summary>
	/// Runs before Start, which reads the player through this instance.
	/// </summary>
	void Awake()
	{  
		instance = this;
	}
	
	// For making the counter.
	public class Counter
	{
		/// <summary>
		/// enabled switches on once the spawner reports it has stopped; from then on count tracks
		/// the live number of enemies.
		/// </summary>
		public bool enabled;
    	public int count;
		
	 	public Counter ()
		{
			enabled = false;
			count = 0;
		}
	 
	}
	
	private Counter counter;
	
    // Start is called before the first frame update
	void Start () 
	{
		fxscale = Screen.width / 800.0f;
		fyscale = Screen.height / 480.0f;
		
		mute = GlobalSettingInfo.Mute;
		
		if( mute )
		{
			m_SoundButton2.SetState(UIButtonColor.State.Pressed, true );
			AudioListener.volume = 0;
		}
		else
		{
			m_SoundButton2.SetState(UIButtonColor.State.Normal, true );
			AudioListener.volume = 1;
		}
		
		if(Player==null)
		{
			Player = GameObject.FindGameObjectWithTag("Player");	
		}
		m_Player = instance.Player.GetComponent<vp_FPPlayerEventHandler>();
		m_Player.Pause.Set(false);
		Time.timeScale = 1;
		
		counter = new Counter();
		currentWaveStartTime = Time.time;
		// Waves outside 1 to 6 keep the inspector value.
		switch(currentWave)
		{
		case 1:
			timeLimit= 60;
			break;
		case 2:
			timeLimit = 90;
			break;
		case 3:
			timeLimit = 150;
			break;
		case 4:
			timeLimit = 240;
			break;
		case 5:
			timeLimit = 300;
			break;
		case 6:
			timeLimit = 400;
			break;
		}
		OnGoingCleard = false;
		// Starts the five-second grace before an empty gun can fail the level.
		StartCoroutine(AmmoEmptyModule());

		// Selects the weapon first so the ammo below goes into the right inventory slot.
		m_Player.SetWeaponByName.Try(InventoryName);
		
		if(AmmoIncluded > 0)
			m_Player.AddAmmo.Try(InventoryName, AmmoIncluded);
		
		Open(TipLabel);
        // Fades the tip from fully visible to invisible over 12 seconds, then Eliminate hides it.
        TipLabel.AddComponent<TweenAlpha>();
        TweenAlpha TA_script = TipLabel.GetComponent<TweenAlpha>();
        TA_script.from = 1.0f;
        TA_script.to = 0.0f;
        TA_script.duration = 12.0f;
        
     	TA_script.SetOnFinished(new EventDelegate(this, "Eliminate"));
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Repeats the level-button lock from On_PlayToStory every frame.
		int level = GlobalSettingInfo.Level;
		for( int i = 6; i > 0; --i)
		{
			if( level < i)
			{
				levels[i-1].state =UIButtonColor.State.Disabled;
			}
			else
			{
				break;
			}
		}
		
		//Pause whole game?
		if(pause || currentWave > 6)
			return;
		
		//Update the health.
		float curHP = m_Player.Health.Get();
		if(healthbar!=null)
		{
			// Health is read on a 0 to 100 scale: 75 HP fills the bar to 0.75.
			healthbar.value = curHP/100f;
		}
		
		//Update the bullets and ammo.
		if(m_LabelAmmo!=null)
		{
			m_LabelAmmo.text = m_Player.CurrentWeaponAmmoCount.Get().ToString();
		}
		
		ammo_bar.value = m_Player.CurrentWeaponAmmoCount.Get()/AmmoIncluded;
		
		//Pause
		if(Input.GetKeyDown(KeyCode.K))
		{
			OnPressed_Pause();
		}
		//--------
		
		
		//Waves counting.
		if(EnemySpawner.instance != null)
		{
			// Counting starts only after spawning stops, so the clear check below cannot fire
			// during spawning while the count is still 0.
			if(!EnemySpawner.instance.Enabled && counter.enabled == false)
			{
				counter.enabled = true;
				counter.count = GameObject.FindGameObjectsWithTag("Enemy").Length;
				
				// The total only grows, so kills stay correct as enemies die.
				if(totalEnemyCount < counter.count)
					totalEnemyCount = counter.count;
			}
		}
		if(counter.enabled)
		{
			counter.count = GameObject.FindGameObjectsWithTag("Enemy").Length;
		}
		
		enemiesCount = counter.count;
		
		
		
		//One wave clear
		if(counter.enabled == true && counter.count == 0 && OnGoingCleard==false)
		{
			// Set before the coroutine starts, so the next frame cannot start a second one.
			OnGoingCleard = true;
			StartCoroutine(OneWaveClear());
		}
		
		if(m_TimeLabel != null)
		{
			if(timeLimit > 0 && OnGoingCleard==false)
			{
				// Example: a limit of 90, a start at 10 and a time of 45.5 leave 54.5, shown as
				// "Time: 0 : 54"; 125.3 left shows "2 : 5", since seconds are not zero-padded.
				float remainTime = (timeLimit) + currentWaveStartTime - Time.time;
				if(remainTime >= 0)
					m_TimeLabel.text = "Time: " + ((int)(remainTime/60)).ToString() +" : " + ((int)remainTime%60).ToString();
				else
					m_TimeLabel.text = "Time: ";
				
				if(remainTime <= 15)
				{
					// The alarm sound turns on at 15 seconds or less; nothing here turns it off.
					GameObject.Find("Alaram").GetComponent<AudioSource>().enabled = true;
				}
			}
			else if(timeLimit <= 0)
				m_TimeLabel.text = "Time: -- : --";
		}
		
		if(m_Player.CurrentWeaponAmmoCount.Get()<=0 && ammoEmptyFlag==true)
		{
				ammo = true;
			
		}
		
		//Is dead?
		if( ( m_Player.Health.Get() <= 0  && dead == false ) || (m_Player.CurrentWeaponAmmoCount.Get()<=0 && dead == false && ammo == true) )
		{   
			// If health and ammo are both gone, the health reason wins and "Mission Failed" is
			// shown.
			dead = true;
			ammo = false;
			
			if(!goingOnFailed)
			{
				if(m_Player.Health.Get() <= 0)
					failBriefText = "Mission Failed";
				else if(m_Player.CurrentWeaponAmmoCount.Get()<=0)	
					failBriefText = "Out of Ammo";

				StartCoroutine(OnFailed());
				goingOnFailed = true;
			}
		}
		
		//----------
		if(currentWave == 1)
		{
			// Waves 1 to 5 each fail with "Out of Time" once the elapsed time passes timeLimit,
			// unless a clear or fail sequence is already running.
			if(Time.time - currentWaveStartTime > timeLimit && OnGoingCleard == false)
			{
				dead = true;
				ammo = false;
				if(!goingOnFailed)
				{
					goingOnFailed = true;
					failBriefText = "Out of Time";
					StartCoroutine(OnFailed());
				}
			}
		}
		//----------
		else if(currentWave == 2)
		{
			if(Time.time - currentWaveStartTime > timeLimit && OnGoingCleard == false)
			{
				dead = true;
				ammo = false;
				if(!goingOnFailed)
				{
					failBriefText = "Out of Time";
					StartCoroutine(OnFailed());
					goingOnFailed = true;
				}
			}
		}
		//----------
		else if(currentWave == 3)
		{
			if(Time.time - currentWaveStartTime > timeLimit && OnGoingCleard == false)
			{
				dead = true;
				ammo = false;
				if(!goingOnFailed)
				{
					failBriefText = "Out of Time";
					StartCoroutine(OnFailed());
					goingOnFailed = true;
				}
			}
		}
		//----------
		else if(currentWave == 4)
		{
			if(Time.time - currentWaveStartTime > timeLimit && OnGoingCleard == false)
			{
				dead = true;
				ammo = false;
				if(!goingOnFailed)
				{
					failBriefText = "Out of Time";
					StartCoroutine(OnFailed());
					goingOnFailed = true;
				}
			}
		}
		//----------
		else if(currentWave == 5)
		{
			if(Time.time - currentWaveStartTime > timeLimit && OnGoingCleard == false)
			{
				dead = true;
				ammo = false;
				if(!goingOnFailed)
				{
					failBriefText = "Out of Time";
					StartCoroutine(OnFailed());
					goingOnFailed = true;
				}
			}
		}
		
		// Escape pauses only during live play, not over a result screen.
		if( (Input.GetKeyDown(KeyCode.Escape)) && OnGoingCleard == false )
		{
			OnPressed_Pause();
		}
	}
	
	/// <summary>
	/// Stops the typing sound that OnFromSelectToBrief started.
	/// </summary>
	public void TypingSoundStopModule()
	{
		GameObject.Find("AdvancedPlayer").GetComponent<AudioSource>().Stop();
	}
	
	/// <summary>
	/// Opens the ammo failure check five seconds after Start.
	/// </summary>
	IEnumerator AmmoEmptyModule()
	{
		yield return new WaitForSeconds(5.0f);
		ammoEmptyFlag = true;
	}
}
