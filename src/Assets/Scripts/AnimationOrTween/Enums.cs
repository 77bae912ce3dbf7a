namespace AnimationOrTween
{
/// <summary>
/// How the animation should behave when activated.
/// </summary>

public enum Trigger
{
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
/// Animation play direction.
/// </summary>

public enum Direction
{
	Reverse = -1,
	Toggle = 0,
	Forward = 1,
}

/// <summary>
/// Whether the object should be enabled, disabled, or left as-is.
/// </summary>

public enum EnableCondition
{
	DoNothing = 0,
	EnableThenPlay = 1,
}

/// <summary>
/// Whether the object should be disabled, enabled, or left as-is when the animation finishes.
/// </summary>

public enum DisableCondition
{
	DisableAfterReverse = -1,
	DoNotDisable = 0,
	DisableAfterForward = 1,
}
}
