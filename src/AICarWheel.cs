using UnityEngine;

public class AICarWheel : MonoBehaviour 
{	

	// Update is called once per frame
	void Update () 
	{
		// Turns 45 degrees about the local X axis each frame, not scaled by time, so spin follows
		// frame rate.
		transform.Rotate(-45f, 0f, 0f);
	}

}
