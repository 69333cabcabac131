// Builds each scene's objects in code, as Unity would load them from the scene files: names, tags,
// parents, inspector fields and prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// The position in this list is the scene index: boot is 0, mainmenu 1, level1 to level6 are 2
	/// to 7, progress 8 and inventory 9. Engine runs an entry's build when it loads that scene.
	/// </summary>
	public static readonly List<(string name, Action build)> All = new List<(string name, Action build)>
	{
		("boot", Boot),
		("mainmenu", () => Build (typeof (GameManager), 0)),
		("level1", () => Level (1)),
		("level2", () => Level (2)),
		("level3", () => Level (3)),
		("level4", () => Level (4)),
		("level5", () => Level (5)),
		("level6", () => Level (6)),
		("progress", Progress),
		("inventory", Inventory)
	};

	// Planes and helicopters of each wave, as the briefings count them
	static readonly int[,] waves = { { 2, 0 }, { 3, 0 }, { 3, 2 }, { 4, 3 }, { 10, 0 }, { 15, 0 } };

	/// <summary>
	/// Build makes these afresh and Enemy reads them, so a level must run Build before it makes
	/// enemies. Boot, Progress and Inventory leave them as they were.
	/// </summary>
	static Transform explosion, splash;
	static GameObject bullet;
	static AudioClip blast;

	static GameObject Make (string name, Transform parent = null, bool active = true)
	{
		var g = new GameObject (name);
		g.transform.parent = parent;
		g.SetActive (active);
		return g;
	}

	static T Add<T> (string name, Transform parent = null, bool active = true) where T : Component => Make (name, parent, active).AddComponent<T> ();

	static void Boot ()
	{
		Add<LoadingMainMenu> ("LoadingMainMenu");
		AudioSource music = Add<AudioSource> ("Music");
		music.playOnAwake = music.loop = true;
		music.gameObject.AddComponent<DontDestroy> ();
	}

	static void Progress ()
	{
		Looading loading = Add<Looading> ("Loading");
		loading.ProgressBar = Add<Slider> ("ProgressBar", loading.transform);
		loading.Percentage = Add<Text> ("Percentage", loading.transform);
	}

	static void Level (int wave)
	{
		// Build comes first so that bullet, explosion and splash exist for the spawner's enemies.
		Build (typeof (OnGameManager), wave);
		Add<ScoreManager> ("ScoreManager");
		EnemySpawner spawner = Add<EnemySpawner> ("EnemySpawner");
		spawner.transform.position = new Vector3 (0, 70, 500);
		// One prefab for each enemy of the wave, planes first: level 3 gets 3 Plane and 2
		// Helicopter prefabs. They stay out of the scene, and the spawner clones them at its own
		// position.
		spawner.m_Enemies = Enumerable.Range (0, waves[wave - 1, 0] + waves[wave - 1, 1])
			.Select (i => Engine.Prefab (Enemy (i < waves[wave - 1, 0] ? "Plane" : "Helicopter", null))).ToArray ();
	}

	// A manager scene: the UI its manager reads, the player, the sounds, the waves and the water
	static void Build (Type manager, int wave)
	{
		// Because they are kept out of the scene as prefabs, these objects are not in the list
		// that the next load clears. The enemies' EnemyAir and FallDown hold references to them.
		explosion = Engine.Prefab (Make ("Explosion")).transform;
		splash = Engine.Prefab (Make ("Splash")).transform;
		bullet = Engine.Prefab (Add<Collider> ("Bullet").gameObject);
		bullet.tag = "Bullet";
		blast = new AudioClip { name = "explosion", length = 2 };

		Transform root = Make ("UI Root").transform, camera = Make ("Camera", root).transform;
		// Every panel hangs under UI Root/Camera and starts inactive unless told otherwise. The
		// menu panel is active only in mainmenu (wave 0), and the game panel only in a level.
		Transform Panel (string name, bool active = false) => Make (name, camera, active).transform;
		Transform menu = Panel ("MainMenuPanel", wave == 0), shop = Panel ("ShopPanel"), game = Panel ("OnGamePanel", wave > 0), pause = Panel ("PausePanel");
		Transform next = Panel ("NextPanel"), next2 = Panel ("NextPanel2"), replay = Panel ("ReplayPanel");
		Transform brief = Panel ("BriefPanel"), whole = Panel ("WholeMission");
		// Each result label exists twice under one name, once under NextPanel and once under
		// ReplayPanel, and the manager gets both as an array.
		UILabel[] Results (string name) => new[] { Add<UILabel> (name, next), Add<UILabel> (name, replay) };
		GameObject player = Make ("AdvancedPlayer");
		player.tag = "Player";
		player.AddComponent<AudioSource> ();
		player.AddComponent<Collider> ();
		player.AddComponent<vp_FPPlayerEventHandler> ();
		Add<AudioSource> ("TypewriteSound");
		// Alaram is made disabled, with playOnAwake and loop already set for when it is switched
		// on.
		AudioSource alarm = Add<AudioSource> ("Alaram");
		alarm.enabled = false;
		alarm.playOnAwake = alarm.loop = true;
		Add<Collider> ("Water").gameObject.tag = "Water";

		// Each key is a field name of the manager type and each value is what the inspector would
		// hold. One table serves both GameManager and OnGameManager.
		var fields = new Dictionary<string, object>
		{
			["m_MainMenuPanel"] = menu.gameObject,
			["m_ShopPanel"] = shop.gameObject,
			["m_OnGamePanel"] = game.gameObject,
			["m_PausePanel"] = pause.gameObject,
			["m_NextPanel"] = next.gameObject,
			["m_NextPanel2"] = next2.gameObject,
			["m_ReplayPanel"] = replay.gameObject,
			["m_StoryPanel"] = brief.gameObject,
			["WholeMissionPanel"] = whole.gameObject,
			["m_ConfirmQuitPanel"] = Panel ("ConfirmQuitPanel").gameObject,
			["m_LogoMark"] = Panel ("LogoMark").gameObject,
			["m_CompleteWavePanel"] = Panel ("CompleteWavePanel").gameObject,
			["m_FailedPanel"] = Panel ("FailedPanel").gameObject,
			["loadingScreen"] = Panel ("LoadingScreen").gameObject,
			["m_Typist"] = Add<UILabel> ("Story Label", Make ("offset", brief).transform).gameObject,
			["m_WholeGameMission"] = Add<UILabel> ("WholeStoryLabel", Make ("offset", whole).transform).gameObject,
			["TipLabel"] = Add<UILabel> ("TipLabel", camera, false).gameObject,
			["m_ScreenImage"] = Add<UITexture> ("ScreenImage", camera),
			["m_SoundButton"] = Add<UIButton> ("Sound", menu),
			["m_SoundButton2"] = Add<UIButton> ("Sound", pause),
			["levels"] = Enumerable.Range (1, 6).Select (i => Add<UIButton> ("Level" + i, shop)).ToArray (),
			["healthLabel"] = Add<UILabel> ("Health", game),
			["m_LabelAmmo"] = Add<UILabel> ("Ammo", game),
			["healthbar"] = Add<UISlider> ("HealthBar", game),
			["ammo_bar"] = Add<UISlider> ("AmmoBar", game),
			["m_TimeLabel"] = Add<UILabel> ("Time", game),
			["briefTitle"] = Add<UISprite> ("Title", brief),
			["briefTitle2"] = Add<UISprite> ("Title", next2),
			["briefLabel2"] = Add<UILabel> ("Brief", next2),
			["scoreLabels"] = Results ("Score"),
			["killLabels"] = Results ("Kills"),
			["ammoLabels"] = Results ("Ammo"),
			["timeLabels"] = Results ("Time"),
			["levelLabels"] = Results ("Level"),
			["Wave"] = Enumerable.Range (0, 6).Select (Wave).ToArray (),
			["m_radar"] = Add<RadarSystem> ("Radar"),
			["tc"] = Add<TouchController> ("TouchController"),
			["m_Camera"] = player.AddComponent<vp_FPCamera> (),
			["m_Inputer"] = player.AddComponent<vp_FPInput> (),
			["m_crosshair"] = player.AddComponent<vp_SimpleCrosshair> (),
			["currentWave"] = wave
		};
		// The menu's manager is handed the player; a level's finds it by its tag
		if (wave == 0)
			fields["Player"] = player;
		// Engine puts off Awake while a scene is being built, so all these fields are set before
		// the manager wakes.
		Component component = Make ("GameManager", root).AddComponent (manager);
		// GetField sees public fields only, and ?. skips the keys that the manager type does not
		// declare.
		foreach (var field in fields)
			manager.GetField (field.Key)?.SetValue (component, field.Value);
	}

	/// <summary>
	/// An inactive Wave root holds the wave's enemies in a row, 30 apart at height 70. Wave index 3
	/// has 4 planes and 3 helicopters: Plane1 to Plane4 stand at x 0 to 90, and Helicopter5 to
	/// Helicopter7 at x 120 to 180, since the numbering runs on across both kinds.
	/// </summary>
	static GameObject Wave (int index)
	{
		GameObject wave = Make ("Wave" + (index + 1), null, false);
		for (int i = 0; i < waves[index, 0] + waves[index, 1]; i++)
			Enemy ((i < waves[index, 0] ? "Plane" : "Helicopter") + (i + 1), wave.transform).transform.position = new Vector3 (i * 30, 70, 400);
		return wave;
	}

	static GameObject Enemy (string name, Transform parent)
	{
		// Every enemy gets 30 HP, the shared bullet prefab and one Launcher child that carries the
		// launch particle.
		GameObject enemy = Make (name, parent);
		enemy.tag = "Enemy";
		enemy.AddComponent<hoMove> ();
		enemy.AddComponent<Collider> ();
		enemy.AddComponent<Rigidbody> ();
		enemy.AddComponent<MeshRenderer> ();
		EnemyAir air = enemy.AddComponent<EnemyAir> ();
		air.HPOfEnemy = 30;
		air.bullet = bullet;
		air.launchers = new[] { Make ("Launcher", enemy.transform).transform };
		air.launchParticle = air.launchers[0].gameObject.AddComponent<ParticleEmitter> ();
		// Waits, switched off, until the aircraft is shot down
		FallDown fall = enemy.AddComponent<FallDown> ();
		fall.enabled = false;
		fall.explosion = explosion;
		fall.waterParticle = splash;
		fall.m_ExplosionSoundFx = blast;
		fall.brokenParticleEffect = Add<ParticleEmitter> ("Smoke", enemy.transform).gameObject;
		fall.m_TypeOfPlane = FallDown.TypeOfPlane.Flighter;
		// StartsWith lets both the prefab name Helicopter and numbered names such as Helicopter5
		// become choppers with rotors.
		if (name.StartsWith ("Helicopter"))
		{
			fall.m_TypeOfPlane = FallDown.TypeOfPlane.Chopper;
			SpinRotors rotors = enemy.AddComponent<SpinRotors> ();
			rotors.rotorAxis = SpinRotors.RotorAxis.Upward;
			rotors.forwardPropellers = new[] { Make ("Rotor", enemy.transform).transform, Make ("TailRotor", enemy.transform).transform };
			enemy.AddComponent<DontSpin> ();
		}
		return enemy;
	}

	static void Inventory ()
	{
		// Item ids run from 1 to 5 in the order of names, so EquipItems' ids 1 and 4 are Sword and
		// Armour.
		InvDatabase database = Add<InvDatabase> ("Database");
		string[] names = { "Sword", "Shield", "Helmet", "Armour", "Axe" };
		InvBaseItem.Slot[] slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head, InvBaseItem.Slot.Body, InvBaseItem.Slot.Weapon };
		for (int i = 0; i < names.Length; i++)
			database.items.Add (new InvBaseItem { id = i + 1, name = names[i], slot = slots[i], maxItemLevel = 10 });
		GameObject player = Make ("Player");
		InvEquipment equipment = player.AddComponent<InvEquipment> ();
		player.AddComponent<EquipItems> ().itemIDs = new[] { 1, 4 };
		Add<EquipRandomItem> ("EquipRandomItem").equipment = equipment;
		// Take (4) gives one UI slot for each of Weapon, Shield, Head and Body, since the fifth
		// entry, Axe's Weapon, would repeat the first. Each slot is named from its enum value, as
		// WeaponSlot.
		foreach (InvBaseItem.Slot slot in slots.Take (4))
		{
			UIEquipmentSlot ui = Add<UIEquipmentSlot> (slot + "Slot");
			ui.equipment = equipment;
			ui.slot = slot;
			ui.label = ui.gameObject.AddComponent<UILabel> ();
		}
	}
}
