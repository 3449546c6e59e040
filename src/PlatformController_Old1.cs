/*
 * Splits a platform into gray ("platform"-tagged) and red ("red"-tagged) child sectors and
 * remembers each sector's local pose. It can either put the sectors back in place or throw them
 * apart with physics. _Start builds the sector arrays and saved poses once, and Setup calls it
 * lazily before restoring every sector and positioning the platform, so Setup must run before
 * Explode or _Recycle touch the arrays. Explode throws each sector outward with a random spin, and
 * a coroutine freezes and hides each one two seconds later. _Recycle freezes and reparents the
 * sectors, then calls Recycle on the GameObject, and the started, recycled and exploded flags keep
 * each step from repeating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformController_Old1 : MonoBehaviour {

	/// <summary>
	/// Impulse applied along each sector's outward direction in ThrowSector; the torque magnitude
	/// scales a random vector instead.
	/// </summary>
	const float throwMagnitude = 10f;
	const float torqueMagnitude = 6f;

	/// <summary>
	/// started lets Setup build the sector arrays only once; recycled blocks a second _Recycle
	/// until Setup clears it; exploded makes Explode act once per Setup.
	/// </summary>
	protected bool started;
	protected bool recycled;
	protected bool exploded;

	/// <summary>
	/// Parallel arrays: grayPosRot[i] holds the local pose of graySectors[i] captured in _Start,
	/// and the same holds for red. Setup relies on that index match to put each piece back.
	/// </summary>
	protected GameObject[] graySectors;
	GameObject[] redSectors;

	protected PosRot[] grayPosRot;
	protected PosRot[] redPosRot;

	/// <summary>
	/// Freezes every sector and reattaches it under this platform, including sectors still flying
	/// loose after Explode, then calls Recycle. The flag is set even when the guard skips the work,
	/// so repeated calls do nothing until Setup resets it.
	/// </summary>
	public void _Recycle () {
		if (!recycled) {
			int grayLength = graySectors.Length;
			for (int a = 0; a < grayLength; a++) {
				graySectors[a].GetComponent<Rigidbody> ().useGravity = false;
				graySectors[a].GetComponent<Rigidbody> ().isKinematic = true;
				graySectors[a].transform.SetParent (transform);
			}

			int redLength = redSectors.Length;
			for (int a = 0; a < redLength; a++) {
				redSectors[a].GetComponent<Rigidbody> ().useGravity = false;
				redSectors[a].GetComponent<Rigidbody> ().isKinematic = true;
				redSectors[a].transform.SetParent (transform);
			}
			gameObject.Recycle ();
		}
		recycled = true;
	}

		public float GetYPos () {
		return transform.position.y;
	}

	public float GetY () {
		return transform.position.y;
	}





	/// <summary>
	/// Makes two passes over the direct children. The first counts the "red" and "platform" tags so
	/// the arrays are sized exactly, and the second fills them in child order, ignoring any other
	/// tag. For example, children tagged platform, red, platform give graySectors {child 0, child
	/// 2} and redSectors {child 1}, and the saved poses keep that order.
	/// </summary>
	public virtual void _Start () {

		//Setup Sectors
		int numGray = 0;
		int numRed = 0;
		int childrenCount = transform.childCount;
		for (int a = 0; a < childrenCount; a++) {
			string tag = transform.GetChild (a).tag;
			switch (tag) {
				case "red":
					numRed++;
					break;
				case "platform":
					numGray++;
					break;
			}
		}
		graySectors = new GameObject[numGray];
		redSectors = new GameObject[numRed];
		int grayIndex = 0;
		int redIndex = 0;
		for (int a = 0; a < childrenCount; a++) {
			GameObject go = transform.GetChild (a).gameObject;
			string tag = go.tag;
			switch (tag) {
			case "red":
				redSectors[redIndex] = go;
				redIndex++;
				break;
			case "platform":
				graySectors[grayIndex] = go;
				grayIndex++;
				break;
			}
		}

		//Save PosRots
		grayPosRot = new PosRot[numGray];
		redPosRot = new PosRot[numRed];
		for (int a = 0; a < numGray; a++) {
			grayPosRot[a] = new PosRot(graySectors[a].transform.localPosition, graySectors[a].transform.localRotation);
		}
		for (int a = 0; a < numRed; a++) {
			redPosRot[a] = new PosRot(redSectors[a].transform.localPosition, redSectors[a].transform.localRotation);
		}



		started = true;
	}

	public virtual void _Update () {

	}

	/// <summary>
	/// Restores the platform for reuse: every sector is reactivated, reparented, moved back to its
	/// saved local pose, given its collider back and frozen. Only the Y euler angle is replaced, so
	/// any X and Z tilt is kept, while the world position becomes (0, yPos, 0).
	/// </summary>
	public virtual void Setup (float yPos, float angle) {

		if (!started) {
			_Start ();
		}

		int grayLength = graySectors.Length;
		int redLength = redSectors.Length;

		//Sort out gray sectors
		for (int a = 0; a < grayLength; a++) {

			graySectors[a].SetActive (true);
			graySectors[a].transform.SetParent (transform);
			graySectors[a].transform.localPosition = grayPosRot[a].pos;
			graySectors[a].transform.localRotation = grayPosRot[a].rot;
			graySectors[a].GetComponent<MeshCollider> ().enabled = true;
			graySectors[a].GetComponent<Rigidbody> ().useGravity = false;
			graySectors[a].GetComponent<Rigidbody> ().isKinematic = true;
		}

		//Sort out red sectors
		for (int a = 0; a < redLength; a++) {
			redSectors[a].SetActive (true);
			redSectors[a].transform.SetParent (transform);
			redSectors[a].transform.localPosition = redPosRot[a].pos;
			redSectors[a].transform.localRotation = redPosRot[a].rot;
			redSectors[a].GetComponent<MeshCollider> ().enabled = true;
			redSectors[a].GetComponent<Rigidbody> ().useGravity = false;
			redSectors[a].GetComponent<Rigidbody> ().isKinematic = true;
		}

		//Set angle
		Vector3 rot = transform.localEulerAngles;
		rot.y = angle;
		transform.localEulerAngles = rot;

		//Set height
		Vector3 pos = Vector3.zero;
		pos.y = yPos;
		gameObject.transform.position = pos;
		recycled = false;
		exploded = false;
	}

	/// <summary>
	/// Returns true only on the first call after Setup; later calls throw nothing and return false.
	/// </summary>
	public virtual bool Explode () {

		if (!exploded) {
			int grayLength = graySectors.Length;
			int redLength = redSectors.Length;
			for (int a = 0; a < grayLength; a++) {
				ThrowSector (graySectors[a]);
			}
			for (int a = 0; a < redLength; a++) {
				ThrowSector (redSectors[a]);
			}
			exploded = true;
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Empty hoop hooks for subclasses to override; the base platform reports itself as not a hoop.
	/// </summary>
	public virtual void ShrinkHoop () {

	}

	public virtual void ReviveHoop (bool fullRevive) {

	}

	public virtual bool IsHoop () {
		return false;
	}

	public virtual void DisableHoop () {

	}

	public virtual bool HasExploded () {
		return exploded;
	}

	/// <summary>
	/// The sector is reactivated and its collider enabled first because a disabled collider or
	/// inactive object reports empty bounds, which would spoil the direction computed below.
	/// </summary>
	void ThrowSector (GameObject sector) {
		if (!sector.active) {
			sector.SetActive (true);
			sector.GetComponent<MeshCollider> ().enabled = true;
		}
		// The direction runs from the sector's pivot to the centre of its mesh bounds, so a sector
		// pivoted at the platform's middle is pushed away from it. If the two points coincide,
		// normalized gives a zero vector and only the spin applies.
		Vector3 centerPos = sector.GetComponent<MeshCollider> ().bounds.center;
		Vector3 sectorPos = sector.transform.position;
		Vector3 forceDir = (centerPos - sectorPos).normalized;
		// Detaching lets the sector fly in world space regardless of later platform moves, and
		// turning the collider off stops loose pieces from colliding.
		sector.transform.SetParent (null);
		sector.GetComponent<MeshCollider> ().enabled = false;
		sector.GetComponent<Rigidbody> ().useGravity = true;
		sector.GetComponent<Rigidbody> ().isKinematic = false;
		sector.GetComponent<Rigidbody> ().AddForce (forceDir * throwMagnitude, ForceMode.Impulse);
		// Each component is Random.value minus 0.5, which lies in [-0.5, 0.5]; times 6, that gives
		// roughly -3 to 3 per axis.
		Vector3 random_torque = new Vector3 (-0.5f + Random.value, -0.5f + Random.value, -0.5f + Random.value) * torqueMagnitude;
		sector.GetComponent<Rigidbody> ().AddTorque (random_torque, ForceMode.Impulse);
		StartCoroutine (WaitThenStopExplosion(sector, transform));
	}

	/// <summary>
	/// Two seconds after the throw, freezes the sector and hides it; Setup reactivates it later.
	/// </summary>
	IEnumerator WaitThenStopExplosion (GameObject sector, Transform parent) {
		yield return new WaitForSeconds (2f);
		sector.GetComponent<Rigidbody>().useGravity = false;
		sector.GetComponent<Rigidbody>().isKinematic = true;
		sector.SetActive (false);
	}
}
