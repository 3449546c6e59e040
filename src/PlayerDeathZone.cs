/*
 * Trigger component holding a player reference that checks entering colliders for the "Player"
 * tag.
 */
using UnityEngine;

public class PlayerDeathZone : MonoBehaviour {

	[SerializeField] PlayerController player;

	public void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
		}
	}
}
