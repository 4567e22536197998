/*
 * Activates checkpoints one after another, the first in Start and each next one when the previous
 * reports CheckpointTriggered. Each time it tells the main-tagged object how many have been
 * reached.
 */
using UnityEngine;

public class Checkpoints : MonoBehaviour {	
	public Transform[] checkpoints;
    private GameObject main;
	private int countFindedCheckpoints = 0;

	void Start () {
        main = GameObject.FindGameObjectWithTag(Constants.MAIN_TAG);
		checkpoints[0].gameObject.SetActive (true);
	}
		
	void CheckpointTriggered() {
		NextCheckpoint ();		
	}
		
	/// <summary>
	/// With 3 checkpoints, the first two triggers activate entries 1 and 2 and send
	/// CheckpointTriggered with "1" and "2"; the third sends FinishLineTriggered with "3".
	/// </summary>
	void NextCheckpoint() {
		if (++countFindedCheckpoints < checkpoints.Length) {
			checkpoints [countFindedCheckpoints].gameObject.SetActive (true);
            main.SendMessage("CheckpointTriggered", countFindedCheckpoints.ToString());
		} else {
            main.SendMessage("FinishLineTriggered", countFindedCheckpoints.ToString());
        }
	}
}
