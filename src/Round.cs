/// <summary>
/// One puzzle of a level: the grid's size and colours, the mirror axis and its hazards.
/// </summary>
public class Round {
	public class Pattern {
		/// <summary>
		/// True mirrors across a horizontal axis (top to bottom), false across a vertical one.
		/// </summary>
		public bool horizontal;
	}

	public int tWidth;
	public int tHeight;
	public int colors = 1;
	public Pattern pattern = new Pattern();
	public Drawing.LaserType laser;
	public Drawing.GamePlay gameplay;
	public int skulls;
	public int bombs;
	/// <summary>
	/// Seconds each bomb gives to solve the round.
	/// </summary>
	public float bombTime;
	public bool quake;
}
