/// <summary>
/// Counts the campaign levels in Level.levels, which exclude survival and battle.
/// </summary>
public static class LevelSystem {
	public static int levelCount {
		get {
			return Level.levels.Count;
		}
	}
}
