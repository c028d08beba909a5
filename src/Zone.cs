using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A constellation of the map: its levels and the gold stars that unlock it.
/// </summary>
public class Zone {
	public static List<Zone> zones;

	public int stars;
	public List<Level> levels;

	public int zoneIndex;
	public int levelIndex;
	public int levelCount;

	public Zone() {
	}

	public Zone(int _index) {
		zoneIndex = _index;
		levelIndex = ZoneIndex(_index);
		levelCount = ZoneCount(_index);
	}

	public static int ZoneIndex(int _zone) {
		return zones[_zone].levels[0].index;
	}

	public static int ZoneCount(int _zone) {
		return zones[_zone].levels.Count;
	}

	/// <summary>
	/// Levels below zero (survival, battle) give the first zone, levels past the end the last.
	/// </summary>
	public static int ZoneIndexForLevel(int _level) {
		int z = 0;
		while (z < zones.Count - 1 && _level >= ZoneIndex(z + 1)) z++;
		return z;
	}

	public static int StarsLeft(int _zone) {
		return Mathf.Max(0, zones[_zone].stars - Profile.currentProfile.goldStars);
	}

	public static bool ZoneUnlocked(int _zone) {
		return _zone == 0 || StarsLeft(_zone) == 0 || Purchases.premium.content;
	}

	public static float ZoneCompletion(int _zone) {
		return Completion(_zone, 1);
	}

	public static float ZoneGoldCompletion(int _zone) {
		return Completion(_zone, 3);
	}

	static float Completion(int _zone, int _stars) {
		int done = 0;
		for (int i = 0; i < ZoneCount(_zone); i++) {
			if(Profile.currentProfile.records[ZoneIndex(_zone) + i].stars >= _stars) done++;
		}
		return (float)done / ZoneCount(_zone);
	}
}
