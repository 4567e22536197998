/*
 * When a Player-tagged collider enters, the checkpoint marks itself triggered, hides itself and
 * sends CheckpointTriggered to its parent object, such as a Checkpoints.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
	public bool isTriggered = false;

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Player") {
			isTriggered = true;
			gameObject.SetActive(false);
            transform.parent.SendMessage ("CheckpointTriggered");
		}
	}
}
