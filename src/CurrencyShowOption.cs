/*
 * Declares four display states for a currency: gold, inactive, active and none.
 */
using UnityEngine;

public enum CurrencyShowOption
{
	CSOGold, CSOInactive, CSOActive, CSONone
}
