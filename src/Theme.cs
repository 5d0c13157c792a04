/// <summary>
/// Three themes, Blue, Green and Red, valued 0 to 2.
/// </summary>
public enum Theme {
    Blue,
    Green,
    Red,
}
