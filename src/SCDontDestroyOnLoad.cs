/*
 * Reuses PSingletont's Awake, so its object survives scene loads.
 */
using UnityEngine;

public class SCDontDestroyOnLoad : PSingletont<MonoBehaviour> {
	private void Start() {
	}
}
