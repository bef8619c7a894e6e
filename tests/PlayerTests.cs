/*
 * Checks movement, targeting, attacks, kill rewards and the end of the game. Results are read from
 * victim health, HUD labels, bar widths and ad counters.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void JoystickMovesThePlayerAtItsSpeedAndVictimsReadItsPosition()
    {
        StartGame();
        StandIn.SetAxis("Vertical", 1f);
        StandIn.Run(1f);
        StandIn.SetAxis("Vertical", 0f);
        // At 10 units per second the player closes on the sheep, which starts 25 ahead, leaving
        // 15.
        Assert.Equal(10f, player.transform.position.z, 1);
        Assert.Equal(15f, Victim("Sheep").getDiatanceToPlayer(), 1);
    }

    [Fact]
    public void VictimInReachIsTargetedAndAttackDealsThePlayersAttack()
    {
        StartGame();
        PutPlayerNear(Victim("Panther"), 3f);
        // Within 3 units the panther becomes the target, with a circle object and the victim bar.
        // Stepping back to the origin clears both.
        Assert.NotNull(GameObject.Find("Panther circle"));
        Assert.True(hud.victimBar.activeSelf);
        Assert.Equal("100 / 100", hud.victimHealthStats.text);

        player.attack();
        Assert.Equal("80 / 100", hud.victimHealthStats.text);
        // A 20-point hit leaves 80, so the 0.2 missing share sizes the gap on the 245.1 bar.
        Assert.Equal(0.2f * 245.1f, hud.noVictimHpRect.sizeDelta.x, 1);
        Assert.Equal("20", Object.FindObjectOfType<LabelsController>().damageLabel.text);

        PutPlayer(new Vector3(0f, 1f, 0f));
        Assert.False(hud.victimBar.activeSelf);
        Assert.Null(GameObject.Find("Panther circle"));
    }

    [Fact]
    public void TheNearerOfTwoVictimsInReachIsHit()
    {
        StartGame();
        VictimAI deer = Victim("Deer");
        VictimAI sheep = Victim("Sheep");
        deer.transform.position = new Vector3(50f, 1f, 50f);
        sheep.transform.position = new Vector3(53f, 1f, 50f);
        // The deer is 1 unit away and the sheep 2, so only the deer is hit.
        PutPlayer(new Vector3(51f, 1f, 50f));
        player.attack();
        Assert.Equal(80f, deer.getHealth());
        Assert.Equal(100f, sheep.getHealth());
    }

    [Fact]
    public void KilledVictimRewardsThePlayerAndSinksAway()
    {
        StartGame();
        player.takeDamage(30f);
        UniAd uni = Object.FindObjectOfType<UniAd>();
        Kill("Sheep");
        // 100 − 30 damage + 15 from the kill = 85. The kill also adds 730 score and 100 of level
        // 1's 400 XP.
        Assert.Equal("85 / 100", hud.healthStats.text);
        Assert.Equal("730", hud.scoreLabel.text);
        Assert.Equal((1f - 100f / 400f) * 215f, hud.noXpRect.sizeDelta.x, 1);
        Assert.Equal(1, uni.skipAds);
        Assert.Equal(4, MapMarkers().Length);

        StandIn.Run(20f);
        Assert.Null(GameObject.Find("Sheep"));
    }

    [Fact]
    public void KillAdsWaitForTheThresholdButABossKillShowsOneFromTheOtherProvider()
    {
        StartGame();
        UniAd uni = Object.FindObjectOfType<UniAd>();
        StartAppAd startApp = Object.FindObjectOfType<StartAppAd>();
        Kill("Sheep");
        Kill("Sheep 2");
        // The second sheep kill adds no skip ad, while the boss kill brings a StartApp
        // interstitial.
        Assert.Equal(1, uni.skipAds);
        Assert.Equal(0, startApp.interAds);
        Kill("Boss");
        Assert.Equal(1, startApp.interAds);
    }

    [Fact]
    public void PlayerStruckToZeroSeesTheEndGameWindowWithTheScore()
    {
        StartGame();
        Kill("Sheep");
        player.takeDamage(5f);
        PutPlayerNear(Victim("Panther"), 3f);
        StandIn.Run(5f);
        Assert.True(player.getHealth() < 100f);
        Assert.Equal(player.getHealth() + " / 100", hud.healthStats.text);
        Assert.False(hud.winOverlay.activeSelf);

        // After 5 s near the panther, health is down but above zero. By 11 s it is 0, the gap
        // spans the whole 212 bar and the end window shows the 730 score.
        StandIn.Run(6f);
        Assert.Equal("0 / 100", hud.healthStats.text);
        Assert.Equal(212f, hud.noHpRect.sizeDelta.x, 1);
        Assert.True(hud.winOverlay.activeSelf);
        Assert.Equal("730", hud.winScoreLabel.text);
    }
}
