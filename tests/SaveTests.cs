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
}
