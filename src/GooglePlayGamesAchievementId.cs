/*
 * Maps achievements to Cross.EnumLabel strings; members with equal values compare equal, so
 * converting a number back cannot tell LocalStageClear50 from UserStageClear50.
 */
using UnityEngine;

public enum GooglePlayGamesAchievementId {
	[Cross.EnumLabel("YOUR_ACHIEVEMENT_ID_LOCAL_STAGE_CLEAR_50")]LocalStageClear50 = 50,
	[Cross.EnumLabel("YOUR_ACHIEVEMENT_ID_LOCAL_STAGE_CLEAR_100")]LocalStageClear100 = 100,
	[Cross.EnumLabel("YOUR_ACHIEVEMENT_ID_USER_STAGE_CLEAR_50")]UserStageClear50 = 50,
	[Cross.EnumLabel("YOUR_ACHIEVEMENT_ID_USER_STAGE_CLEAR_100")]UserStageClear100 = 100,
	[Cross.EnumLabel("YOUR_ACHIEVEMENT_ID_STAGE_CREATE")]StageCreate = 1,
}
