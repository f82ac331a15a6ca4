/*
 * Keeps this object across scene loads and starts the Soomla store with StoreImplementation's
 * catalogue at Start.
 */
using UnityEngine;
using Soomla.Store;

public class StoreInit : MonoBehaviour 
{

	void Start () 
	{
		DontDestroyOnLoad (this);
		SoomlaStore.Initialize (new StoreImplementation ());
	}
	
}
