/*
 * Writes one color into the four color properties of the option's material, then assigns that
 * material to every renderer. An empty array leaves the material unchanged.
 */
using UnityEngine;

public class CarPainter : MonoBehaviour 
{
	public Renderer[] renderers = new Renderer[0];

	public void SetColor(AvailableColors.ColorState c)
	{
        foreach (Renderer r in renderers)
		{
			c.material.SetColor("_RedColor", c.color);
			c.material.SetColor("_BlueColor", c.color);
			c.material.SetColor("_GreenColor", c.color);
			c.material.SetColor("_AlphaColor", c.color);

			r.material = c.material;
        }
	}
}
