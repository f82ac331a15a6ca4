/*
 * Component whose Start runs no code, so it adds no behaviour.
 */
using UnityEngine;

public class SCPlaceScreens : MonoBehaviour 
{
	void Start () 
	{
	}
}
