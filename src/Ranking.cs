/*
 * Links the game to Google Play Games through Unity's Social API: authentication, one survival
 * leaderboard and fourteen achievements. Refresh runs only when the game-center option is on and
 * the user is signed in. It reports achievement progress and resubmits the best survival score
 * when it exceeds the last acknowledged one, which is remembered under "sub_survival". The Open
 * methods sign in first when needed and then show the platform UI.
 */
using System;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public static class Ranking
{
	
    // Leaderboards
	private const string leaderboardID = "YOUR_LEADERBOARD_ID";

	// Achievements
	private static readonly string[] achievementIDs = 
	{ 
		//Gold achievements
		"YOUR_ACHIEVEMENT_ID_01",
		"YOUR_ACHIEVEMENT_ID_02",
		"YOUR_ACHIEVEMENT_ID_03",
		"YOUR_ACHIEVEMENT_ID_04",
		"YOUR_ACHIEVEMENT_ID_05",

		//Platino achievements
		"YOUR_ACHIEVEMENT_ID_06",
		"YOUR_ACHIEVEMENT_ID_07",
		"YOUR_ACHIEVEMENT_ID_08",
		"YOUR_ACHIEVEMENT_ID_09",
		"YOUR_ACHIEVEMENT_ID_10",

		//Endless & Fever achievements
		"YOUR_ACHIEVEMENT_ID_11",
		"YOUR_ACHIEVEMENT_ID_12",
		"YOUR_ACHIEVEMENT_ID_13",
		"YOUR_ACHIEVEMENT_ID_14"
	};

    #region Public interface

    public static bool ready
    {
        get
        {
            // The user counts as signed in only once the id is longer than five characters.
            return Social.localUser != null && !string.IsNullOrEmpty(Social.localUser.id) && Social.localUser.id.Length > 5;
        }
    }

    public static string id
    {
        get
        {
            return Social.localUser == null ? null : Social.localUser.id;
        }
    }

	public static void Authenticate()
	{
        Authenticate(
			(bool success) =>
			{
                // On sign-in, cloud saving is notified and progress is pushed.
                if (success)
                {
                    CloudSave.Connected();
                    Refresh();
                }
			}
		);
	}
    public static void Authenticate ( Action<bool> _callback ){
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        // Activating makes Play Games the Social platform, so Social.localUser and the report
        // calls below go to it.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate ();
        
        Social.localUser.Authenticate(_callback);
    }

    public static void Refresh()
    {
        if ( Options.gCenter.content && Social.localUser.authenticated)
        {
            SubmitAchievements();
			CheckScore ();
        }
    }

    public static void ReportScore(int _points)
    {
    	if(!Options.gCenter.content)
    		return;
        // Scores below 2 are not reported.
        if (_points < 2)
            return;
        if (!Social.localUser.authenticated)
            return;

        Social.ReportScore(_points, leaderboardID,
			(bool success) => 
			{
				if ( success ) {
					// Remembering the acknowledged score stops CheckScore from submitting it
					// again.
					SaveCentral.SetInt("sub_survival", _points);
				}
			}
		);
    }

	public static void CheckScore()
	{
    	if(!Options.gCenter.content)
    		return;
		// Does not check sign-in itself; on the Refresh path, Refresh has already checked it.
		if ( Profile.currentProfile.endless.rounds > SaveCentral.GetInt("sub_survival"))
		{
			Social.ReportScore(Profile.currentProfile.endless.rounds, leaderboardID, (bool success) => {
					if ( success ) {
						SaveCentral.SetInt("sub_survival", Profile.currentProfile.endless.rounds);
					}
				});
		}
	}

    public static void OpenRanking()
    {
        if (!Social.localUser.authenticated)
        {
            Authenticate(
				(bool success) =>
				{
					if(success)
					{
						Refresh();
						Social.ShowLeaderboardUI();
					}
				}
			);
        }
        else
        {
            Refresh();
            Social.ShowLeaderboardUI();
        }
    }

	public static void OpenAchievements()
	{
		if (!Social.localUser.authenticated)
		{
			Authenticate(
				(bool success) =>
				{
					if(success)
					{
						Refresh();
						Social.ShowAchievementsUI();
					}
				}
			);
		}
		else
		{
			Refresh();
			Social.ShowAchievementsUI();
		}
	}

	public static void SubmitAchievements()
	{
    	if(!Options.gCenter.content)
    		return;
        // Zone achievements
      	for(int i=0; i < 5; i++)
		{
			// Entries 0–4 hold zone completion and entries 5–9 gold completion for zones 0 to 4.
			// Completion fractions are scaled to the 0–100 percent that ReportProgress expects.
			Social.ReportProgress( achievementIDs[ i ],  Zone.ZoneCompletion( i ) * 100f, (bool success)=>{});
			Social.ReportProgress( achievementIDs[ i + 5 ],  Zone.ZoneGoldCompletion( i ) * 100f, (bool success)=>{});
		}

		// Endless achievements
		Social.ReportProgress( achievementIDs[10],  Mathf.Clamp01(Profile.currentProfile.endless.rounds / 10f) * 100f, (bool success)=>{});
		// This line and its neighbours measure progress toward 10, 20 and 40 survival rounds,
		// clamped to 100: 15 rounds gives 100, 75 and 37.5 percent.
		Social.ReportProgress( achievementIDs[11],  Mathf.Clamp01(Profile.currentProfile.endless.rounds / 20f) * 100f, (bool success)=>{});
		Social.ReportProgress( achievementIDs[12],  Mathf.Clamp01(Profile.currentProfile.endless.rounds / 40f) * 100f, (bool success)=>{});

		// Fever achievements
		Social.ReportProgress( achievementIDs[13],  Mathf.Clamp01(Profile.currentProfile.battle.timesPlayed / 1f) * 100f, (bool success)=>{});
    }

    #endregion
}
