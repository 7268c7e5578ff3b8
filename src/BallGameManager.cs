/// <summary>
/// The game's own manager; only the member the scripts use. _Premium is a purchase flag: nothing
/// in the project sets it.
/// </summary>
public class BallGameManager
{
	public static bool		_Premium	= false;
}
