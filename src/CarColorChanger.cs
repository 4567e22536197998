/*
 * Tints a mesh by writing one color into four color properties of its material. Reading material
 * gives this renderer its own copy, so objects sharing the material are unchanged, and SetColor
 * does nothing without a renderer.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
public class CarColorChanger : MonoBehaviour
{
    MeshRenderer meshRenderer;
    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    void Update()
    {

    }

    public void SetColor (Color color)
    {
        if (meshRenderer == null)
        {
            return;
        }
        meshRenderer.material.SetColor ("_RedColor", color);
        meshRenderer.material.SetColor ("_GreenColor", color);
        meshRenderer.material.SetColor ("_BlueColor", color);
        meshRenderer.material.SetColor ("_AlphaColor", color);
    }
}
