/// <summary>
/// Swipe directions as InputManager numbers them; tutorial steps name them.
/// </summary>
public enum InputType
{
	TOP = 0,
	RIGHT = 1,
	BOTTOM = 2,
	LEFT = 3
}
