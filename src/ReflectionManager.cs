using UnityEngine;

public class ReflectionManager : MonoBehaviour
{
	public Texture reflectionTexture;

	/// <summary>
	/// Gives every renderer of the car the map's reflection texture.
	/// </summary>
	public void ApplyReflection(GameObject car)
	{
		foreach (Renderer r in car.GetComponentsInChildren<Renderer>()) {
			r.material.SetTexture("_Cube", reflectionTexture);
		}
	}
}
