/*
 * Returns this object to the position it had at Start whenever a restart event arrives, first
 * firing an Animator "Reset" trigger if an Animator is attached.
 */
using UnityEngine;

public class CReset : MonoBehaviour {

    private Vector3 initialPosition = Vector3.zero;

    void OnEnable()
    {
        Events.instance.AddListener<EVTRestart >(Reset);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<EVTRestart>(Reset);
    }

	// Use this for initialization
	void Start () {
        initialPosition = this.gameObject.transform.position;	
	}
	
	void Reset (EVTRestart e) {
        if (this.gameObject.GetComponent<Animator>() != null)
        {
            this.gameObject.GetComponent<Animator>().SetTrigger("Reset");
        }

        // Stops only coroutines started on this component.
        StopAllCoroutines();
        this.gameObject.transform.position = initialPosition;
	}
}
