/*
 * Mirrors a camera's image by scaling its projection matrix, by default flipping the x axis.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class CameraInverter : MonoBehaviour
{
    public Vector3 invertVector = new Vector3(-1f, 1f, 1f);
    private Matrix4x4 baseMat;
    private Camera cam;
    // Use this for initialization
    void Start ()
    {
        cam = GetComponent<Camera>();
        baseMat = cam.projectionMatrix;
    }

    /// <summary>
    /// The matrix is rebuilt from the one captured in Start before every cull. Mirroring reverses
    /// triangle winding, so culling is inverted only during this camera's render and restored
    /// afterwards.
    /// </summary>
    void OnPreCull()
    {
        cam.ResetWorldToCameraMatrix();
        cam.ResetProjectionMatrix();
        cam.projectionMatrix = baseMat*Matrix4x4.Scale(invertVector);
    }

    void OnPreRender()
    {
        GL.invertCulling = true;
    }

    void OnPostRender()
    {
        GL.invertCulling = false;
    }

}
