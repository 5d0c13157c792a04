namespace AnimationOrTween {
    /// <summary>
    /// The sign encodes the play direction that ends in disabling. Zero means never disable.
    /// </summary>
    public enum DisableCondition {
        /// <summary>
        /// Animation is reverse played. Game object gets disabled afterwards.
        /// </summary>

        DisableAfterReverse = -1,

        /// <summary>
        /// Game object does not get disabled even after a reverse animation completes.
        /// </summary>

        DoNotDisable = 0,

        /// <summary>
        /// Animation is forward played. Game object gets disabled afterwards.
        /// </summary>

        DisableAfterForward = 1,
    }

    public enum Trigger {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }

    /// <summary>
    /// Reverse and Forward are -1 and 1 around Toggle at 0.
    /// </summary>
    public enum Direction {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// EnableThenPlay activates the object before playing.
    /// </summary>
    public enum EnableCondition {
        DoNothing = 0,
        EnableThenPlay = 1,
    }
}
