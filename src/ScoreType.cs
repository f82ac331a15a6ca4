/*
 * Declares the score message kinds: requests and sends for high and total scores.
 */
using UnityEngine;

public enum ScoreType
{
	STHighScoreRequest,
	STHighScoreSend,
	STNone,
	STTotalScoreRequest,
	STTotalScoreSend
}
