/*
 * Exercises the progress layer through its static entry points. The tests start from fresh state
 * with Device.Start or Device.NewPrefsDir, set values through SaveCentral, Profile, Record or the
 * option objects, and then check what the merge, star, zone, secure-data or localization code
 * returns. Cloud merges go through MergeCloud, so local values have to be in place before it is
 * called.
 */
using System.Collections.Generic;
using SecPlayerPrefs;
using Xunit;

public class ProgressTests
{
    /// <summary>
    /// Places one newline-separated payload where SaveCentral.Merge reads it, after CloudSave.Init.
    /// In the payload a key line is followed by its value line, and a key prefixed with "!" takes
    /// the cloud value whatever the pref's merge type.
    /// </summary>
    static void MergeCloud(string _payload)
    {
        CloudSave.Init();
        CloudSave.cartesianSave = new AS_MySQLField { stringValue = _payload };
        SaveCentral.Merge("player-one");
    }

    [Fact]
    public void MergeRulesForcedKeysAndClearingPayload()
    {
        Device.Start();
        // The registered pref keeps the lower of the two values, so the cloud's 10 beats the local
        // 20.
        SaveCentral.AddPref(new PrefInt("lowest", Pref.MergeType.Lower, 50));
        SaveCentral.SetInt("lowest", 20);
        SaveCentral.SetInt("level", 7);
        SaveCentral.SetInt("premiumTimes", 9);
        // Traced: lowest gives min(20, 10) = 10. level and premiumTimes carry "!", so the cloud's
        // 3 and 4 replace local 7 and 9. saveCountServer 6 sets the save count, which the merge
        // then raises to 7.
        MergeCloud("lowest\n10\n!level\n3\n!premiumTimes\n4\nsaveCountServer\n6\n");
        Assert.Equal(10, SaveCentral.GetInt("lowest"));          // Lower
        Assert.Equal(3, SaveCentral.GetInt("level"));            // "!" forces the cloud value over Greater
        Assert.Equal(4, SaveCentral.GetInt("premiumTimes"));     // "!" forces it over Local
        Assert.Equal(7L, SaveCentral.saveCount.content);         // Server count 6 taken, then bumped

        // A payload holding only "!" resets the prefs, and level reads back its default.
        MergeCloud("!\n");
        Assert.Equal(-1, SaveCentral.GetInt("level"));           // a "!" payload clears to defaults
    }

    [Fact]
    public void LevelRecordMergesBestResultPlaysTriesAndAverage()
    {
        Device.Start();
        Profile.currentProfile = new Profile("p");
        // records[1] is the record that the payload key l02 merges into.
        Record record = Profile.currentProfile.records[1];
        record.UpdateRecord(2, 50f, 3);
        record.UpdateRecord(2, 30f, 1);
        record.tries = 2;

        // Traced: the cloud's best time 25 with 0 errors beats the local 30. Its 2 plays add to
        // the local 2, giving 4, and its 5 tries add to the local 2, giving 7. Its average 40
        // counts once for each cloud play in the mean.
        MergeCloud("l02\n2\n25\n0\n2\n40\n5\n");
        Assert.Equal(25f, record.time);
        Assert.Equal(0, record.errors);
        Assert.Equal(4, record.timesPlayed);
        Assert.Equal(7, record.tries);
        Assert.Equal(40f, record.pref.m_averageBase, 3);         // (40 + 40 + 50 + 30) / 4

        MergeCloud("l02\n2\n35\n0\n1\n60\n1\n");
        Assert.Equal(25f, record.time);                          // a worse cloud time leaves the best
    }

    [Fact]
    public void StarsAndRecordComparisonForBothStarKinds()
    {
        Device.Start();
        Level timed = Level.levels[1];                           // every round, three stars at 20 s
        // With enough rounds the time decides: 15 s earns 3 stars, 40 s earns 2 and 90 s earns 1.
        // Too few rounds earns 0 whatever the time.
        Assert.Equal(new[] { 3, 2, 1, 0, 0 }, new[] { timed.Stars(15f, 2), timed.Stars(40f, 2), timed.Stars(90f, 2), timed.Stars(15f, 1), timed.Stars(float.MaxValue, 0) });
        Level attack = Level.levels[3];                          // rounds in time: 1, 3, 5
        // Here the time does not matter: 0, 2, 4 and 6 rounds cross the thresholds 1, 3 and 5 to
        // give 0 to 3 stars.
        Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { attack.Stars(30f, 0), attack.Stars(30f, 2), attack.Stars(30f, 4), attack.Stars(30f, 6) });

