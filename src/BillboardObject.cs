/*
 * On each physics step, turns this object so its forward axis points from the main transform
 * toward lookTransform.
 */
using UnityEngine;

public class BillboardObject : MonoBehaviour 
{
	public bool useCustomTransform = false;
	public Transform customTransform;

	[Space]
	public Transform lookTransform;

	[Space]
	public bool freezeX;
	public bool freezeY;
	public bool freezeZ;

    Transform selfTransform;
	Transform mainTransform;

	void Awake ()
	{
        selfTransform = transform;

        // customTransform only moves the origin of the direction; the rotation is still applied to
        // this object.
        mainTransform = useCustomTransform ? customTransform : selfTransform;
    }

	void FixedUpdate ()
	{
		Vector3 lookDirection = lookTransform.position - mainTransform.position;

		Quaternion lookRotation = Quaternion.LookRotation(lookDirection);

		selfTransform.rotation = lookRotation;
	}
}
