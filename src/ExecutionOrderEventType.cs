/*
 * Declares execution-order stage values, with EONone first and EOTCanProceedLoad last.
 */
using UnityEngine;

public enum ExecutionOrderEventType
{
	EONone,
	EOLevelLoaded,
	EOCharacterPlaced,
	EOCameraPlaced,
	EOSplashDeleted,
	EOTakenCurrencyProceed,
	EOTCanProceedLoad
}
