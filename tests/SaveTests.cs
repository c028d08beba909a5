using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Saved progress from another device merges into this one by each pref's rule.
    /// </summary>
    [Fact]
    public void CloudPayloadMergesByEachPrefsRule()
    {
        Device.Start();
        SaveCentral.SetInt("level", 5);
        SaveCentral.SetInt("ad_count", 3);
        SaveCentral.SetBool("rateDone", true);
        SaveCentral.SetInt("language", 1);
        SaveCentral.SetBool("music", true);
        string cloud = SaveCentral.GetAllString();

        Device.Start();
        SaveCentral.SetInt("level", 2);
        SaveCentral.SetInt("ad_count", 2);
        SaveCentral.SetBool("music", false);
        CloudSave.Init();
        CloudSave.cartesianSave = new AS_MySQLField { stringValue = cloud };
        SaveCentral.Merge("player-one");

        Assert.Equal(5, SaveCentral.GetInt("level"));          // Greater
        Assert.True(SaveCentral.GetBool("rateDone"));          // Greater on a flag: OR
        Assert.Equal(5, SaveCentral.GetInt("ad_count"));       // Incremental: both devices' plays add up
        Assert.False(SaveCentral.GetBool("music"));            // Local: this device's own value stays
        Assert.Equal(1, SaveCentral.GetInt("language"));       // Local: taken when this device never set it
        Assert.Equal(1L, SaveCentral.saveCount.content);
        Assert.Equal("player-one", SaveCentral.currentID);
    }

    static void MergeCloud(string _payload)
    {
        CloudSave.Init();
        CloudSave.cartesianSave = new AS_MySQLField { stringValue = _payload };
        SaveCentral.Merge("player-one");
    }

    /// <summary>
    /// A record merged from another device is stored, on a device whose locale writes 12,5 as well, and a cloud
    /// reset clears the totals for good.
    /// </summary>
    [Fact]
    public void MergedRecordsAndResetTotalsStayAfterARestartInEveryLocale()
    {
        Device.Start();
        var a = (PrefRecord)SaveCentral.GetPref("l02");
        a.m_rounds = 1; a.m_time = 12.5f; a.m_errors = 0;
        a.StackGame(12.5f);
        a.Save();
        SaveCentral.SetInt("ad_count", 3);
        string cloud = SaveCentral.GetAllString();

        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        try
        {
            string dir = Device.NewPrefsDir();
            Device.Start(dir);
            var b = (PrefRecord)SaveCentral.GetPref("l02");
            b.m_rounds = 1; b.m_time = 20f; b.m_errors = 0;
            b.StackGame(20f);
            b.StackGame(20f);
            b.Save();
            MergeCloud(cloud);
            Device.Start(dir);
            b = (PrefRecord)SaveCentral.GetPref("l02");
            Assert.Equal(12.5f, b.m_time);                                // A's better time, read as 12.5 here too
            Assert.Equal(2, b.m_timesPlayed + b.m_timesPlayedBase);       // this device's games, counted once
            Assert.Contains("\n12.5\n", b.ToSaveString());
            Assert.Equal(3, SaveCentral.GetInt("ad_count"));

            AverageSystem.Initialize();                                   // the bundled averages, 21.0 for level 2
            Assert.Equal(21f, new GameObject().AddComponent<AverageSystem>().GetAverage("l02"));

            MergeCloud("!\n");                                           // the cloud asks for a full reset
            Device.Start(dir);
            b = (PrefRecord)SaveCentral.GetPref("l02");
            Assert.Equal(0, SaveCentral.GetInt("ad_count"));
            Assert.Equal(0, b.m_timesPlayed + b.m_timesPlayedBase);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    /// <summary>
    /// The lists: this device's id, values added, removed or merged from another device, all stored as they are
    /// changed.
    /// </summary>
    [Fact]
    public void ListsAreStoredAsTheyChange()
    {
        Device.Start();
        Assert.Equal(new[] { Identifier.unique }, new PrefStringListUnique("devices", Pref.MergeType.Greater, true).list);

        int[] Stored() => new PrefIntIncrementalUniqueList("codes", Pref.MergeType.Greater).prefs.Select(p => p.content).ToArray();   // as a restart reads them
        var codes = new PrefIntIncrementalUniqueList("codes", Pref.MergeType.Greater);
        codes.AddUnique(7, false);
        codes.AddUnique(9, false);
        Assert.Equal(new[] { 7, 9 }, Stored());
        codes.Remove(7);
        string[] cloud = codes.ToSaveString().Split('\n');
        Assert.Equal(new[] { 9 }, Stored());

        Device.Start();
        codes = new PrefIntIncrementalUniqueList("codes", Pref.MergeType.Greater);
        codes.AddUnique(5, false);
        Assert.Equal(4, codes.Merge(0, cloud));
        Assert.Equal(new[] { 5, 9 }, Stored());
    }
}
