/*
 * Keeps this object at the world point under the centre of the main camera's view, both at Start
 * and in every frame.
 */
using UnityEngine;

public class SCTrackMainCamera : MonoBehaviour 
{
	private void Start()
	{
		// pixelWidth and pixelHeight are ints, so halving an odd size rounds down.
		gameObject.transform.position = 
			Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth/2,
		                                               Camera.main.pixelHeight/2, 0));
	}
	
	void Update () 
	{
		gameObject.transform.position = 
			Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth/2,
		                                           Camera.main.pixelHeight/2, 0));
	}
}
