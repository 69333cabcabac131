/*
 * Walks through the menu scenes: boot and progress loading, the main menu's sound, ads and links,
 * the mission intro and briefing with their typed text, level select with locked levels, Escape
 * and quit handling, the choice of controls, and the in-game buttons that the Menu object also
 * answers. Ads and opened links are checked in the harness's log text, and saved progress through
 * PlayerPrefs and GlobalSettingInfo.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UIButtonColor.State;

public class MenuTests : Play
{
	[Fact]
	public void Boot_opens_the_menu_after_a_second_and_keeps_the_music ()
	{
		Start (0);
		// Waits of 0.9 s and 1.1 s bracket the switch from scene 0 to the menu at about 1 s.
		Wait (0.9f);
		Assert.Equal (0, Application.loadedLevel);
		Wait (0.2f);
		Assert.Equal (1, Application.loadedLevel);
		Assert.True (Get<AudioSource> ("Music").isPlaying);
	}

	[Fact]
	public void Progress_scene_shows_the_load_climbing_then_opens_the_menu ()
	{
		Start (Scenes.All.FindIndex (s => s.name == "progress"));
		var shown = new List<string> ();
		// Each frame records the percentage label and the bar value until the menu loads, and the
		// expected list allows exactly three frames, climbing 30 points at a time from 10%.
		while (Application.loadedLevel != 1)
		{
			shown.Add (Get<Text> ("Percentage").text + " " + Get<Slider> ("ProgressBar").value.ToString ("0.0"));
			Engine.Frame ();
		}
		Assert.Equal (new[] { "10% 0.1", "40% 0.4", "70% 0.7" }, shown);
	}

	[Fact]
	public void Main_menu_opens_with_backdrop_sound_sprites_and_banner ()
	{
		GlobalSettingInfo.Mute = true;
		Start (1);
		Assert.NotNull (Find ("MainMenuPanel"));
		Assert.Equal ("mainmenuscreen", Get<UITexture> ("ScreenImage").mainTexture.name);
		UIButton sound = Get<UIButton> ("MainMenuPanel/Sound");
		Assert.Equal (("Sounds_2", "Sounds_1"), (sound.normalSprite, sound.pressedSprite));
		Assert.Equal (0, AudioListener.volume);
		Assert.Contains ("Ad: banner shown", log.ToString ());
	}

	[Fact]
	public void Removed_ads_stay_away ()
	{
		// Writing the prefs file before Start makes RemoveAds set when the menu opens, so neither
		// the intro nor the shop may log an ad.
		File.WriteAllText (PlayerPrefs.path, "RemoveAds\ttrue\n");
		Start (1);
		Menu.OnPlayToBrief ();
		Menu.OnPressed_BackToMainMenuFromShop ();
		Assert.DoesNotContain ("Ad:", log.ToString ());
	}

	[Fact]
	public void Sound_button_mutes_in_the_menu_and_in_a_level ()
	{
		Start (1);
		// Two presses toggle Mute on and then off, and the listener volume goes to 0 and back to
		// 1.
		Menu.OnPressed_Sound ();
		Assert.True (GlobalSettingInfo.Mute);
		Assert.Equal ("Sounds_2", Get<UIButton> ("MainMenuPanel/Sound").normalSprite);
		Assert.Equal (0, AudioListener.volume);
		Menu.OnPressed_Sound ();
		Assert.Equal (1, AudioListener.volume);
		Start (2);
		Level.OnPressed_Sound ();
		Assert.Equal (Pressed, Level.m_SoundButton.state);
		Assert.Equal (0, AudioListener.volume);
	}

	[Fact]
	public void Mission_intro_types_the_story_then_goes_to_level_select ()
	{
		Start (1);
		Menu.OnPlayToBrief ();
		Assert.Contains ("Ad: interstitial 1", log.ToString ());
		Assert.NotNull (Find ("LoadingScreen"));
		// The loading screen lasts about 5 s, and one second after it closes 18 to 21 characters
		// of the story must be shown.
		Wait (5.1f);
		Assert.Null (Find ("LoadingScreen"));
		Assert.True (Get<AudioSource> ("TypewriteSound").isPlaying);
		Wait (1);
		Assert.InRange (Text ("WholeStoryLabel").Length, 18, 21);
		// By 24.1 s the typing sound has stopped, and 2 s later the shop opens.
		Wait (18.1f);
		Assert.False (Get<AudioSource> ("TypewriteSound").isPlaying);
		Assert.Null (Find ("ShopPanel"));
		Wait (2);
		Assert.NotNull (Find ("ShopPanel"));
	}

	[Fact]
	public void Level_select_shows_the_shop_with_levels_above_the_saved_one_locked ()
	{
		GlobalSettingInfo.Level = 3;
		Start (1);
		Menu.OnPressed_Play ();
		Assert.NotNull (Find ("ShopPanel"));
		Assert.Equal ("shopscreen", Get<UITexture> ("ScreenImage").mainTexture.name);
		Engine.Frame ();
		// With level 3 saved, buttons one to three must be Normal and four to six Disabled after
		// one frame.
		Assert.Equal (new[] { Normal, Normal, Normal, Disabled, Disabled, Disabled }, Menu.levels.Select (b => b.state));
	}

	[Fact]
	public void An_open_level_briefs_after_loading_and_a_locked_one_is_ignored ()
	{
		Start (1);
		GlobalSettingInfo.Level = 2;
		Engine.Frame ();
		Menu.OnPressed_Play ();
		// With level 2 saved, level 3 is locked, so pressing it shows no loading screen.
		Menu.On_Level3 ();
		Assert.Null (Find ("LoadingScreen"));
		Menu.On_Level2 ();
		Assert.NotNull (Find ("LoadingScreen"));
		Wait (5.1f);
		Assert.Null (Find ("LoadingScreen"));
		Assert.True (Get<AudioSource> ("TypewriteSound").isPlaying);
		Wait (15);
		Assert.Contains ("destroy 3 aircrafts", Text ("BriefPanel/offset/Story Label"));
	}

	[Fact]
	public void Starting_the_mission_loads_the_level_of_the_wave ()
	{
		Start (1);
		Menu.On_Level1 ();
		Wait (5.1f);
		// On_Start loads scene 2 and hides the banner, and Level.On_Start in that scene keeps
		// scene 2 loaded.
		Menu.On_Start ();
		Engine.Frame ();
		Assert.Equal (2, Application.loadedLevel);
		Assert.Contains ("Ad: banner hidden", log.ToString ());
		Engine.Frame ();
		Level.On_Start ();
		Engine.Frame ();
		Assert.Equal (2, Application.loadedLevel);
	}

	[Fact]
	public void Briefing_starts_the_mission_by_itself_unless_the_player_went_back ()
	{
		Start (1);
		Menu.On_Level1 ();
		Wait (5.1f);
		// Going back to the story cancels the automatic start, so the menu is still loaded 41 s
		// later, while a brief left alone loads scene 2 within 45.5 s.
		Menu.On_PlayToStory ();
		Wait (41);
		Assert.Equal (1, Application.loadedLevel);
		Menu.On_Level1 ();
		Wait (45.5f);
		Assert.Equal (2, Application.loadedLevel);
	}

	[Fact]
	public void Escape_steps_back_by_menu_state ()
	{
		Start (1);
		Menu.On_Level1 ();
		Wait (5.1f);
		// Each press of Escape goes one step back: from the brief to the shop, then to the main
		// menu, then to the quit confirmation.
		Engine.Press (KeyCode.Escape);
		Assert.NotNull (Find ("ShopPanel"));
		Engine.Press (KeyCode.Escape);
		Assert.Null (Find ("ShopPanel"));
		Assert.NotNull (Find ("MainMenuPanel"));
		Engine.Press (KeyCode.Escape);
		Assert.NotNull (Find ("ConfirmQuitPanel"));
		Start (2);
		// From a level, going back to the main menu loads scene 1 on the next frame.
		Level.OnPressed_BackToMainMenuFromShop ();
		Engine.Frame ();
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void Quit_asks_first ()
	{
		Start (1);
		Menu.OnPressed_Quit ();
		Assert.NotNull (Find ("ConfirmQuitPanel"));
		// No closes the dialog and leaves quit unset; only Yes sets Engine.quit.
		Menu.OnPressed_ConfirmNo ();
		Assert.Null (Find ("ConfirmQuitPanel"));
		Assert.NotNull (Find ("MainMenuPanel"));
		Assert.False (Engine.quit);
		Menu.OnPressed_ConfirmYes ();
		Assert.True (Engine.quit);
	}

	[Fact]
	public void More_rate_and_privacy_open_their_addresses ()
	{
		Start (1);
		// The test sets both Android links so the log can be matched against them.
		Menu.urlMoreAndroid = "http://more.example";
		Menu.urlRateAndroid = "http://rate.example";
		Menu.OnPressed_More ();
		Menu.OnPressed_Rate ();
		Menu.OnPressed_Privacy ();
		Assert.Contains ("OpenURL http://more.example", log.ToString ());
		Assert.Contains ("OpenURL http://rate.example", log.ToString ());
		Assert.Contains ("OpenURL http://www.gamestudio.example/privacy-policy.php", log.ToString ());
	}

	[Fact]
	public void Controls_choose_tilt_or_swipe ()
	{
		Start (1);
		Menu.On_SelectTilt ();
		Assert.Equal (GlobalSettingInfo.SensorType.Tilt, GlobalSettingInfo.Sensor);
		Menu.On_SelectSwipe ();
		Assert.Equal (GlobalSettingInfo.SensorType.Swipe, GlobalSettingInfo.Sensor);
	}

	[Fact]
	public void Menu_runs_the_in_game_buttons_with_its_player ()
	{
		Start (1);
		// The menu scene also answers the in-game controls: K pauses, On_Resume resumes, Next
		// refills health and brings in Wave1, SupplyAmmo arms 2000 rounds, and On_Replay reloads
		// scene 1.
		Engine.Press (KeyCode.K);
		Assert.NotNull (Find ("PausePanel"));
		Assert.True (Player.Pause.Get ());
		Menu.On_Resume ();
		Wait (0.2f);
		Assert.NotNull (Find ("OnGamePanel"));
		Assert.False (Player.Pause.Get ());
		Player.Health.Set (10);
		Menu.OnPressed_Next ();
		Assert.Equal (100, Player.Health.Get ());
		Assert.NotNull (Get<enemyHealthBar> ("Wave1/Plane1"));
		Menu.SupplyAmmo ();
		Assert.Equal (2000, Player.ammo["4Gatlinggun"]);
		Menu.OnPressed_GameStart ();
		Menu.On_Replay ();
		Engine.Frame ();
		Assert.Equal (1, Application.loadedLevel);
	}
}
