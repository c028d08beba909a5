/// <summary>
/// Forwards a named sound event to MelvovexAudio.WEvent, always with 0f, 1f, 1f.
/// </summary>
public static class WoloAudio {
	public static void WEvent(string _name) {
		MelvovexAudio.WEvent(_name, 0f, 1f, 1f);
	}
}
