// Stand-in for UFPS, the first-person player kit: the player's event handler holds health, pause,
// the current weapon and each weapon's ammo; camera, input, crosshair and inventory are parts with
// no more than their switches; vp_TimeUtility acts on Time.timeScale.
using System;
using System.Collections.Generic;
using UnityEngine;

public class vp_Value<V>
{
	readonly Func<V> get;
	readonly Action<V> set;

	public vp_Value (Func<V> get, Action<V> set)
	{
		this.get = get;
		this.set = set;
	}

	public V Get () => get ();

	public void Set (V value) => set (value);

	public override string ToString () => Get ().ToString ();
}

public class vp_Attempt
{
	readonly Func<object[], bool> attempt;

	public vp_Attempt (Func<object[], bool> attempt)
	{
		this.attempt = attempt;
	}

	public bool Try (params object[] args) => attempt (args);
}

public class vp_Message<V>
{
	public Action<V> Send;
}

public class vp_FPPlayerEventHandler : MonoBehaviour
{
	public float health = 100, damageFlash;
	public bool paused;
	public string weapon = "";
	public Dictionary<string, int> ammo = new Dictionary<string, int> ();
	public vp_Value<float> Health;
	public vp_Value<bool> Pause;
	public vp_Value<int> CurrentWeaponAmmoCount;
	// AddAmmo takes the weapon's name and the rounds; SetWeaponByName the weapon's name
	public vp_Attempt AddAmmo, SetWeaponByName;
	public vp_Message<float> HUDDamageFlash;

	void Awake ()
	{
		Health = new vp_Value<float> (() => health, v => health = v);
		Pause = new vp_Value<bool> (() => paused, v => paused = v);
		CurrentWeaponAmmoCount = new vp_Value<int> (() => ammo.GetValueOrDefault (weapon), v => ammo[weapon] = v);
		AddAmmo = new vp_Attempt (args => (ammo[(string)args[0]] = ammo.GetValueOrDefault ((string)args[0]) + Convert.ToInt32 (args[1])) > 0);
		SetWeaponByName = new vp_Attempt (args => (weapon = (string)args[0]) != null);
		HUDDamageFlash = new vp_Message<float> { Send = v => damageFlash = v };
	}
}

public class vp_FPCamera : MonoBehaviour
{
}

public class vp_FPInput : MonoBehaviour
{
	public bool AllowGameplayInput = true;
}

public class vp_SimpleCrosshair : MonoBehaviour
{
}

public class vp_SimpleInventory : MonoBehaviour
{
}

public static class vp_TimeUtility
{
	public static float TimeScale { get => Time.timeScale; set => Time.timeScale = value; }

	public static bool Paused { get => Time.timeScale == 0; set => Time.timeScale = value ? 0 : 1; }
}
