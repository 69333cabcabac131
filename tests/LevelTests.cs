/*
 * Covers play inside a level: the arming at start, the HUD bound to Player values, clearing a wave
 * and the results panels, failing by health, ammo or time, pausing, briefing the next wave,
 * choosing a level, and resupply. Timing checks use pairs of Wait calls that bracket a moment,
 * such as 11.9 s and 12.1 s for the tip label. Start(2) can be called again inside a test to reset
 * the level.
 */
using UnityEngine;
using Xunit;
using static UIButtonColor.State;

public class LevelTests : Play
{
	[Fact]
	public void Level_start_arms_the_gun_and_fades_the_tip_away ()
	{
		// Mute is set before Start so the level opens with its second sound button pressed.
		GlobalSettingInfo.Mute = true;
		Start (3);
		Assert.Equal (Pressed, Level.m_SoundButton2.state);
		Assert.Equal (90, Level.timeLimit);
		Assert.Equal ("4Gatlinggun", Player.weapon);
		Assert.Equal (1000, Player.CurrentWeaponAmmoCount.Get ());
		Assert.False (Player.Pause.Get ());
		Wait (11.9f);
		Assert.NotNull (Find ("TipLabel"));
		Wait (0.2f);
		Assert.Null (Find ("TipLabel"));
	}

	[Fact]
	public void Hud_shows_health_ammo_and_countdown_and_sounds_the_alarm_at_the_end ()
	{
		Start (2);
		Player.Health.Set (45);
		Player.CurrentWeaponAmmoCount.Set (250);
		Engine.Frame ();
		// Health 45 shows as 0.45 and ammo 250 as 0.25, which fits bars scaled to 100 health and
		// 1000 rounds.
		Assert.Equal (0.45f, Get<UISlider> ("HealthBar").value, 3);
		Assert.Equal ("250", Text ("OnGamePanel/Ammo"));
		Assert.Equal (0.25f, Get<UISlider> ("AmmoBar").value, 3);
		// "0 : 59" right after the start fits a 60-second limit for scene 2, while scene 3 has a
		// limit of 90.
		Assert.Equal ("Time: 0 : 59", Text ("OnGamePanel/Time"));
		Assert.False (Get<AudioSource> ("Alaram").enabled);
		Assert.Equal (Disabled, Level.levels[1].state);
		Wait (45);
		Assert.True (Get<AudioSource> ("Alaram").isPlaying);
	}

