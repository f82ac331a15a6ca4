/*
 * Declares power-up kinds star, magnet, portal and bottle, with PUTNone first.
 */
using UnityEngine;

public enum PowerUpType
{
	PUTNone,
	PUTStar,
	PUTMagnet,
	PUTPortal,
	PUTBottle
}
