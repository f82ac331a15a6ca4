/*
 * Freezes this object's Animator while a pause event reports an active pause, and resumes it at
 * normal speed otherwise. Events that arrive before Start has cached the Animator are ignored.
 */
using UnityEngine;

public class SCPauseAnimation : MonoBehaviour {

    private Animator _animator;

	void OnEnable()
	{
        Events.instance.AddListener<EVTPause>(PauseReact);
	}

	void OnDisable()
	{
		Events.instance.RemoveListener<EVTPause>(PauseReact);
	}

	private void PauseReact(EVTPause e)
	{
        if (_animator == null) { return; }
        if (!e.activeState) {
            _animator.speed = 1f;
        }
        else{
            _animator.speed = 0f;
        }
	}
	// Use this for initialization
	void Start () {
        _animator = gameObject.GetComponent<Animator>();
	}
}
