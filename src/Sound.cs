/// <summary>
/// Enumerates sounds named with bgm_ or se_ prefixes; SoundType splits them into BGM and SE kinds.
/// </summary>
public enum Sound {
    bgm_maoudamashii_cyber06,
    bgm_maoudamashii_cyber07,
    bgm_maoudamashii_cyber08,
    bgm_maoudamashii_cyber09,
    se_maoudamashii_se_switch02,
    se_maoudamashii_system13,
    se_maoudamashii_system27,
    se_maoudamashii_system28,
    se_maoudamashii_system43,
    se_maoudamashii_system10,
    se_maoudamashii_system26,
    se_maoudamashii_system03,
    se_maoudamashii_system07,
    se_maoudamashii_system09,
}
public enum SoundType {
    BGM,
    SE,
}
