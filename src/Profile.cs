/*
 * Builds the player profile: one Record per level plus survival and battle records, with unlocked
 * progress kept in a shared "level" pref. Initialize either creates a profile keyed by a
 * device-and-time id or rebuilds the one whose id is stored under "currentUser". SetCurrentProfile
 * then publishes it statically and to the interface. RefreshRecord and the Process methods feed
 * finished games into the records and analytics, unlock levels and refresh the zone views.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using SecPlayerPrefs;

//----------------PROFILE--------

public class Profile
{

	// Statics
	public static Profile currentProfile;

	// Non-statics
	public string id = "";
	public List<Record> records;
	public PrefInt level;

	public int goldStars
	{
		get
		{
			return CalculateStars ();
		}
	}

	public bool clouded;
	public Record endless;
	public Record battle;

	public static long NowSeconds ()
	{
		return GetSeconds( System.DateTime.Now );
	}

	private static long GetSeconds( System.DateTime date )
	{
		// Seconds since the Unix epoch, taken in UTC so the result does not depend on the device's
		// time zone.
		System.DateTime epoch = new System.DateTime(1970, 1, 1 , 0, 0, 0, 0 );
  		TimeSpan dt = date.ToUniversalTime() - epoch;
  		return (long) dt.TotalSeconds;
	}

	public static Profile creatingProfile;

	public Profile ( string _id )
	{
		id = _id;

		records = new List<Record>();
		for( int i=0; i<LevelSystem.levelCount; i++)
		{
			records.Add(new Record(this, i));
		}

		endless = new Record("survival");
		battle = new Record("battle");
		level = SaveCentral.GetPref("level") as PrefInt;
	}

	private int CalculateStars()
	{
		int stars = 0;
		for(int i=0; i<records.Count; i++)
		{
			if(records[i].stars == 3)
			{
				stars++;
			}
		}
		return stars;
	}

	private static void CreateUser(bool _setCurrent = false)
	{
		Debug.Log("[PROFILE]: Creating new profile");
		string newID = Helpers.uniqueID_time;

		Profile newProfile = new Profile(newID);
		if(_setCurrent)
			SetCurrentProfile(newProfile);
		newProfile.Save();
	}

	public static void SetCurrentProfile(Profile _profile)
	{
		Debug.Log("[PROFILE] Setting current profile " + _profile.id);
		currentProfile = _profile;
		// Storing the id lets Initialize find this profile on the next launch.
		PlayerPrefs.SetString("currentUser", _profile.id);
		Interface.instance.SetCurrentProfileEvent();
	}

	public static void Initialize()
	{
		if(!PlayerPrefs.HasKey("currentUser"))
		{
			CreateUser(true);
		}
		else
		{
			Debug.Log("Has current user");
			string currentId = PlayerPrefs.GetString("currentUser");

			Profile p = new Profile(currentId);
			p.Load();
			SetCurrentProfile(p);
			Interface.instance.mainMenu.gameObject.SetActive(true);
		}
	}

	public Record.RecordSyncResult RefreshRecord(int _level, bool _win, int _rounds, float _time, int _errors)
	{
		// A win counts only if the submitted time and rounds also earn at least one star.
		bool gameWon = _win && records[_level].GetLevel().Stars(_time, _rounds) > 0;
		Record.RecordSyncResult output = records[_level].UpdateRecord(_rounds, _time, _errors);

		Analytics.FinishedCampaign(records[_level], gameWon, _rounds, _time, _errors);
		bool isNewScore = output == Record.RecordSyncResult.BestNew;

		//----- Unlock levels
		if(gameWon)
		{
			// level holds the highest unlocked index and is only ever raised here.
			if(_level > level.content)
			{
				level.SetValue(_level);
			}
			Interface.instance.CheckConst();

			Save();
		}

		int zone = Zone.ZoneIndexForLevel(_level);
		IfcZone.zoneInstances[zone].Refresh();
		// When the finished level is the last of its zone (a zone starting at 10 with 5 levels
		// ends at 14), the next zone's view is refreshed too, as long as the current zone is below
		// 4.
		if(_level == Zone.ZoneIndex(zone) + Zone.ZoneCount(zone) - 1)
		{
			if(zone < 4)
				IfcZone.zoneInstances[zone + 1].Refresh();
		}

		return output;
	}

	public Record.RecordSyncResult ProcessSurvival( int _score, float _time, int _errors)
	{
		Record.RecordSyncResult output = endless.UpdateRecord(_score, _time, _errors);
		Analytics.FinishedSurvival(endless, _score, _time, _errors);


		return output;
	}

	public Record.RecordSyncResult ProcessBattle()
	{
		// Battle results carry no score; the call is made to count the play, which the battle
		// achievement reads.
		Record.RecordSyncResult output = battle.UpdateRecord(0, 0f, 0);
		Analytics.FinishedBattle(battle);

		return output;
	}

	public void Save()
	{
		Debug.Log("SAVE PROFILE " + id );
		PlayerPrefs.SetInt(id + "_clouded", (clouded) ? 1 : 0);
	}

	public void Load()
	{
		Debug.Log("LOAD PROFILE " + id );

		// Takes the larger of the stored value (-1 when absent) and the current pref, so loading
		// never lowers progress.
		level.SetValue( Mathf.Max( PlayerPrefs.GetInt(id + "_level", -1), level.content ) );
		
		clouded = PlayerPrefs.GetInt(id + "_clouded", 0) > 0;
	}
}
