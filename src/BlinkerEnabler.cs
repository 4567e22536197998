/*
 * A trigger zone that lights one turn signal on a car entering it and turns both signals off when
 * the car leaves.
 */
using UnityEngine;

public class BlinkerEnabler : MonoBehaviour 
{
	public LayerMask collisionMask;
	public BlinkerDirection direction;

	void OnTriggerEnter(Collider c)
	{
		// OR-ing in the layer's bit leaves the mask unchanged only if that layer is already in it,
		// so layer 8 passes only when bit 256 is set.
		if(collisionMask == (collisionMask | (1 << c.gameObject.layer)))
		{
			CarBehaviour carBehaviour = c.GetComponentInParent<CarBehaviour>();

			if(carBehaviour)
			{
				if(direction == BlinkerDirection.LEFT)
				{
					carBehaviour.LeftLight(true);
				}
				else
				{
					carBehaviour.RightLight(true);
				}
			}
		}
	}

	void OnTriggerExit(Collider c)
	{
		if(collisionMask == (collisionMask | (1 << c.gameObject.layer)))
		{
			CarBehaviour carBehaviour = c.GetComponentInParent<CarBehaviour>();

			if(carBehaviour)
			{
				// Leaving clears both sides, whatever the direction.
				carBehaviour.LeftLight(false);
				carBehaviour.RightLight(false);
			}
		}
	}
}
