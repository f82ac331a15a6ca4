/*
 * Answers each currency-type request received while enabled with an EVTSetCurrencyType carrying
 * the type set in the Inspector. When a character is placed it raises such a request itself, so
 * listeners get the type at that point too.
 */
using UnityEngine;

[System.Serializable]
public class SCCurrencyManager : MonoBehaviour {
	[SerializeField]
	public CurrencyType type = CurrencyType.CTNone;

	private void OnEnable() {
		Events.instance.AddListener<EVTRequestCurrencyType>(SetCurrencyTypeByRequest);
		Events.instance.AddListener<EVTExecutionOrder>(ProceedExecutionOrder);
	}

	private void OnDisable() {
		Events.instance.RemoveListener<EVTRequestCurrencyType>(SetCurrencyTypeByRequest);
		Events.instance.RemoveListener<EVTExecutionOrder>(ProceedExecutionOrder);
	}

	private void SetCurrencyTypeByRequest(EVTRequestCurrencyType e) {
		Events.instance.Raise(new EVTSetCurrencyType(type));
	}

	private void ProceedExecutionOrder(EVTExecutionOrder e) {
		switch(e.type) {
		case ExecutionOrderEventType.EOCharacterPlaced:
			Events.instance.Raise(new EVTRequestCurrencyType());
			break;
		}
	}

	private void Start() {
		DontDestroyOnLoad(this);
	}
}