	[Fact]
	public void Clearing_the_wave_shows_the_results_and_unlocks_the_next_level ()
	{
		Start (2);
		Wait (2.1f);
		foreach (GameObject plane in GameObject.FindGameObjectsWithTag ("Enemy"))
			plane.GetComponent<EnemyAir> ().ApplyDamage (30);
		// The complete panel must show 10.7 s after the start, and the next panel 4.5 s after
		// that, with time stopped at timeScale 0.
		Wait (8.6f);
		Assert.NotNull (Find ("CompleteWavePanel"));
		Assert.False (Level.m_Inputer.AllowGameplayInput);
		Wait (4.5f);
		Assert.NotNull (Find ("NextPanel"));
		Assert.Equal ("Kills: 2", Text ("NextPanel/Kills"));
		Assert.Equal ("Level 1", Text ("NextPanel/Level"));
		// Clearing scene 2's wave saves level 2; the next test shows that a higher saved level is
		// not lowered.
		Assert.Equal (2, GlobalSettingInfo.Level);
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void Clearing_a_lower_wave_keeps_the_saved_level ()
	{
		Start (2);
		GlobalSettingInfo.Level = 4;
		Wait (4.1f);
		foreach (GameObject plane in GameObject.FindGameObjectsWithTag ("Enemy"))
			Object.Destroy (plane);
		Wait (6);
		Assert.NotNull (Find ("NextPanel"));
		Assert.Equal (4, GlobalSettingInfo.Level);
	}

	[Fact]
	public void Losing_all_health_fails_the_mission_and_resets_the_score ()
	{
		Start (2);
		// Points set before death must appear on the replay panel and are then reset to 0.
		ScoreManager.instance.currentPoints = 50;
		Player.Health.Set (0);
		Engine.Frame ();
		Assert.Equal (0, AudioListener.volume);
		// Escape after death must not open the pause panel.
		Engine.Press (KeyCode.Escape);
		Assert.Null (Find ("PausePanel"));
		Wait (1.5f);
		Assert.NotNull (Find ("FailedPanel"));
		Wait (2);
		Assert.NotNull (Find ("ReplayPanel"));
		Assert.Equal ("Mission Failed", Text ("ReplayPanel/Level"));
		Assert.Equal ("Score: 50", Text ("ReplayPanel/Score"));
		Assert.Equal (0, ScoreManager.instance.currentPoints);
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void Empty_ammo_fails_only_after_the_grace_and_time_runs_out ()
	{
		Start (2);
		// With no ammo, failure must come between 4.5 s and 5.5 s later; after a fresh Start(2),
		// the 60-second limit must fail between 59.5 s and 60.5 s.
		Player.CurrentWeaponAmmoCount.Set (0);
		Wait (4.5f);
		Assert.Null (Level.failBriefText);
		Wait (1);
		Assert.Equal ("Out of Ammo", Level.failBriefText);
		Start (2);
		Wait (59.5f);
		Assert.Null (Level.failBriefText);
		Wait (1);
		Assert.Equal ("Out of Time", Level.failBriefText);
	}

	[Fact]
	public void Pause_by_key_escape_or_button_and_resume ()
	{
		Start (2);
		// K pauses the game as Escape does: both open PausePanel and stop time.
		Engine.Press (KeyCode.K);
		Assert.NotNull (Find ("PausePanel"));
		Assert.Equal (0, Time.timeScale);
		Assert.True (Player.Pause.Get ());
		Level.On_Resume ();
		Wait (0.2f);
		Assert.Null (Find ("PausePanel"));
		Assert.NotNull (Find ("OnGamePanel"));
		Assert.Equal (1, Time.timeScale);
		Engine.Press (KeyCode.Escape);
		Assert.NotNull (Find ("PausePanel"));
		Level.On_Resume ();
		Level.OnPressed_Pause ();
		// After the second pause, the log must contain the interstitial ad numbered 2.
		Assert.Contains ("Ad: interstitial 2", log.ToString ());
	}

	[Fact]
	public void Next_wave_briefs_then_arms_the_player_and_sends_the_wave ()
	{
		Start (2);
		Level.On_Next ();
		Assert.Equal ("Level2", Get<UISprite> ("NextPanel2/Title").spriteName);
		Assert.Contains ("destroy 3 aircrafts", Text ("NextPanel2/Brief"));
		Player.Health.Set (20);
		// OnPressed_Next refills health to 100, arms 2000 rounds, and brings in the three Wave2
		// planes, each with a health bar.
		Level.OnPressed_Next ();
		Assert.Equal (100, Player.Health.Get ());
		Assert.Equal (2000, Player.CurrentWeaponAmmoCount.Get ());
		Assert.Equal (3, Find ("Wave2").GetComponentsInChildren<enemyHealthBar> ().Length);
		Wait (0.4f);
		Assert.Equal ("Time: 1 : 29", Text ("OnGamePanel/Time"));
		Assert.Null (Find ("NextPanel2"));
		Assert.NotNull (Find ("OnGamePanel"));
		// 15 damage leaves the bar at half, which puts a Wave2 plane's full health at 30.
		Get<EnemyAir> ("Wave2/Plane1").ApplyDamage (15);
		Engine.Frame ();
		Assert.Equal (0.5f, Get<enemyHealthBar> ("Wave2/Plane1").fraction);
		Level.On_Replay ();
		Engine.Frame ();
		// Replay after On_Next loads scene 3, the scene of the second wave.
		Assert.Equal (3, Application.loadedLevel);
	}

	[Fact]
	public void Choosing_a_level_in_a_level_briefs_it ()
	{
		Start (2);
		// Level 2 is still locked here, so On_Level2 opens no brief while On_Level1 does.
		Level.On_Level2 ();
		Assert.Null (Find ("BriefPanel"));
		Level.On_Level1 ();
		Assert.NotNull (Find ("BriefPanel"));
		Assert.Contains ("destroy 2 aircrafts", Text ("Story Label"));
		Assert.True (Get<AudioSource> ("AdvancedPlayer").isPlaying);
	}

	[Fact]
	public void Supply_adds_ammo_to_both_guns_and_refills_health ()
	{
		Start (2);
		Player.Health.Set (30);
		Level.SupplyAmmo ();
		Level.replenishHealth ();
		// Supply leaves 1000 rounds on the machine gun and 2000 on the Gatling gun, which starts
		// the level with 1000.
		Assert.Equal (1000, Player.ammo["3Machinegun"]);
		Assert.Equal (2000, Player.ammo["4Gatlinggun"]);
		Assert.Equal (100, Player.Health.Get ());
	}
}
