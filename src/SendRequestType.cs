/*
 * Declares the keys carried by EVTRequest and EVTSend, naming which stored value is asked for or
 * answered, for example SRTMusic or SRTTotalScore.
 */
using UnityEngine;

public enum SendRequestType
{
	SRTNone,

	SRTCarrotsTakenOnLevel,
	SRTScoreOnLevel,

	SRTTotalScore,
	SRTHighScoreOfLevelWithName,

	SRTGoldScoreCount,
	SRTStartsCount,

	SRTPoint,
	SRTSoundEffects,
	SRTMusic,
	SRTPortalsCount,
	SRTBottlesCount,
	SRTMagnetsCount,

	SRTGirlActive,
	SRTGrannyActive,
	SRTDogActive,
	SRTSelectedCharacter,


	SRTLevelComplete,
	SRTAllCups,
	SRTNoSlams,

	SRTNoADS,
	SRTRabbitActive
}
