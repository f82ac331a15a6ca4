/*
 * Destroys its game object once the Animator's layer 0 state reaches 96% of its normalized time;
 * without an Animator the object is left alone.
 */
using UnityEngine;
using System.Collections;

public class SCDestroyAfterAnimation : MonoBehaviour {
	private Animator _animator;

	private void Start() {
		_animator = gameObject.GetComponent<Animator>();
		StartCoroutine(WaitForAnimationFinish());
	}

	private IEnumerator WaitForAnimationFinish() {
		if(_animator == null)
			yield break;

		while(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.96f)
			yield return null;
		Destroy(gameObject);
		yield break;
	}
}
