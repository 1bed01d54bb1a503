/*
 * Name, prices and stats read by the car select screen.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCar : MonoBehaviour 
{
	public string Name;
	public int Price;
    public int TurboPrice;
	public int Speed;
	public int Brake;
	public int Acceleration;

}
