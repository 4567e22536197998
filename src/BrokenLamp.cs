/*
 * Makes the child objects flicker like a faulty lamp through a coroutine started in Start.
 */
using UnityEngine;
using System.Collections;

public class BrokenLamp : MonoBehaviour {	

	void Start() {
		StartCoroutine("Blinking");
	}
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Endless cycle of two quick off-on flashes, each step lasting up to 0.2 seconds. The children
	/// then stay on for 1 to 5 seconds before the next flicker.
	/// </summary>
	IEnumerator Blinking() {		
		while (true) {
			foreach (Transform child in transform) {
				child.gameObject.SetActive(false);
			}
			yield return new WaitForSeconds(Random.Range(0f, 0.2f));
			foreach (Transform child in transform) {
				child.gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(Random.Range(0f, 0.2f));
			foreach (Transform child in transform) {
				child.gameObject.SetActive(false);
			}
			yield return new WaitForSeconds(Random.Range(0f, 0.2f));
			foreach (Transform child in transform) {
				child.gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(Random.Range(1f, 5f));
		}
	}
}
