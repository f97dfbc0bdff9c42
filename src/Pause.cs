/// <summary>
/// Set by the pause and resume buttons; the board ignores moves while it is true.
/// </summary>
public class Pause
{
	public static bool isPause = false;
}
