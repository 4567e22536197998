// Stand-in for Edy's Vehicle Physics (EVP): plain state, no physics, no AI driving; the host or a test sets speed and lap.
using UnityEngine;

namespace EVP
{
	public class VehicleController : MonoBehaviour
	{
		public float speed;
		public float throttleInput;
		public float brakeInput;
	}

	public class VehicleStandardInput : MonoBehaviour
	{
		public bool FuelEnded;

		// Stub-only: how many times ResetCar ran; the host or a test reads it.
		public int resetCount;

		// Plain: stops the car (speed 0) and counts the reset.
		public void ResetCar()
		{
			VehicleController controller = GetComponent<VehicleController>();
			if (controller != null)
				controller.speed = 0f;
			resetCount++;
		}
	}

	public class VehicleCameraController : MonoBehaviour
	{
		public Transform target;
		public int cameraMode;

		// Cycles cameraMode over 0, 1, 2.
		public void NextCameraMode()
		{
			cameraMode = (cameraMode + 1) % 3;
		}
	}

	public class VehicleDamage : MonoBehaviour
	{
		// Stub-only: how many times ResetMeshes ran.
		public int resetCount;

		public void ResetMeshes()
		{
			resetCount++;
		}
	}

	public class EVPSmartAICarController : MonoBehaviour
	{
		public bool controlledByUser;
		public float accelerationMod;
		public float brakeMod;
		public int lap;
	}
}
