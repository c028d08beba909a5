using UnityEngine;

public static class Identifier {
	/// <summary>
	/// This device's id.
	/// </summary>
	public static string unique {
		get {
			return SystemInfo.deviceUniqueIdentifier;
		}
	}
}
