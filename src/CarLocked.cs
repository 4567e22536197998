/*
 * Plain data on a car: whether it is locked, its price and its index.
 */
using UnityEngine;

public class CarLocked : MonoBehaviour {
    public bool carLocked;
    public int carPrice;
    public int carIndex;
}
