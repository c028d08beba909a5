using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// A level of the campaign, or the survival or battle level, read from Resources/levels.
/// </summary>
public class Level {
	public enum Sequencer {Normal, TimeAttack, SurvivalMode}
	public enum StarValue {TotalTime, Rounds}

	public static List<Level> levels;
	/// <summary>
	/// The map's lines between level buttons; each level carries its own.
	/// </summary>
	public static List<Level> levelShapes;
	public static Level survival;
	public static Level battle;

	public int index;
	public string id;
	public bool isTutorial;
	public Sequencer sequencer;
	public StarValue starValue;
	/// <summary>
	/// Seconds a TimeAttack or SurvivalMode level lasts.
	/// </summary>
	public float time;
	/// <summary>
	/// One, two and three star thresholds: the most seconds for TotalTime, the fewest rounds for
	/// Rounds.
	/// </summary>
	public float[] stars;
	public List<Round> rounds;
	public bool showConnection = true;
	public int[] fakeConnected;

	public int Stars(float _time, int _rounds) {
		int th = 0;
		if(starValue == StarValue.Rounds) {
			for (int i = 0; i < 3; i++) {
				if(_rounds >= stars[i]) th = i + 1;
			}
		} else if(_rounds >= rounds.Count && _time < float.MaxValue) {
			th = 1;
			for (int i = 1; i < 3; i++) {
				if(_time <= stars[i]) th = i + 1;
			}
		}
		return th;
	}

	public class LevelFile {
		public List<Zone> zones;
		public Level survival;
		public Level battle;
	}

	public static void Load() {
		JsonMapper.RegisterImporter<int, float>(n => n);
		JsonMapper.RegisterImporter<double, float>(n => (float)n);
		JsonMapper.RegisterImporter<string, Sequencer>(s => (Sequencer)System.Enum.Parse(typeof(Sequencer), s));
		JsonMapper.RegisterImporter<string, StarValue>(s => (StarValue)System.Enum.Parse(typeof(StarValue), s));
		JsonMapper.RegisterImporter<string, Drawing.LaserType>(s => (Drawing.LaserType)System.Enum.Parse(typeof(Drawing.LaserType), s));
		JsonMapper.RegisterImporter<string, Drawing.GamePlay>(s => (Drawing.GamePlay)System.Enum.Parse(typeof(Drawing.GamePlay), s));
		LevelFile file = JsonMapper.ToObject<LevelFile>((Resources.Load("levels") as TextAsset).text);

		levels = new List<Level>();
		Zone.zones = file.zones;
		for (int z = 0; z < file.zones.Count; z++) {
			for (int i = 0; i < file.zones[z].levels.Count; i++) {
				file.zones[z].levels[i].index = levels.Count;
				levels.Add(file.zones[z].levels[i]);
			}
		}
		levelShapes = levels;
		survival = file.survival;
		survival.index = -1;
		battle = file.battle;
		battle.index = -2;
	}
}