        Profile profile = new Profile("p");
        Record timedRecord = profile.records[1];
        // On a timed level the faster time wins even with 5 errors. At an equal 30 s, 1 error
        // beats the stored 2, so errors break the tie.
        Assert.Equal(Record.RecordSyncResult.BestNew, timedRecord.UpdateRecord(2, 30f, 2));
        Assert.Equal(Record.RecordSyncResult.BestNew, timedRecord.Compare(2, 29f, 5));
        Assert.Equal(Record.RecordSyncResult.BestPrev, timedRecord.Compare(2, 31f, 0));
        Assert.Equal(Record.RecordSyncResult.BestNew, timedRecord.Compare(2, 30f, 1));
        Record attackRecord = profile.records[3];
        attackRecord.UpdateRecord(3, 30f, 0);
        // On the attack level more rounds win and fewer lose. mainValue shows rounds there and
        // mm:ss time on the timed level.
        Assert.Equal(Record.RecordSyncResult.BestNew, attackRecord.Compare(4, 30f, 0));
        Assert.Equal(Record.RecordSyncResult.BestPrev, attackRecord.Compare(2, 30f, 0));
        Assert.Equal("3", attackRecord.mainValue);
        Assert.Equal("00:30", timedRecord.mainValue);
    }

    [Fact]
    public void ZonesUnlockByStarsOrPremiumAndAgreeOnTheirLevels()
    {
        Device.Start();
        Profile.currentProfile = new Profile("p");
        // ZoneIndex and ZoneCount must agree with ZoneIndexForLevel for every level of the five
        // zones. Indices outside the range fall back to the first and the last zone.
        for (int z = 0; z < 5; z++)
        {
            for (int i = 0; i < Zone.ZoneCount(z); i++)
            {
                Assert.Equal(z, Zone.ZoneIndexForLevel(Zone.ZoneIndex(z) + i));
            }
        }
        Assert.Equal(0, Zone.ZoneIndexForLevel(-1));
        Assert.Equal(4, Zone.ZoneIndexForLevel(LevelSystem.levelCount));

        Assert.True(Zone.ZoneUnlocked(0));
        Assert.False(Zone.ZoneUnlocked(1));
        // One result on each of the first two levels unlocks zone 1 and leaves zone 0 half
        // complete, while zone 2 stays locked until premium is set.
        Profile.currentProfile.records[0].UpdateRecord(1, 5f, 0);
        Profile.currentProfile.records[1].UpdateRecord(2, 10f, 0);
        Assert.True(Zone.ZoneUnlocked(1));
        Assert.Equal(0.5f, Zone.ZoneCompletion(0));
        Assert.False(Zone.ZoneUnlocked(2));
        Purchases.premium.SetValue(true);
        Assert.True(Zone.ZoneUnlocked(4));
    }

    /// <summary>
    /// The default instance, with best 0, is what Get returns from a directory that holds nothing.
    /// </summary>
    public class Stats
    {
        public int best;
        public List<string> names = new List<string>();
    }

    [Fact]
    public void SecureDataKeepsAnObjectAcrossARestart()
    {
        // The first directory is kept so PREFS_DIR can later point back to it. The empty directory
        // in between shows the value is read from storage and not just held in memory.
        string dir = Device.NewPrefsDir();
        new SecureDataManager<Stats>("stats").Save(new Stats { best = 12, names = { "a", "b" } });
        Device.NewPrefsDir();
        Assert.Equal(0, new SecureDataManager<Stats>("stats").Get().best);
        System.Environment.SetEnvironmentVariable("PREFS_DIR", dir);
        Stats stats = new SecureDataManager<Stats>("stats").Get();
        Assert.Equal(12, stats.best);
        Assert.Equal(new[] { "a", "b" }, stats.names);
    }

    [Fact]
    public void TextsFollowTheLanguage()
    {
        Device.Start();
        Assert.Equal("Taurus", Localization.GetText("zodiac", 1));
        Options.language.SetValue(1);
        // Runs after the language change, so GetText reads the Spanish table.
        Localization.Initialize();
        Assert.Equal("Tauro", Localization.GetText("zodiac", 1));
        Assert.Equal("Este código ya no está disponible", Localization.GetText("codeerrors", 2));
    }
}
