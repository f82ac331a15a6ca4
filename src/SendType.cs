/*
 * Declares the EVTCharacter message kinds; SCShopController acts only on STSend.
 */
using UnityEngine;

public enum SendType
{
	STRequest, STSend, STChange,
	STNone
}
