// Stand-in for Simple Waypoint System (SWS): splineMove with speed and virtual Start/CreateTween; no path, no movement.
using System.Collections;
using UnityEngine;

namespace SWS
{
	public class splineMove : MonoBehaviour
	{
		public float speed;

		// Starts the move one frame later, as the real component does.
		protected virtual void Start()
		{
			StartCoroutine(StartNextFrame());
		}

		private IEnumerator StartNextFrame()
		{
			yield return null;
			CreateTween();
		}

		// Plain: there is no path here, so there is no tween to build.
		protected virtual void CreateTween()
		{
		}
	}
}
