/*
 * Declares the currency kinds carrot, bone and coin, plus CTNone.
 */
using UnityEngine;

public enum CurrencyType
{
	CTCarrot, CTBone, CTCoin, CTNone
}
