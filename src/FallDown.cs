using UnityEngine;

/// <summary>
/// Enemy aircraft that spins down, then blows up on water or on any non-bullet hit, or on its own
/// after seven seconds.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class FallDown : MonoBehaviour
{

	// Explsion prefabs
	public Transform explosion;
	public Transform waterParticle;
	public GameObject brokenParticleEffect;

	// Explosion SFX
	public AudioClip m_ExplosionSoundFx;

	public enum TypeOfPlane
	{
		Flighter,
		Chopper
	}
	public TypeOfPlane m_TypeOfPlane = TypeOfPlane.Chopper;

	/// <summary>
	/// At 150 the chopper yaws 300 degrees per second and drifts 5 units per second along both
	/// world forward and right.
	/// </summary>
	float rotationSpeed = 150.0f;
	float speed = 100.0f;

	/// <summary>
	/// Set once the plane has blown up, so the timed detonation does not blow it up again.
	/// </summary>
	bool explosed = false;

	void Awake ()
	{
		gameObject.SetActive (true);
	}

	void Start ()
	{
		// To destroy gamobejct after some seconds
		Invoke ("Detonate", 7.0f);
		// Removes the object half a second after the timed detonation even if its sound clip is
		// longer.
		Destroy (gameObject, 7.5f);
	}

	// Update is called once per frame
	void Update ()
	{
		// For Chopper
		if (m_TypeOfPlane == TypeOfPlane.Chopper) {
			// Rotate the chopper
			transform.Rotate (Vector3.up * Time.deltaTime * rotationSpeed * 2, Space.World);

			// For flight motion
			transform.Translate (((Vector3.forward + Vector3.right) * Time.deltaTime) * (rotationSpeed) / 30, Space.World);
		} else {
			// For Flighter Plane
			transform.Rotate ((Vector3.up + Vector3.left) * Time.deltaTime, Space.World);
			// Rolls the fighter around its own nose at 330 degrees per second.
			transform.Rotate (transform.forward * Time.deltaTime * 330, Space.World);
			transform.Translate ((transform.forward * Time.deltaTime) * speed + (transform.right * Time.deltaTime * 10), Space.World);
		}
	}

	// When enemy collide with other gamgeobiect
	// Check for collider
	void OnCollisionEnter (Collision c)
	{
		if (c.collider.gameObject.CompareTag ("Water") && !explosed) {
			// explode
			Detonate ();

			// Effect water splah
			EffectWaterParticle ();

			explosed = true;

			// Hide Flighter model only
			if (m_TypeOfPlane == TypeOfPlane.Flighter) {
				MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();

				foreach (MeshRenderer mesh in renderers) {
					mesh.enabled = false;
				}
			}

		} else if (c.collider.gameObject.CompareTag ("Bullet")) {
			// Bullets never trigger anything here.
			return;
		} else {
			MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();

			foreach (MeshRenderer mesh in renderers) {
				mesh.enabled = false;
			}

			Detonate ();
			explosed = true;
			rotationSpeed = 0.0f;
			speed = 0.0f;
			// A very heavy body is hard for further contacts to push around.
			rigidbody.mass = 10000;
		}
	}

	void Detonate ()
	{
		if (explosed)
			return;

		// Stop rotating
		rotationSpeed = Mathf.Clamp (rotationSpeed, 0.0f, Time.deltaTime);

		// With the collider off, no further collision callbacks reach this object.
		collider.enabled = false;
		
		// Instantiate regular explosion
		if (explosion != null) {
			Transform explode = Instantiate (explosion, transform.position, transform.rotation) as Transform;
			if (explode != null) {
				Destroy (explode.gameObject, 1.0f);
			}
		}

		// Instantiate broken particle Effect
		if(brokenParticleEffect != null){
			foreach(ParticleEmitter p in brokenParticleEffect.GetComponentsInChildren<ParticleEmitter>()){
				// Existing particles are detached so they outlive their old parent.
				p.emit = false;
				p.transform.parent = null;
			}
		}
		
		// If explosion audio clip is givean the play sound
		if(m_ExplosionSoundFx){
			audio.clip = m_ExplosionSoundFx;
			audio.rolloffMode = AudioRolloffMode.Linear;
			audio.playOnAwake = true;
			audio.loop = false;
			audio.Play();

			// Keeps the object alive just long enough for the clip to finish.
			Destroy(gameObject,m_ExplosionSoundFx.length);
		}
		else{
			// Destory the gameobject
			Destroy (gameObject);
		}
	}

	void EffectWaterParticle ()
	{
		// Effect on water hit
		if (waterParticle) {
			Instantiate (waterParticle, transform.position, Quaternion.identity);
		}
	}
}
