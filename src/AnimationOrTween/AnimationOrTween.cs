/*
 * Enumerations with signed values: Reverse and DisableAfterReverse are -1, the middle members 0,
 * and Forward and DisableAfterForward 1.
 */
namespace AnimationOrTween {
    public enum Direction {
        Reverse = -1,
        Toggle,
        Forward,
    }

    public enum DisableCondition {
        DisableAfterReverse = -1,
        DoNotDisable,
        DisableAfterForward,
    }

    public enum EnableCondition {
        DoNothing = 0,
        EnableThenPlay,
    }

    public enum Trigger {
        /// <summary>
        /// Values run implicitly from 0 in declaration order, so OnClick is 0 and OnSelectFalse is
        /// 13.
        /// </summary>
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
}
