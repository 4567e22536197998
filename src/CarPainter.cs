using UnityEngine;

public class CarPainter : MonoBehaviour 
{
	public Renderer[] renderers = new Renderer[0];

	public void SetColor(AvailableColors.ColorState c)
	{
        foreach (Renderer r in renderers)
		{
			// Assigns the shared material itself, so every renderer and every car using it gets
			// these colours.
			Material newMaterial = c.material;
			newMaterial.SetColor("_RedColor", c.color);
			newMaterial.SetColor("_BlueColor", c.color);
			newMaterial.SetColor("_GreenColor", c.color);
			newMaterial.SetColor("_AlphaColor", c.color);

			r.material = newMaterial;
        }
	}
}
