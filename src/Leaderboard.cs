using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour
{
	/// <summary>
	/// Added to every car in the race: its place (1 = leader) and the distance it has covered.
	/// </summary>
	public class PositionHolder : MonoBehaviour
	{
		public int Position;

		public float Distance { get; private set; }

		Vector3 lastPosition;

		void Awake ()
		{
			lastPosition = transform.position;
		}

		void Update ()
		{
			Distance += Vector3.Distance(lastPosition, transform.position);
			lastPosition = transform.position;
		}
	}

	public Text positionText;

	GameObject[] cars = new GameObject[0];

	public void SetCars(GameObject[] cars)
	{
		this.cars = cars;
		foreach (GameObject car in cars) {
			if (!car.GetComponent<PositionHolder>()) {
				car.AddComponent<PositionHolder>();
			}
		}
	}

	/// <summary>
	/// More laps ahead; on equal laps, more distance covered ahead. Shows "position/cars".
	/// </summary>
	public void UpdateUI(GameObject player)
	{
		GameObject[] ranking = cars
			.OrderByDescending(c => Lap(c))
			.ThenByDescending(c => c.GetComponent<PositionHolder>().Distance)
			.ToArray();
		for (int i = 0; i < ranking.Length; i++) {
			ranking[i].GetComponent<PositionHolder>().Position = i + 1;
		}
		if (positionText) {
			positionText.text = player.GetComponent<PositionHolder>().Position + "/" + ranking.Length;
		}
	}

	static int Lap(GameObject car)
	{
		EVPSmartAICarController ai = car.GetComponent<EVPSmartAICarController>();
		return ai ? ai.lap : 0;
	}
}
