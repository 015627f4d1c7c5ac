using UnityEngine;

public class AICarsSpawner : MonoBehaviour 
{	

	public string poolName;	
	string activeCar;
	public Transform CarsSpawnPoint;
	public GameObject LastSpawnedCar;

	public Transform startPoint;
	public Transform endPoint;

	/// <summary>
	/// Starts true, but a value saved in the Inspector replaces this default.
	/// </summary>
	public bool spawnMore = true;

	// Use this for initialization
	void Start () 
	{

		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}




}
