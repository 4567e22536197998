/*
 * Moves this object to the end of its parent's child list whenever it is enabled, so in UI it
 * draws over its siblings.
 */
using UnityEngine;

public class BringToTop : MonoBehaviour {

	void OnEnable() {
		transform.SetAsLastSibling();
	}

	void Update () {
	
	}
}
