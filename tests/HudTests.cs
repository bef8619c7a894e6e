/*
 * Drives the heads-up display: each test seeds PlayerPrefs, loads the scene through StartGame,
 * acts through hud and player calls, then reads labels, bar widths, window flags, Time.timeScale
 * and ad counters. Each noXpRect width is the missing XP share times 215. The tests use these XP
 * requirements per level: 400 at level 1, 880 at level 2 and 1440 at level 3.
 */
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
    [Fact]
    public void FirstRunShowsLevelOneAndOpensTheTutorialAfterAFewTenths()
    {
        // Clearing the prefs also drops the tipKey set in the GameTest constructor, so the
        // tutorial counts as unfinished: it is still closed after 0.2 s and open after 0.4 s.
        PlayerPrefs.DeleteAll();
        StartGame(0.2f);
        Assert.Equal("1", hud.levelLabel.text);
        Assert.Equal("1", hud.frontLevelLabel.text);
        Assert.Equal("0", hud.scoreLabel.text);
        Assert.Equal("100 / 100", hud.healthStats.text);
        // With soundOn never stored, the game starts muted.
        Assert.True(AudioListener.pause);
        Assert.False(hud.tutorialWindow.activeSelf);
        StandIn.Run(0.2f);
        Assert.True(hud.tutorialWindow.activeSelf);
    }

    [Fact]
    public void StoredProgressAndSoundAreShown()
    {
        PlayerPrefs.SetInt("playerLevel", 3);
        PlayerPrefs.SetInt("playerXp", 720);
        // Two health points give 100 + 2 × 20 = 140 for both current and maximum health.
        PlayerPrefs.SetInt("healthPts", 2);
        PlayerPrefs.SetInt("soundOn", 1);
        StartGame();
        Assert.Equal("3", hud.levelLabel.text);
        // Level 3 needs 1440 XP, so 720 fills half the bar and leaves a 0.5 × 215 gap.
        Assert.Equal(0.5f * 215f, hud.noXpRect.sizeDelta.x, 1);
        Assert.Equal("140 / 140", hud.healthStats.text);
        Assert.False(AudioListener.pause);
        Assert.False(hud.tutorialWindow.activeSelf);
    }

    [Fact]
    public void TutorialStepsThroughItsTipsAndEndsForGood()
    {
        PlayerPrefs.DeleteAll();
        StartGame();
        Assert.Equal("Hold the joystick to move and stalk your prey.", hud.tutoriaText.text);
        Assert.True(hud.arrows[0].activeSelf);
        // While the tutorial is open, requests for the stat screen and the menu are ignored.
        hud.showStatScreen();
        hud.showMenuBtnAction();
        Assert.False(hud.playerStatsSCreen.activeSelf);
        Assert.False(hud.menuBox.activeSelf);

        // Each tip moves the highlighted arrow. The fourth tap reaches the last tip, with no arrow
        // and no Next button, and a fifth tap closes the window.
        hud.nextTip();
        Assert.False(hud.arrows[0].activeSelf);
        Assert.True(hud.arrows[1].activeSelf);
        hud.nextTip();
        hud.nextTip();
        Assert.True(hud.tutorialBtnNext.activeSelf);
        hud.nextTip();
        Assert.Equal("Finish quests for extra XP. Good hunting!", hud.tutoriaText.text);
        Assert.False(hud.tutorialBtnNext.activeSelf);
        Assert.DoesNotContain(hud.arrows, arrow => arrow.activeSelf);
        hud.nextTip();
        Assert.False(hud.tutorialWindow.activeSelf);

        // Finishing the tutorial is stored, so the reloaded scene skips it.
        hud.restartGame();
        StartGame();
        Assert.False(hud.tutorialWindow.activeSelf);
    }

    [Fact]
    public void LevelUpGivesAStatPointAnAdAndTheEffectForThreeSeconds()
    {
        PlayerPrefs.SetInt("playerXp", 350);
        StartGame();
        UniAd uni = Object.FindObjectOfType<UniAd>();
        Kill("Sheep");
        Assert.Equal("2", hud.levelLabel.text);
        Assert.Equal("2", hud.frontLevelLabel.text);
        // 350 + 100 XP for the sheep = 450. Level 1 takes 400 of that, leaving 50 of level 2's
        // 880.
        Assert.Equal((1f - 50f / 880f) * 215f, hud.noXpRect.sizeDelta.x, 1);
        Assert.Equal(1, uni.fullAds);
        Assert.True(player.levelUpEffect.activeSelf);
        StandIn.Run(3.1f);
        Assert.False(player.levelUpEffect.activeSelf);
        // The underlay stays lit after the 3 s effect and goes dark once the stat screen has been
        // opened and closed, even with the point unspent.
        Assert.True(hud.statBtnUnderlay.gameObject.activeSelf);

        hud.showStatScreen();
        Assert.Equal("1", hud.statPts.text);
        hud.closeStatScreen();
        StandIn.Frame(StandIn.FrameSeconds);
        Assert.False(hud.statBtnUnderlay.gameObject.activeSelf);
    }

    [Fact]
    public void OneLargeGainCrossesSeveralLevelsWithAnAdEach()
    {
        StartGame();
        // 1400 XP covers 400 for level 1 and 880 for level 2, leaving 120 toward level 3's 1440.
        // Two levels bring one Unity full ad, one StartApp reward ad and two stat points.
        Victim("Boss").awardedXp = 1400;
        Kill("Boss");
        Assert.Equal("3", hud.levelLabel.text);
        Assert.Equal((1f - 120f / 1440f) * 215f, hud.noXpRect.sizeDelta.x, 1);
        Assert.Equal(1, Object.FindObjectOfType<UniAd>().fullAds);
        Assert.Equal(1, Object.FindObjectOfType<StartAppAd>().rewardAds);
        hud.showStatScreen();
        Assert.Equal("2", hud.statPts.text);
    }

    [Fact]
    public void AtLevelThirtyTheXpBarStaysFull()
    {
        PlayerPrefs.SetInt("playerLevel", 30);
        StartGame();
        Kill("Sheep");
        Assert.Equal("30", hud.levelLabel.text);
        // Level 30 is the cap: the kill leaves the level unchanged and the gap at 0, which is a
        // full bar.
        Assert.Equal(0f, hud.noXpRect.sizeDelta.x, 1);

        // A gain at level 29 past both last requirements stops at level 30.
        PlayerPrefs.SetInt("playerLevel", 29);
        PlayerPrefs.SetInt("playerXp", 0);
        StartGame();
        Victim("Boss").awardedXp = 80000;
        Kill("Boss");
        Assert.Equal("30", hud.levelLabel.text);
    }

    [Fact]
    public void StatScreenSpendsPointsWhilePausedAndThePlayerGrows()
    {
        PlayerPrefs.SetInt("playerStatPts", 3);
        StartGame();
        hud.showStatScreen();
        Assert.Equal(0f, Time.timeScale);
        // Health raises only the maximum, by 20. With three points spent, the second incSpeed has
        // none left and changes nothing.
        hud.incHealth();
        Assert.Equal("100 / 120", hud.healthStats.text);
        hud.incAttack();
        hud.incSpeed();
        hud.incSpeed();
        Assert.Equal("1", hud.healthLabel.text);
        Assert.Equal("1", hud.attackLabel.text);
        Assert.Equal("1", hud.speedLabel.text);
        Assert.Equal("0", hud.statPts.text);
        hud.closeStatScreen();
        Assert.Equal(1f, Time.timeScale);

        StandIn.SetAxis("Horizontal", 1f);
        StandIn.Run(1f);
        StandIn.SetAxis("Horizontal", 0f);
        // One speed point lifts movement from 10 to 11 units per second.
        Assert.Equal(11f, player.transform.position.x, 1);
        PutPlayerNear(Victim("Panther"), 3f);
        player.attack();
        // One attack point lifts a hit from 20 to 25 damage.
        Assert.Equal("75 / 100", hud.victimHealthStats.text);
    }

    [Fact]
    public void AStatStopsAtTen()
    {
        PlayerPrefs.SetInt("playerStatPts", 1);
        PlayerPrefs.SetInt("speedPts", 10);
        StartGame();
        hud.showStatScreen();
        // A stat at 10 refuses the raise and keeps the point.
        hud.incSpeed();
        Assert.Equal("10", hud.speedLabel.text);
        Assert.Equal("1", hud.statPts.text);
    }

    [Fact]
    public void MenuPausesAndResumesAndRestartSavesTheScoreAndReloads()
    {
        StartGame();
        hud.showMenuBtnAction();
        Assert.True(hud.menuBox.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        hud.hideMenuBtnAction();
        Assert.False(hud.menuBox.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Kill("Sheep");
        MainCameraScript before = hud;
        hud.restartGame();
        // Restart stores the sheep kill's 730 score before reloading.
        Assert.Equal(730, PlayerPrefs.GetInt("playerScore"));
        StartGame();
        // UnityEngine.Object converts to false once destroyed, so this checks that the old display
        // is gone.
        Assert.False(before);
        Assert.Equal("0", hud.scoreLabel.text);
        Assert.NotNull(GameObject.Find("Sheep"));
    }

    [Fact]
    public void TheWithAdsFormsTakeTurnsBetweenTheTwoProviders()
    {
        StartGame();
        UniAd uni = Object.FindObjectOfType<UniAd>();
        hud.restartWithAds();
        Assert.Equal(1, uni.fullAds);

        StartGame();
        StartAppAd startApp = Object.FindObjectOfType<StartAppAd>();
        // This form shows a StartApp reward ad and loads scene 0, which holds no MainCameraScript.
        hud.gotoMainMenuWithAds();
        Assert.Equal(1, startApp.rewardAds);
        Assert.Equal(0, Application.loadedLevel);
        Assert.Null(Object.FindObjectOfType<MainCameraScript>());
    }
}
