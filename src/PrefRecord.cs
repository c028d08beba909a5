/*
 * Holds one result record's counters and stores each one under the record key plus a suffix via
 * SecurePlayerPrefs. Counters come in two kinds: local counters for plays, average and tries since
 * the last merge, and base counters carried in from a merged save. ToSaveString writes the best
 * result and the base values as seven lines. Merge reads the same seven lines back, folds the
 * local counters into the base and zeroes them. Values are written only in Save, and only after a
 * change has set the deferred flag.
 */
using UnityEngine;
using SecPlayerPrefs;

public class PrefRecord : Pref
{

	public int m_rounds;
	public float m_time;
	public int m_errors;

	public int m_timesPlayed;
	public int m_timesPlayedBase;

	public float m_average;
	public float m_averageBase;

	public int m_tries;
	public int m_triesBase;

	/// <summary>
	/// Loading can be put off until later; Load sets the loaded flag once it has read every value.
	/// </summary>
	public PrefRecord ( string _key, bool _preload = false )
	{
		key = _key;
		checkedKey = false;
		loaded = false;

		if ( _preload )
			Load ();
	}

	public void Load ()
	{
		m_rounds = SecurePlayerPrefs.GetInt ( key + "_rounds", 0);
		// Time and errors with nothing recorded default to their maximum, so the first real result
		// always compares as better.
		m_time = SecurePlayerPrefs.GetFloat ( key + "_time", float.MaxValue );
		m_errors = SecurePlayerPrefs.GetInt ( key + "_errors", int.MaxValue );

		m_timesPlayed = SecurePlayerPrefs.GetInt(key + "_timesPlayed", 0);
		m_timesPlayedBase = SecurePlayerPrefs.GetInt(key + "_timesPlayedBase", 0);

		m_average = SecurePlayerPrefs.GetFloat(key + "_average", 0);
		m_averageBase = SecurePlayerPrefs.GetFloat(key + "_averageBase", 0);

		m_tries = SecurePlayerPrefs.GetInt(key + "_tries", 0);
		m_triesBase = SecurePlayerPrefs.GetInt(key + "_triesBase", 0);

		loaded = true;
	}

	public override void Save()
	{
		if (deferred )
		{
			deferred = false;
			SecurePlayerPrefs.SetInt(key + "_rounds", m_rounds);
			SecurePlayerPrefs.SetFloat(key + "_time", m_time);
			SecurePlayerPrefs.SetInt(key + "_errors", m_errors);

			SecurePlayerPrefs.SetInt(key + "_timesPlayed", m_timesPlayed);
			SecurePlayerPrefs.SetFloat(key + "_average", m_average);
			SecurePlayerPrefs.SetInt(key + "_tries", m_tries);
			SecurePlayerPrefs.SetInt(key + "_timesPlayedBase", m_timesPlayedBase);
			SecurePlayerPrefs.SetFloat(key + "_averageBase", m_averageBase);
			SecurePlayerPrefs.SetInt(key + "_triesBase", m_triesBase);
		}
	}

	public override string ToSaveString ()
	{
		return key + "\n" +
			m_rounds.ToString () + "\n" +
			m_time.ToString (System.Globalization.CultureInfo.InvariantCulture) + "\n" +
			m_errors.ToString () + "\n" +
			m_timesPlayedBase.ToString () + "\n" +
			m_averageBase.ToString (System.Globalization.CultureInfo.InvariantCulture) + "\n" +
			m_triesBase.ToString () + "\n"
			;
	}

	public void StackGame( float _value ){
		// Marks the record as changed but does not write it; the caller still has to call Save.
		m_timesPlayed++;
		m_average = DoAverage( m_timesPlayed, m_average, _value );
		deferred = true;
	}

	/// <summary>
	/// Running mean. With 2 games, average 10 and new value 20, the result is 1/2 * 10 + 20/2 = 15.
	/// The first game simply takes the new value.
	/// </summary>
	private static float DoAverage ( int _games, float _average, float _new ){
		if ( _games == 1 ){
			return _new;
		}
		return (float)(_games - 1)/_games * _average + _new/_games;
	}

	/// <summary>
	/// Adds _newGames games, each worth _newAverage, on top of _games games at _average, one game
	/// at a time. For 2 games at 10 plus 2 at 20 the average goes to 13.33 and then 15, the same as
	/// (2*10 + 2*20) / 4.
	/// </summary>
	private static float DoAverage ( int _games, float _average, int _newGames, float _newAverage ){
		float average = _average;
		for ( int i = 1; i <= _newGames; i++ ){
			average = DoAverage ( _games + i, average, _newAverage);
		}

		return average;
	}

	/// <summary>
	/// Expects _save[_cursor] to be the key, followed by six lines in ToSaveString order. Returns
	/// 7, the number of lines consumed, so the caller can step to the next entry. A field that
	/// fails to parse becomes 0.
	/// </summary>
	public override int Merge(int _cursor, string[] _save, bool _override = false)
	{
		string inRounds = _save[_cursor + 1];
		int rounds = 0;
		int.TryParse(inRounds, out rounds);

		string inTime = _save[_cursor + 2];
		float time = 0;
		float.TryParse(inTime, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out time);

		string inErrors = _save[_cursor + 3];
		int errors = 0;
		int.TryParse(inErrors, out errors);

		string inLocalPlays = _save[_cursor + 4];
		int localPlays = 0;
		int.TryParse(inLocalPlays, out localPlays);

		string inPlaysAverage = _save[_cursor + 5];
		float playsAverage = 0;
		float.TryParse(inPlaysAverage, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out playsAverage);

		string inTries = _save[_cursor + 6];
		int tries = 0;
		int.TryParse(inTries, out tries);

		// Better score
		if (Record.Compare_Rounds_Time_Errors(rounds, time, errors, m_rounds, m_time, m_errors) == Record.RecordSyncResult.BestNew || _override) 
		{
			// Overwrite
			m_rounds = rounds;
			m_time = time;
			m_errors = errors;
		}

		// We know this device has no history
		if (!_override) 
		{
			// Calculate the cumulative average, be continuous too
			m_averageBase = DoAverage (localPlays, playsAverage, m_timesPlayed, m_average);
			// The incoming play and try counts already hold history from elsewhere, so the local
			// counts not yet merged are added on top.
			m_timesPlayedBase = localPlays + m_timesPlayed;
			m_triesBase = tries + m_tries;
		} 
		else 
		{
			// With _override, the incoming values replace the base outright and local plays not
			// yet merged are dropped.
			m_averageBase = playsAverage;
			m_timesPlayedBase = localPlays;
			m_triesBase = tries;
		}

		// Assign the base plz
		m_timesPlayed = 0;
		m_tries = 0;
		m_average = 0;

		deferred = true;
		// The local counters are now part of the base, so they are cleared, and the result is
		// written immediately because deferred was just set.
		Save ();

		return 7;        
	}

    public override void Erase()
    {
		m_rounds = 0;
		m_time = 0;
		m_errors = 0;

		m_timesPlayed = 0;
		m_timesPlayedBase = 0;

		m_average = 0;
		m_averageBase = 0;

		m_tries = 0;
		m_triesBase = 0;


        base.Erase();
    }
}
