/*
 * Tests enemy aircraft and helicopters through the Play harness. Each test starts a scene by index
 * and then either calls EnemyAir's methods directly or sends messages with Program.Run. It moves
 * time on with Wait or with single Engine.Frame steps before it checks positions, components and
 * health. Several tests share the plane that the Plane helper returns and use it for measurements.
 */
using System;
using UnityEngine;
using Xunit;

public class EnemyTests : Play
{
	// A plane of a level with no time limit, set up to fly
	static EnemyAir Plane ()
	{
		Start (7);
		// Wave 3 is brought in before Get so that the Wave3 objects exist to be found by path.
		Level.WaveCome (3);
		EnemyAir air = Get<EnemyAir> ("Wave3/Plane1");
		air.SetupFlighter ();
		return air;
	}

	[Fact]
	public void Shot_down_aircraft_spins_down_and_explodes_on_the_water ()
	{
		Start (2);
		GameObject plane = Find ("Plane(Clone)");
		EnemyAir air = plane.GetComponent<EnemyAir> ();
		// Two hits leave 10 HP and the third brings the plane down; with ApplyDamage(25) leaving 5
		// in another test, this fits a start of 30 HP and 10 per hit.
		air.OnHit ();
		air.OnHit ();
		Assert.Equal (10, air.HPOfEnemy);
		Assert.False (plane.GetComponent<FallDown> ().enabled);
		air.OnHit ();
		// FallDown is switched on only by the killing hit, so the position must change during the
		// half-second Wait that follows.
		Assert.True (plane.GetComponent<FallDown> ().enabled);
		Vector3 before = plane.transform.position;
		Wait (0.5f);
		Assert.NotEqual (before, plane.transform.position);
		// Program.Run sends OnCollisionEnter to Plane(Clone) with Water as the other object, which
		// must spawn a splash and an explosion and start the plane's sound.
		Program.Run ("send Plane(Clone) OnCollisionEnter Water");
		Assert.NotNull (Find ("Splash(Clone)"));
		Assert.NotNull (Find ("Explosion(Clone)"));
		Assert.True (plane.GetComponent<AudioSource> ().isPlaying);
		// The plane must still be alive 1.9 s after hitting the water and gone by 2.1 s, which
		// places its removal at about 2 s; Assert on the object uses its implicit bool, which is
		// false once it is destroyed.
		Wait (1.9f);
		Assert.True (plane);
		Wait (0.2f);
		Assert.False (plane);
	}

	[Fact]
	public void Falling_aircraft_ignores_bullets_explodes_on_other_hits_or_after_seven_seconds ()
	{
		Start (2);
		Wait (2.1f);
		GameObject[] planes = GameObject.FindGameObjectsWithTag ("Enemy");
		foreach (GameObject plane in planes)
			plane.GetComponent<EnemyAir> ().ApplyDamage (30);
		planes[0].GetComponent<EnemyAir> ().Fire ();
		// Fire supplies a Bullet(Clone) to collide with, and the collider staying enabled shows
		// that a falling plane ignores bullets.
		Program.Run ("send Plane(Clone) OnCollisionEnter Bullet(Clone)");
		Assert.True (planes[0].GetComponent<Collider> ().enabled);
		// A hit from the player's aircraft ends the fall at once and turns off both the collider
		// and the renderer.
		Program.Run ("send Plane(Clone) OnCollisionEnter AdvancedPlayer");
		Assert.False (planes[0].GetComponent<Collider> ().enabled);
		Assert.False (planes[0].GetComponent<MeshRenderer> ().enabled);
		// planes[1] gets no collision, so its fall must time out: it is still solid 6.8 s after
		// the damage and no longer solid at 7.2 s.
		Wait (6.8f);
		Assert.True (planes[1].GetComponent<Collider> ().enabled);
		Wait (0.4f);
		Assert.False (planes[1].GetComponent<Collider> ().enabled);
	}

	[Fact]
	public void Hp_stops_at_zero_and_a_hit_at_zero_changes_nothing ()
	{
		EnemyAir air = Plane ();
		air.ApplyDamage (25);
		Assert.Equal (5, air.HPOfEnemy);
		air.OnHit ();
		Assert.Equal (0, air.HPOfEnemy);
		FallDown fall = air.GetComponent<FallDown> ();
		// FallDown is switched off by hand so that the next assert can show that a hit at 0 HP
		// does not switch it back on.
		fall.enabled = false;
		air.OnHit ();
		Assert.Equal (0, air.HPOfEnemy);
		Assert.False (fall.enabled);
	}

