/*
 * Drives the ball's bounce. Each bounce is a coroutine that rises from jumpBase to jumpApex and
 * falls back over two jumpDuration halves, asking the game controller to move the platforms as it
 * starts. On landing, it looks for a spawned platform within reach and settles spot hits, misses,
 * scoring and challenge-level failure. It then chains the next bounce, freezes until
 * RestartBounce, or reports death. Trigger callbacks set onSpot and onShooter during flight;
 * Bounce consumes onSpot on landing, and StartBounce consumes onShooter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour {

	[SerializeField] AppController appController;
	[SerializeField] GameController gameController;
	[SerializeField] ChallengesController challengesController;
	[SerializeField] ParticleSystem[] confettiParticles;
	[SerializeField] string[] flavorStrings;

	[SerializeField] float jumpVelocity;
	[SerializeField] float deathBounceScalar;

	/// <summary>
	/// SetMaxVel derives maxYVel from these: the base plus one step per unit of value, capped at
	/// the max.
	/// </summary>
	[SerializeField] float maxYVelBase;
	[SerializeField] float maxMaxYVel;
	[SerializeField] float yVelStep;
	float maxYVel;

	/// <summary>
	/// jumpDuration is the length of each half of a bounce, so a whole bounce lasts twice as long;
	/// jumpHeight is added to the start height in _Start to get the apex.
	/// </summary>
	[SerializeField] float jumpDuration;
	[SerializeField] float jumpHeight;
	float jumpBase;
	float jumpApex;

	/// <summary>
	/// Landing state cached by GetPlatformBelow from the platform it finds; Bounce reads it after
	/// landing and clears the three had/was flags at the end of every forward bounce.
	/// </summary>
	bool onPlatform;
	bool platformHadSpot;
	bool platformWasMoving;
	bool platformHadShooter;
	PlatformController currentPlatform;
	PlatformController lastPlatform;

	/// <summary>
	/// onSpot is set by a "spot" trigger during flight. hitLastSpot records that the previous
	/// landing hit a spot and is passed to MovePlatforms and PlayAnim, then cleared once a new
	/// forward bounce has used it.
	/// </summary>
	bool onSpot;
	bool hitLastSpot;

	bool onShooter;

	/// <summary>
	/// Kept so StopBounce can halt the running bounce coroutine.
	/// </summary>
	IEnumerator currentBounce;

	[SerializeField] float twirlDuration;
	[SerializeField] float floatTwirlScalar;
	Vector3 floatTwirlAxis;
	Vector3 startPos;

	[SerializeField] Animation ballAnim;
	[SerializeField] Transform ballTransform;
	[SerializeField] Transform visualTransform;
	[SerializeField] MeshRenderer visualRenderer;
	[SerializeField] Rigidbody ballBody;
	[SerializeField] TrailRenderer trailRenderer;
	[SerializeField] SphereCollider ballCollider;
	[SerializeField] SphereCollider bigBallCollider;
	[SerializeField] AudioSource playerSource;
	[SerializeField] AudioClip bounceSound;
	[SerializeField] AudioClip deathSound;
	[SerializeField] AudioClip starSound;
	[SerializeField] AudioClip spotSound;
	[SerializeField] AudioClip shooterUpSound;
	[SerializeField] GameObject[] balls;
	/// <summary>
	/// Index of the ball model currently shown; it starts at 0, so SwitchBall treats ball 0 as the
	/// one active at load.
	/// </summary>
	int previouslySelectedBallIndex;
	int upAndUpIndex;

	bool justSwished;
	bool started;
	float lastJumpTime;

	/// <summary>
	/// Set when a landing froze gameplay because neither AUTO nor a held finger was present;
	/// RestartBounce acts only while it is set.
	/// </summary>
	bool slidingLocked;
	bool stoppedOnPlatform;



	/// <summary>
	/// Captures the rest position; every bounce oscillates between its Y and that Y plus
	/// jumpHeight, so this must run before any bounce.
	/// </summary>
	public void _Start () {
		startPos = transform.localPosition;
		jumpBase = startPos.y;
		jumpApex = jumpBase + jumpHeight;

		started = true;
	}


	/// <summary>
	/// Puts the ball back at its start pose with the small collider on and the big one off, and
	/// clears landing, spot and progression state. On the first call it runs _Start so that
	/// startPos is valid.
	/// </summary>
	public void _Restart () {

		if (!started) {
			_Start ();
		}

		ballAnim.Stop ();

		maxYVel = maxYVelBase;

		transform.localPosition = startPos;
		transform.localRotation = Quaternion.identity;
		ballTransform.localRotation = Quaternion.identity;
		ballCollider.enabled = true;
		ballCollider.enabled = true;
		bigBallCollider.enabled = false;
		visualRenderer.enabled = true;
		justSwished = false;

		onPlatform = true;
		platformHadSpot = false;
		platformWasMoving = false;
		platformHadShooter = false;
		currentPlatform = null;

		onSpot = false;
		hitLastSpot = false;

		upAndUpIndex = 0;

		lastJumpTime = -100f;
	}

	/// <summary>
	/// Deactivating the GameObject also stops every coroutine running on this component, including
	/// the current bounce, so Resume alone does not continue a bounce.
	/// </summary>
	public void Pause () {
		this.gameObject.SetActive (false);
	}

	public void Resume () {
		this.gameObject.SetActive (true);
	}

	public void SetJumpDuration (float jumpDur) {
		jumpDuration = jumpDur;
	}

	/// <summary>
	/// Places the ball at the start X and Z but the given height, keeps landing state as it is, and
	/// starts a bounce with sound right away.
	/// </summary>
	public void Revive (float yPos) {
		ballAnim.Stop ();
		maxYVel = maxYVelBase;
		Vector3 pos = startPos;
		pos.y = yPos;
		transform.localPosition = pos;
		transform.localRotation = Quaternion.identity;
		ballCollider.enabled = true;
		ballCollider.enabled = true;
		bigBallCollider.enabled = false;
		visualRenderer.enabled = true;
		justSwished = false;

		lastJumpTime = -100f;
		StartBounce (true);
	}

	/// <summary>
	/// StartCoroutine runs Bounce up to its first yield before returning, so MovePlatforms still
	/// receives the current platform. Only afterwards is currentPlatform cleared and onPlatform set
	/// false until the next landing finds one.
	/// </summary>
	public void StartBounce (bool playSound) {


		stoppedOnPlatform = false;

		RandomizeFloatTwirlDir ();

		ballAnim.Play ("squash", PlayMode.StopAll);
		currentBounce = Bounce (jumpDuration);
		StartCoroutine (currentBounce);
		// A bounce without sound, which StartBounce(!hitLastSpot) gives right after a spot hit,
		// gets a twirl instead; a shooter hit adds a front flip over the whole bounce.
		if (playSound) {
			gameController.PlaySound (playerSource, bounceSound, upAndUpIndex, true);
		}
		if (!playSound) {
			StartCoroutine (Twirl (jumpDuration * 2f));
		}
		if (onShooter) {
			StartCoroutine (Frontflip (jumpDuration * 2f));
		}

		currentPlatform = null;
		onPlatform = false;
		onShooter = false;
	}

	/// <summary>
	/// Bounces in place without moving the platforms, flipping and twirling over both halves. The
	/// caller can yield on it to wait for the landing, after which two haptic pulses fire 0.05
	/// seconds apart if vibration is on.
	/// </summary>
	public IEnumerator FlipInPlace () {
		StartCoroutine (Frontflip (jumpDuration * 2f));
		StartCoroutine (Twirl (jumpDuration * 2f));
		currentBounce = Bounce (jumpDuration, false);
			
		yield return StartCoroutine (currentBounce);

		//native stuff
		if (appController.vibrationEnabled) {
			
			Native.HapticFeedback (2);
			yield return new WaitForSeconds (0.05f);
			Native.HapticFeedback (1);

		}
	}

	/// <summary>
	/// Example: with maxYVelBase 10, yVelStep 0.5 and value 6, maxYVel is 13, or maxMaxYVel if that
	/// is lower.
	/// </summary>
	public void SetMaxVel (float value) {
		maxYVel = maxYVelBase + value * yVelStep;
		maxYVel = Mathf.Min (maxYVel, maxMaxYVel);
	}

	public Vector3 GetPos () {
		return transform.position;
	}

	public Rigidbody GetBody () {
		return ballBody;
	}

	public int GetUpAndUpIndex () {
		return upAndUpIndex;
	}

	public PlatformController GetLastPlatform () {
		return lastPlatform;
	}

	/// <summary>
	/// Takes the first spawned platform whose position lies within 0.66 times its scale of the
	/// ball; a scale of 1.5, for example, allows 0.99 units of 3D distance. On a match, it caches
	/// the platform's spot, moving and shooter flags, makes the platform static unless AUTO is on,
	/// and marks it completed. With no match, currentPlatform stays null and onPlatform keeps its
	/// earlier value.
	/// </summary>
	void GetPlatformBelow () {
		List<PlatformController> plats = gameController.GetSpawnedPlatforms ();
		int numPlats = plats.Count;
		currentPlatform = null;
		for (int a = 0; a < numPlats; a++) {
			float dist = Vector3.Distance (plats[a].GetPos (), transform.position);
			float passingDist = 0.66f * plats[a].GetPlatformScale ();
			if (dist < passingDist) {
				currentPlatform = plats[a];
				lastPlatform = plats[a];
				onPlatform = true;

				platformHadSpot = currentPlatform.GetSpotEnabled ();
				platformWasMoving = currentPlatform.GetMovingEnabled ();
				platformHadShooter = currentPlatform.GetShooterEnabled ();

				if (!appController.AUTO) {
					currentPlatform.MakeStatic ();
				}
				currentPlatform.completed = true;
				return;
			}
		}
	}

	public void OnTriggerEnter (Collider other) {
		
		if (other.tag == "shooter") {
			// The shooter collider sits two levels below the platform object, so its grandparent
			// carries the PlatformController.
			PlatformController plat = other.transform.parent.transform.parent.GetComponent<PlatformController> ();

			StartCoroutine (plat.ShootShooter ());

			gameController.PlaySound (playerSource, shooterUpSound, 0, false);
			gameController.OnShooter ();
			onShooter = true;
		} else if (other.tag == "spot") {
			// Only flags the hit; Bounce handles it on landing.
			onSpot = true;
		}
	}

	public void OnTriggerExit (Collider other) {
		if(other.tag == "platform") {
			currentPlatform = null;
			onPlatform = false;
		}
	}

	/// <summary>
	/// Shows the new model before hiding the old one and redirects visualTransform so FloatTwirl
	/// spins the visible ball; selecting the current index does nothing.
	/// </summary>
	public void SwitchBall (int index) {
		if (index == previouslySelectedBallIndex) {
			return;
		}
		balls[index].SetActive (true);
		balls[previouslySelectedBallIndex].SetActive (false);
		visualTransform = balls[index].transform;
		previouslySelectedBallIndex = index;
	}

	/// <summary>
	/// Reads the Standard shader's metallic and smoothness (_Glossiness) values, falling back to a
	/// renderer among the ball's children when the ball object itself has none.
	/// </summary>
	public void GetMaterialValuesForBall (int ballIndex, ref float metallic, ref float smoothness) {
		MeshRenderer rend = balls[ballIndex].GetComponent<MeshRenderer> ();
		if (rend == null) {
			rend = balls[ballIndex].GetComponentInChildren<MeshRenderer> ();
		}
		metallic = rend.material.GetFloat ("_Metallic");
		smoothness = rend.material.GetFloat ("_Glossiness");

	}

	public void Confetti () {
		int numParticles = confettiParticles.Length;
		for (int a = 0; a < numParticles; a++) {
			confettiParticles[a].Play ();
		}
	}

	public void StopBounce () {
		if (currentBounce != null) {
			StopCoroutine (currentBounce);
		}
	}
	/// <summary>
	/// Rises for duration, then falls for duration. Outside the tutorial, and on the first tutorial
	/// platform, the platform move spans the whole bounce (2 × duration); on later tutorial
	/// platforms it spans one half. From the third tutorial platform on, the ball also waits at the
	/// apex for the expected input and then starts a second half-length move.
	/// </summary>
	IEnumerator Bounce(float duration, bool moveForward = true) {
		float bottom = jumpBase;
		float apex = jumpApex;

		float time = 0f;

		if (moveForward) {
			if (gameController.tutorialActive) {
				if (gameController.tutorialPlatformsHit == 0) {
					StartCoroutine (gameController.MovePlatforms (jumpDuration * 2f, currentPlatform, hitLastSpot, duration * 2f));
				} else if (gameController.tutorialPlatformsHit == 1) {
					StartCoroutine (gameController.MovePlatforms (jumpDuration * 1f, currentPlatform, hitLastSpot, duration * 1f));
				} else if (gameController.tutorialPlatformsHit >= 2) {
					StartCoroutine (gameController.MovePlatforms (jumpDuration * 1f, currentPlatform, hitLastSpot, duration * 1f));
					hitLastSpot = false;
					gameController.tutorialAllowRotation = true;
				}
			} else {
				StartCoroutine (gameController.MovePlatforms (jumpDuration * 2f, currentPlatform, hitLastSpot, duration * 2f));
				hitLastSpot = false;
			}
			
		}

		while (time < duration) {
			time += Time.deltaTime;
			float perc = Tools.Juice (time / duration, Tools.Flavor.CUBE_UP);
			// Mathf.Lerp clamps its parameter, so an eased value above 1 on the final frame can't
			// carry the ball past the apex.
			float lerpY = Mathf.Lerp (bottom, apex, perc);
			transform.localPosition = new Vector3 (transform.localPosition.x, lerpY, transform.localPosition.z);

			if (moveForward) {
				if (appController.LEVELING_ENABLED) {
					// The slider covers the whole bounce: time / (2·duration) runs from 0 to 0.5
					// while rising, and (duration + time) / (2·duration) runs from 0.5 to 1 while
					// falling. For example, duration 0.4 and 0.2 s into the fall gives 0.75.
					gameController.SetSliderPos (time / (duration * 2f));
				}
			}

			yield return new WaitForEndOfFrame();
		}

		if (moveForward) {
			if (gameController.tutorialActive) {
				if (gameController.tutorialPlatformsHit >= 2) {
					gameController.TutPlayAnimToNextPlatform ();
					// tutorialMoving is held false on every frame of the wait, then set true once
					// input arrives and the second move starts.
					while (!gameController.tutorialGotCorrectInput) {
						gameController.tutorialMoving = false;
						yield return null;
					}
					gameController.tutorialMoving = true;
					StartCoroutine (gameController.MovePlatforms (jumpDuration * 1f, currentPlatform, hitLastSpot, duration * 1f));
					hitLastSpot = false;
					gameController.tutorialGotCorrectInput = false;
					gameController.tutorialStepIndex++;
				}
			}
		}


		time = 0f;

		while (time < duration) {
			time += Time.deltaTime;
			float perc = Tools.Juice (time / duration, Tools.Flavor.CUBE_DOWN);
			float lerpY = Mathf.Lerp (apex, bottom, perc);
			transform.localPosition = new Vector3 (transform.localPosition.x, lerpY, transform.localPosition.z);

			if (moveForward) {
				if (appController.LEVELING_ENABLED) {
					gameController.SetSliderPos ((duration + time) / (duration * 2f));
				}
			}

			yield return new WaitForEndOfFrame();
		}
		// In-place bounces end here, with no landing check, scoring or death.
		if (!moveForward) {
			yield break;
		}

		GetPlatformBelow ();

		// A spot hit advances progression, plays the spot sound and sets hitLastSpot, so the next
		// bounce skips its sound and twirls.
		if (onSpot) {
			if (currentPlatform != null) {
				currentPlatform.GetSpot (appController.VR);
			}
			gameController.OnSpot (platformHadSpot, platformWasMoving, platformHadShooter);
			gameController.IncrementProgressionIndex ();
			gameController.PlaySound (playerSource, spotSound, 0, false);
			onSpot = false;
			hitLastSpot = true;
		} else if (platformHadSpot) {
			gameController.ResetProgressionIndex ();
			int currentLevel = challengesController.GetCurrentLevel ();
			switch (currentLevel) {
				case 24:
				case 25:
				case 27:
				case 28:
					Die ();
					yield break;
			}
			switch (currentLevel) {
				case 1:
				case 10:
				case 15:
				case 19:
				case 37:
				case 47:
					Die ();
					yield break;
			}
		}

		// AddToScore reports whether this score completed a challenge level; if so, no popup is
		// shown, and the branch below neither bounces nor freezes.
		bool finishedChallengeLevel = false;
		if (currentPlatform != null) {
			int deltaScore = gameController.GetScoreDelta ();
			finishedChallengeLevel = gameController.AddToScore (deltaScore);
			if (!finishedChallengeLevel && !gameController.tutorialActive) {
				string flavorString = flavorStrings[Random.Range (0, flavorStrings.Length)];
				currentPlatform.PlayAnim (deltaScore, flavorString, hitLastSpot);
			}
		}
		// Landed and still playing: bounce again if AUTO is on or a finger is held, otherwise
		// freeze until RestartBounce. No platform under the ball means death.
		if (onPlatform && !finishedChallengeLevel) {
			if (appController.AUTO || gameController.fingerDown) {
				StartBounce (!hitLastSpot);
			} else {
				FreezeMovement ();
			}
			if (!onSpot) {
				gameController.OnLandedOnPlatform (platformHadSpot, platformWasMoving, platformHadShooter);
			}
		} else if (!onPlatform) {
			StartCoroutine (gameController.OnPlayerDeath ());
			gameController.PlaySound (playerSource, deathSound, 0, false);
		}
		// Cleared after every forward landing so stale platform flags can't carry into the next
		// one.
		platformHadSpot = false;
		platformWasMoving = false;
		platformHadShooter = false;
	}

	/// <summary>
	/// Resumes only a bounce stopped by FreezeMovement, unfreezing gameplay first and playing the
	/// bounce sound.
	/// </summary>
	public void RestartBounce () {
		if (stoppedOnPlatform) {
			gameController.gameplayFrozen = false;
			StartBounce (true);
		}
	}

	void FreezeMovement () {
		gameController.gameplayFrozen = true;
		stoppedOnPlatform = true;
	}






	public void Die () {
		StartCoroutine (gameController.OnPlayerDeath ());
		gameController.PlaySound (playerSource, deathSound, 0, false);
	}

	/// <summary>
	/// Spins around the up axis in a random direction, eased by SIN from the starting rotation. It
	/// makes a half turn (180°) when Random.value is at least 0.1, roughly nine times in ten, and a
	/// full turn otherwise.
	/// </summary>
	IEnumerator Twirl(float duration) {
		Quaternion start = ballTransform.localRotation;
		Vector3 turnDir = (Random.value >= 0.5f) ? -transform.up : transform.up;
		float turns = (Random.value >= 0.1f) ? .5f : 1f;
		turns *= 360f;
		float time = 0f;

		while (time < duration) {
			time += Time.deltaTime;
			float perc = Tools.Juice (time / duration, Tools.Flavor.SIN);
			float lerp = perc * turns;
			ballTransform.localRotation = start * Quaternion.AngleAxis (lerp, turnDir);

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// One full 360° turn around the forward axis, eased the same way.
	/// </summary>
	IEnumerator Frontflip(float duration) {
		Quaternion start = ballTransform.localRotation;
		Vector3 turnDir = transform.forward;
		float turns = 1f;
		turns *= 360f;
		float time = 0f;

		while (time < duration) {
			time += Time.deltaTime;
			float perc = Tools.Juice (time / duration, Tools.Flavor.SIN);
			float lerp = perc * turns;
			ballTransform.localRotation = start * Quaternion.AngleAxis (lerp, turnDir);

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Adds floatTwirlScalar degrees around the current random axis on each call.
	/// </summary>
	void FloatTwirl () {
		visualTransform.localRotation = visualTransform.localRotation * Quaternion.AngleAxis (floatTwirlScalar, floatTwirlAxis);

	}

	/// <summary>
	/// Each component lies in [-0.5, 0.5]; StartBounce re-rolls the axis at the start of every
	/// bounce.
	/// </summary>
	void RandomizeFloatTwirlDir () {
		floatTwirlAxis = new Vector3 (-0.5f + Random.value, -0.5f + Random.value, -0.5f + Random.value);
	}
}
