/*
 * Exercises victim behaviour: fleeing or attacking once the player comes near, the minimap markers
 * placed around the player, and the fall that settles a dropped victim on tagged ground.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VictimTests : GameTest
{
    [Fact]
    public void VictimFleesOnlyAfterThePlayerEntersItsTrigger()
    {
        StartGame();
        VictimAI sheep = Victim("Sheep");
        sheep.GetComponent<SphereCollider>().radius = 5f;
        // At 8 units the player is outside the 5-unit trigger, so the sheep stays put. At 4 it
        // runs.
        PutPlayerNear(sheep, 8f);
        StandIn.Run(1f);
        Assert.Equal(8f, sheep.getDiatanceToPlayer(), 1);

        PutPlayerNear(sheep, 4f);
        StandIn.Run(1f);
        Assert.True(sheep.getDiatanceToPlayer() > 8f);
        Assert.True(sheep.GetComponent<Animator>().GetBool("Run"));
    }

    [Fact]
    public void AFleeingVictimStopsTwentyAwayAndThenFleesOnlyWithinTen()
    {
        StartGame();
        VictimAI sheep = Victim("Sheep");
        PutPlayerNear(sheep, 8f);
        StandIn.Run(3f);
        Assert.True(sheep.getDiatanceToPlayer() >= 20f);
        Assert.False(sheep.GetComponent<Animator>().GetBool("Run"));

        // Once stopped 20 away, the sheep does not run again when the player closes to 15, which
        // is beyond 10.
        PutPlayerNear(sheep, 15f);
        StandIn.Run(0.5f);
        Assert.False(sheep.GetComponent<Animator>().GetBool("Run"));
    }

    [Fact]
    public void AnAttackerChasesAndStrikesThePlayerInReach()
    {
        StartGame();
        VictimAI panther = Victim("Panther");
        PutPlayerNear(panther, 8f);
        StandIn.Run(1.5f);
        Assert.True(panther.getDiatanceToPlayer() < panther.getHitDistance());
        Assert.Equal("90 / 100", hud.healthStats.text);
    }

    [Fact]
    public void MapShowsNearVictimsToScaleAndKeepsQuestTargetsAndTheBossOnTheRim()
    {
        StartGame();
        // 150 units away is the 90 px rim; the first quest hunts the Deer.
        AssertMarker("VicMarkerPrefab", 0f, 15f);
        AssertMarker("QuestAnimalMarker", -18f, 12f);
        AssertMarker("questIcon", 0f, -90f);

        PutPlayer(new Vector3(-30f, 1f, 220f));
        // From z = 220 the deer is 200 behind, so its marker is held on the rim and only two
        // markers remain. At 500 away it fades to alpha 0.45.
        AssertMarker("QuestAnimalMarker", 0f, -90f);
        Assert.Equal(2, MapMarkers().Length);
        PutPlayer(new Vector3(-30f, 1f, 520f));
        Assert.Equal(0.45f, GameObject.Find("QuestAnimalMarker(Clone)").GetComponent<Image>().color.a, 2);
    }

    [Fact]
    public void ADroppedVictimLandsOnTheGroundAndStopsFalling()
    {
        StartGame(0f);
        FallingDown fall = Victim("Sheep").GetComponent<FallingDown>();
        StandIn.Run(1f);
        Assert.Equal(1f, fall.transform.position.y, 2);
        // Starting at 0 s catches the sheep mid-fall. It settles at height 1 and the component
        // turns itself off.
        Assert.False(fall.enabled);
    }

    [Fact]
    public void FallingStopsAfterThreeSecondsWithoutTaggedGround()
    {
        StartGame(0f);
        GameObject.Find("Terrain").tag = "Untagged";
        FallingDown fall = Victim("Sheep").GetComponent<FallingDown>();
        StandIn.Run(2.5f);
        // Without tagged ground the sheep still rests at height 1, but the component runs on until
        // its 3 s limit.
        Assert.Equal(1f, fall.transform.position.y, 2);
        Assert.True(fall.enabled);
        StandIn.Run(0.6f);
        Assert.False(fall.enabled);
    }
}
