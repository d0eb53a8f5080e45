/// <summary>
/// Crystal colours as the teleporters number them: 0 yellow, 1 blue, 2 red.
/// </summary>
public static class Gems {
	public const int YELLOW = 0;
	public const int RED = 2;
}
