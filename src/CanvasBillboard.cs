/*
 * Each frame, sets a UI element's rotation toward lookTransform as seen from the main transform,
 * and draws that direction as a red debug ray.
 */
using UnityEngine;

public class CanvasBillboard : MonoBehaviour 
{
    public bool useCustomTransform = false;
    public Transform customTransform;

    [Space]
    public Transform lookTransform;

    [Space]
    public bool freezeX;
    public bool freezeY;
    public bool freezeZ;

    RectTransform selfTransform;
    Transform mainTransform;

    void Awake()
    {
        selfTransform = GetComponent<RectTransform>();

        // When custom mode is on, the direction starts at customTransform, but the rotation still
        // goes to this element.
        mainTransform = useCustomTransform ? customTransform : transform;
    }

    void Update()
    {
        Vector3 lookDirection = lookTransform.position - mainTransform.position;

        // Faces along the direction to lookTransform, as BillboardObject does.
        Quaternion lookRotation = Quaternion.LookRotation(lookDirection);

        Debug.DrawRay(mainTransform.position, lookDirection, Color.red);

        // This is a local rotation, so it matches the world direction only when the parent has no
        // rotation.
        selfTransform.localRotation = lookRotation;
    }
}
