/*
 * Wraps one PrefRecord as a game record, either for a level (id taken from that level) or for a
 * named mode such as survival. Best rounds, time and errors are read and written directly on the
 * pref, while play and try counts add the local and merged base parts. UpdateRecord ranks a new
 * result with Compare, keeps it if it is better, adds it to the running average and saves. Compare
 * looks at the level's stars first, then at time-based or rounds-based tie-breaks.
 */
using UnityEngine;

public class Record
{
	public string id = "";
	public int level;
	public PrefRecord pref;
	public Profile profile;

	public int stars
	{
		get
		{
			Level l = GetLevel ();
			return l.Stars ( time, rounds);
		}
	}

	public float time
	{
		get
		{
			return pref.m_time;
		}
		set
		{
			pref.m_time = value;
		}
	}

	public int rounds
	{
		get
		{
			return pref.m_rounds;
		}
		set
		{
			pref.m_rounds = value;
		}
	}

	public int errors
	{
		get
		{
			return pref.m_errors;
		}
		set
		{
			pref.m_errors = value;
		}
	}

	public int timesPlayed
	{
		get
		{
			return pref.m_timesPlayed + pref.m_timesPlayedBase;
		}
		set
		{
			// Stores only the part above the base, so the sum reads back as value: with a base of
			// 5, setting 8 stores 3.
			pref.m_timesPlayed = value - pref.m_timesPlayedBase;
		}
	}

	public int tries
	{
		get
		{
			return pref.m_tries + pref.m_triesBase;
		}
		set
		{
			pref.m_tries = value - pref.m_triesBase;
			pref.Save();
		}
	}


	public float average
	{
		get
		{
			return pref.m_average;
		}
		set
		{
			pref.m_average = value;
		}
	}

	public string mainValue
	{
		get
		{
			string value = "";

			Level l = GetLevel ();
			if ( l.sequencer == Level.Sequencer.TimeAttack )
			{
				value = rounds.ToString ();
			}
			else if ( l.starValue == Level.StarValue.Rounds )
			{
				value = rounds.ToString ();
			}
			else if ( l.starValue == Level.StarValue.TotalTime )
			{
				// Total-time levels show minutes and seconds, so 125.7 s becomes 02:05.
				value = (Mathf.FloorToInt ( time ) / 60).ToString ( "00" ) + ":" + ( Mathf.FloorToInt ( time ) % 60).ToString ( "00" );
			}
			return value;
		}
	}

	public Record ( Profile _profile, int _level )
	{
		level = _level;
		profile = _profile;
		id = GetLevel ().id;
        pref = SaveCentral.GetPref(id) as PrefRecord;
	}
	public Record ( string _id )
	{
		id = _id;
        pref = SaveCentral.GetPref(id) as PrefRecord;
	}

	public int prevStars;
	// Updates this record, returns how the new result compares with the stored one
	public RecordSyncResult UpdateRecord ( int _rounds, float _time, int _errors ){

		// Captured before any overwrite so callers can compare the stars earned before and after.
		prevStars = stars;

		RecordSyncResult output = Compare ( _rounds, _time, _errors);

		if ( output == RecordSyncResult.BestNew ){
			rounds = _rounds;
			time = _time;
			errors = _errors;
		}

		// The running average tracks rounds or time, whichever the level awards stars for.
		pref.StackGame (GetLevel ().starValue == Level.StarValue.Rounds ? _rounds : _time );
        pref.Save();

		return output;
	}

	public enum RecordSyncResult{
		BestPrev,
		Same,
		BestNew
	}

	public static RecordSyncResult Compare_Rounds_Time_Errors(int _rounds, float _time, int _errors, int _rounds2, float _time2, int _errors2 )
	{

		// More rounds win. On equal rounds the shorter time wins, then fewer errors; for 5 vs 5
		// rounds at 30.0004 vs 30 s, errors decide.
		RecordSyncResult output = RecordSyncResult.Same;

		float diff = _time - _time2;
		// Times within 0.001 count as equal, so float noise falls through to the next tie-break.
		if (Mathf.Abs(diff) < 0.001)
		{
			diff = 0;
		}

		// Compare best first
		if (_rounds > _rounds2 || ((_rounds == _rounds2) && (diff < 0)) || (_rounds == _rounds2 && diff == 0 && _errors < _errors2))
		{
			output = RecordSyncResult.BestNew;
		}
		else if (_rounds < _rounds2 || ((_rounds == _rounds2) && (diff > 0)) || (_rounds == _rounds2 && diff == 0 && _errors > _errors2))
		{
			output = RecordSyncResult.BestPrev;
		}
		else
		{
			output = RecordSyncResult.Same;
		}

		return output;
	}

	public static RecordSyncResult Compare_Time_Errors(int _rounds, float _time, int _errors, int _rounds2, float _time2, int _errors2)
	{
		// Rounds are ignored. A stored time of 0 counts as no result, so any new time wins;
		// otherwise the shorter time wins, then fewer errors.
		RecordSyncResult output = RecordSyncResult.Same;

		float diff = _time - _time2;
		if (Mathf.Abs(diff) < 0.001)
		{
			diff = 0;
		}

		// Compare best first
		if (_time2 == 0 || diff < 0 || (diff == 0 && _errors < _errors2))
		{
			output = RecordSyncResult.BestNew;
		}
		else if (diff > 0 || (diff == 0 && _errors > _errors2))
		{
			output = RecordSyncResult.BestPrev;
		}
		else
		{
			output = RecordSyncResult.Same;
		}

		return output;
	}

	public RecordSyncResult Compare(int _rounds, float _time, int _errors)
	{
		RecordSyncResult output = RecordSyncResult.Same;

		int newStars = GetLevel ().Stars(_time, _rounds);
		int myStars = stars;

		if (newStars > myStars)
		{
			output = RecordSyncResult.BestNew;
		}
		else if (newStars < myStars)
		{
			output = RecordSyncResult.BestPrev;
		}
		else
		{			
			// Equal stars fall back to the tie-break that matches the level's star type.
			if (GetLevel ().starValue == Level.StarValue.TotalTime)
			{
				output = Compare_Time_Errors(_rounds, _time, _errors, rounds, time, errors);
			}
			else
			{
				output = Compare_Rounds_Time_Errors(_rounds, _time, _errors, rounds, time, errors);
			}
		}

		return output;
	}

	public Level GetLevel()
	{
		return Level.levels [level];
	}
}
