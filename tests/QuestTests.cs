/*
 * Follows the quest chain stored in questNumber. Only kills of the current target type count, a
 * finished quest shows its XP reward, and closing that window may bring the rating prompt, which
 * pauses the game.
 */
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
    [Fact]
    public void KillingTheQuestTargetShowsTheRewardAndMovesTheQuestMarker()
    {
        StartGame();
        Kill("Deer");
        Assert.True(hud.questDoneWindow.activeSelf);
        Assert.Equal("200", hud.questRewardXpLabel.text);
        // 100 XP for the deer plus the 200 reward makes 300 of level 1's 400.
        Assert.Equal((1f - 300f / 400f) * 215f, hud.noXpRect.sizeDelta.x, 1);
        hud.hideQuestFinishedWindow();
        Assert.False(hud.rateWindow.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // The second quest hunts sheep: both get the quest marker.
        PutPlayer(new Vector3(0f, 1f, 0f));
        // Seen from the origin, the sheep 25 units ahead and the one at (40, 60) map at 0.6 px per
        // unit.
        AssertMarker("QuestAnimalMarker", 0f, 15f);
        AssertMarker("QuestAnimalMarker", 24f, 36f);
    }

    [Fact]
    public void AQuestCountsOnlyKillsOfItsOwnType()
    {
        PlayerPrefs.SetInt("questNumber", 1);
        StartGame();
        Kill("Deer");
        Kill("Sheep");
        Assert.False(hud.questDoneWindow.activeSelf);
        // The second quest needs two sheep, and the deer kill did not count.
        Kill("Sheep 2");
        Assert.Equal("300", hud.questRewardXpLabel.text);
        Assert.Equal(2, PlayerPrefs.GetInt("questNumber"));
    }

    [Fact]
    public void ClosingTheThirdQuestBringsTheRatingPrompt()
    {
        PlayerPrefs.SetInt("questNumber", 2);
        StartGame();
        Kill("Panther");
        Assert.Equal("400", hud.questRewardXpLabel.text);
        hud.hideQuestFinishedWindow();
        Assert.True(hud.rateWindow.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void RatingGivesHalfALevelOfXpOnce()
    {
        PlayerPrefs.SetInt("questNumber", 3);
        StartGame();
        hud.hideQuestFinishedWindow();
        // Rating adds 200 XP, half of level 1's 400. Afterwards the prompt stays closed and
        // another rating adds nothing.
        hud.rateApp();
        Assert.False(hud.rateWindow.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.5f * 215f, hud.noXpRect.sizeDelta.x, 1);

        hud.hideQuestFinishedWindow();
        Assert.False(hud.rateWindow.activeSelf);
        hud.rateApp();
        Assert.Equal(0.5f * 215f, hud.noXpRect.sizeDelta.x, 1);
    }

    [Fact]
    public void RateLaterPutsThePromptOffByThreeQuests()
    {
        PlayerPrefs.SetInt("questNumber", 3);
        StartGame();
        hud.hideQuestFinishedWindow();
        hud.rateLater();
        Assert.False(hud.rateWindow.activeSelf);
        // After Rate Later the prompt stays away through quest 5 and returns at quest 6.
        PlayerPrefs.SetInt("questNumber", 5);
        hud.hideQuestFinishedWindow();
        Assert.False(hud.rateWindow.activeSelf);
        PlayerPrefs.SetInt("questNumber", 6);
        hud.hideQuestFinishedWindow();
        Assert.True(hud.rateWindow.activeSelf);
    }
}
