/*
 * Maps the single leaderboard member to its Cross.EnumLabel string.
 */
using UnityEngine;

public enum GooglePlayGamesLeaderboardId {
	[Cross.EnumLabel("YOUR_LEADERBOARD_ID_USER_STAGE_CLEAR")]UserStageClear = 0,
}