	[Fact]
	public void Enemy_finds_measures_turns_to_and_fires_at_the_player ()
	{
		EnemyAir air = Plane ();
		air.FindTarget ();
		Assert.Same (Find ("AdvancedPlayer").transform, air.target);
		// The player is 70 units higher and 400 units along, so the expected distance is sqrt(4900
		// + 160000) ≈ 406.08, the height is 70, and the plane at first faces directly away from
		// the player, at 180 degrees.
		Assert.Equal (Math.Sqrt (70 * 70 + 400 * 400), air.GetDistance (air.target), 2);
		Assert.Equal (70, air.GetHeightFormTarget (air.target));
		Assert.Equal (180, air.GetAngleBetweenTarget (air.target), 2);
		// The test only requires that a hundred TunNose calls bring the angle under 170 degrees;
		// it fixes no turn rate for each call.
		for (int i = 0; i < 100; i++)
			air.TunNose (air.target);
		Assert.True (air.GetAngleBetweenTarget (air.target) < 170);
		air.Fire ();
		Assert.NotNull (Find ("Bullet(Clone)"));
		// bursts counts calls to Emit on the launch emitter, so a value of 1 means one flash for
		// one Fire.
		Assert.Equal (1, air.launchParticle.bursts);
	}

	[Fact]
	public void Measures_give_minus_one_without_a_target ()
	{
		EnemyAir air = Plane ();
		// Each measure returns -1 for a null target instead of throwing.
		Assert.Equal (-1, air.GetDistance (null));
		Assert.Equal (-1, air.GetHeightFormTarget (null));
		Assert.Equal (-1, air.GetAngleBetweenTarget (null));
	}

	[Fact]
	public void Speed_stays_within_its_limits ()
	{
		EnemyAir air = Plane ();
		// Step measures how far one FlightForward call moves the plane along world z, which
		// assumes the plane heads along z.
		float Step ()
		{
			float z = air.transform.position.z;
			air.FlightForward ();
			return air.transform.position.z - z;
		}
		// 3000 frames of Accelerate, and then of SlowDown, reach the limits; one step then covers
		// speed times Engine.Step, which makes 100 and 30 the top and bottom speeds.
		for (int i = 0; i < 3000; i++)
		{
			air.Accelerate ();
			Engine.Frame ();
		}
		Assert.Equal (100 * Engine.Step, Step (), 2);
		for (int i = 0; i < 3000; i++)
		{
			air.SlowDown ();
			Engine.Frame ();
		}
		Assert.Equal (30 * Engine.Step, Step (), 2);
	}

	[Fact]
	public void Runaway_pitches_up_and_descent_turns_back_to_the_target ()
	{
		EnemyAir air = Plane ();
		air.FindTarget ();
		Engine.Frame ();
		air.RunAway ();
		Assert.True (air.GetFlighterBodyAngle () > 0);
		// RunAway raises mustCalcRotation and Descent clears it while turning the nose back, so
		// the angle to the target must shrink.
		Assert.True (air.mustCalcRotation);
		float before = air.GetAngleBetweenTarget (air.target);
		air.Descent ();
		Assert.False (air.mustCalcRotation);
		Assert.True (air.GetAngleBetweenTarget (air.target) < before);
	}

	[Fact]
	public void Avoiding_an_obstacle_shifts_away_from_it ()
	{
		EnemyAir air = Plane ();
		Engine.Frame ();
		Transform rock = Find ("Wave3/Plane2").transform;
		// Another plane of the same wave is passed in as the obstacle, and the plane is expected
		// to end up lower than y 70.
		air.AvoidObstacles (rock);
		Assert.True (air.transform.position.y < 70);
	}

	[Fact]
	public void Rotors_spin_about_their_axis_and_choppers_keep_level ()
	{
		Start (2);
		Level.WaveCome (3);
		GameObject chopper = Find ("Wave3/Helicopter4");
		Transform rotor = Find ("Wave3/Helicopter4/Rotor").transform;
		Wait (0.1f);
		// After 0.1 s the rotor's forward is about 50 degrees from world forward while its y stays
		// at 0, so the rotor spins about the vertical axis.
		Assert.Equal (50, Vector3.Angle (Vector3.forward, rotor.forward), 1);
		Assert.Equal (0, rotor.forward.y, 3);
		// With rotorAxis set to None the spin stops, so the rotation must match exactly 0.1 s
		// later.
		chopper.GetComponent<SpinRotors> ().rotorAxis = SpinRotors.RotorAxis.None;
		Quaternion still = rotor.rotation;
		Wait (0.1f);
		Assert.Equal (still, rotor.rotation);
		// A 30-degree roll about forward must be undone within one frame, which brings the
		// quaternion's z back to 0 and its w to 1.
		chopper.transform.rotation = Quaternion.AngleAxis (30, Vector3.forward);
		Engine.Frame ();
		Assert.Equal (0, chopper.transform.rotation.z);
		Assert.Equal (1, chopper.transform.rotation.w, 3);
	}
}
