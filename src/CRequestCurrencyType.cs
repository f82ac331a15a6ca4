using UnityEngine;

/// <summary>
/// Asks for the currency type once at scene start.
/// </summary>
public class CRequestCurrencyType : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Events.instance.Raise(new EVTRequestCurrencyType());
	}
}
