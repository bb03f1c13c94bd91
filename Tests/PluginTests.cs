using System.IO;
using UnityEngine;
using Xunit;

public class PluginTests : GameTest
{
    [Fact]
    public void SaveProgressWritesTheStateAndReadsItBack()
    {
        SaveProgress.isProjectWithoutMultythreads = true;
        SaveProgress.curentProgress = new SaveProgress.Progress { state = SaveProgress.SaveStates.LoadedLevel, loadedRoom = 2, loadedLevel = 7 };
        SaveProgress.saveCurentProgress(false);
        Assert.True(File.Exists(Application.persistentDataPath + "/progress.xml"));

        SaveProgress.curentProgress = new SaveProgress.Progress();
        SaveProgress.loadProgress();
        Assert.Equal(SaveProgress.SaveStates.LoadedLevel, SaveProgress.curentProgress.state);
        Assert.Equal(2, SaveProgress.curentProgress.loadedRoom);
        Assert.Equal(7, SaveProgress.curentProgress.loadedLevel);
    }

    [Fact]
    public void ShowViewShowsABottomBannerAndOneInterstitialPer120Seconds()
    {
        BurstlySDK.timeBeforeDisplayAD = 0;
        BurstlySDK.ShowView(BurstlyZoneId.BannerID1);
        Assert.Contains("showBanner(bottom", log.ToString());

        BurstlySDK.ShowView(BurstlyZoneId.InterstitialID3);
        BurstlySDK.ShowView(BurstlyZoneId.InterstitialID3);
        Assert.Equal(1, Count("Java: com.dortador.webplugin.MainActivity.showInterstitial(2)"));
        BurstlySDK.timeBeforeDisplayAD -= 120;
        BurstlySDK.ShowView(BurstlyZoneId.InterstitialID1);
        Assert.Equal(1, Count("Java: com.dortador.webplugin.MainActivity.showInterstitial(0)"));
    }
}
