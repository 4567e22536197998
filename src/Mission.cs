/*
 * Base mission that stores the player's transform for subclasses through SetPlayer.
 */
using UnityEngine;

public class Mission : MonoBehaviour
{
	protected Transform player;

	public void SetPlayer(Transform player)
	{
		this.player = player;
	}
}
