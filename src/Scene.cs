/*
 * Defines scene ids, whose ToString values SceneManager uses as level names, cache policies and
 * transition effect kinds.
 */
using UnityEngine;

public enum Scene {
    Title,
    Select,
    Game,
    Result,
}

public enum SceneCache {
    None,
    CurrentDelete,
    CurrentHistoryDelete,
    CurrentGameObjectDelete,
    AllDelete,
    AllHistoryDelete,
    AllGameObjectDelete,
}

public enum SceneEffect {
    None,
    InitIn,
    InitOut,
    FadeIn,
    FadeOut,
}
