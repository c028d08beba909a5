/*
 * Keeps a table of per-id float averages taken from text that starts as a bundled resource, is
 * kept in secure player prefs, and is replaced when server config reports a newer version.
 * Initialize must run first: it hooks CheckOnline to config processing, loads the bundled or
 * cached text, and parses it with Process.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AverageSystem : MonoBehaviour {

	private const string localpath = "average";
	private const int backend_version = 1;

	public static AverageSystem instance;
	private static Dictionary<string, float> averages;
	private static string loadedVersion = string.Empty;
	private static string cachedRaw;
	public static bool loaded;

	void Awake() {
		instance = this;
	}
	
	public static void Initialize() {
		ServerConfigs.onProcessed += CheckOnline;
		if (!SecPlayerPrefs.SecurePlayerPrefs.HasKey ("AV_cached")) {
			LoadFile ();
			SaveCache ();
		} else {
			LoadCache ();
		}
		Process (cachedRaw);
	}

	static void LoadFile () {
		TextAsset data_ = Resources.Load(localpath) as TextAsset;
		cachedRaw = data_.text;
	}

	static void CheckOnline () {
		string version = ServerConfigs.current.GetString ("averageversion" + backend_version, loadedVersion);
		if (version != loadedVersion) {
			Interface.instance.StartCoroutine (LoadMessage (version));
		}
	}

	/// <summary>
	/// Ids missing from the table give float.MaxValue; the table stays null until Process has run.
	/// </summary>
	public float GetAverage(string _id) {
		if (!averages.ContainsKey (_id)) {
			return float.MaxValue;
		}
		return averages [_id];
	}

	void LoadServer(string _version) {
		StartCoroutine (LoadMessage (_version));
	}

	/// <summary>
	/// Completion is checked after one second and again after three more; a download still running
	/// then is dropped. Only a non-empty, error-free body replaces the text, is parsed, and is
	/// saved along with its version.
	/// </summary>
	static IEnumerator LoadMessage(string _version) {
		var www = new WWW("https://config.example/cartesianConfig/" + _version + "?p=" + System.DateTime.Now.Ticks.ToString());
		yield return new WaitForSeconds (1f);
		if (!www.isDone) {
			yield return new WaitForSeconds (3f);
		}
		if (www.isDone && string.IsNullOrEmpty (www.error)) {
			string s = System.Text.Encoding.UTF8.GetString(www.bytes);
			if ((s.Length > 0)) { 
				cachedRaw = s;
				Process (s);
				loadedVersion = _version;
				SaveCache ();
			}
		}
	}

	static void Process (string _result) {
		// Splitting on both '|' and newline turns the text into alternating id and value tokens:
		// "a|1\nb|2\n" gives pairs (a,1) and (b,2), and the trailing empty token is skipped
		// because the loop needs both halves of a pair. An unparsable value becomes 0, and a
		// repeated id makes Add throw.
		string[] lines = _result.Split('|','\n');
		if (lines.Length > 0) {
			averages = new Dictionary<string, float> (120);
			for (int i = 0; i < lines.Length - 1; i+=2) {
				float f = 0f;
				float.TryParse (lines [i + 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f);
				averages.Add (lines [i], f);
			}
		}
		loaded = true;
	}

	static void LoadCache () {
		cachedRaw = SecPlayerPrefs.SecurePlayerPrefs.GetString ("AV_cached", string.Empty);
		loadedVersion = SecPlayerPrefs.SecurePlayerPrefs.GetString ("AV_version", string.Empty);
	}

	static void SaveCache () {
		SecPlayerPrefs.SecurePlayerPrefs.SetString ("AV_cached", cachedRaw);
		SecPlayerPrefs.SecurePlayerPrefs.SetString ("AV_version", loadedVersion);
	}
}
