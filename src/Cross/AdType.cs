/*
 * Lists the ad placements; numbering starts at 1 and continues upward.
 */
using UnityEngine;

namespace Cross {
    public enum AdType {
        InitInterstitical = 1,
        TitleWallIcon,
        ResultInterstitical,
        ExitDialog,
    }
}
