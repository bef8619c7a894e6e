using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in and the game keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's game scene on an install whose tutorial is done; a test may store
/// other progress before StartGame.
/// </summary>
public abstract class GameTest
{
    protected MainCameraScript hud;
    protected MainCharController player;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("tipKey", 1);
        Time.timeScale = 1f;
    }

    // Loads the scene and lets the victims land.
    protected void StartGame(float seconds = 1f)
    {
        GameScene.Load();
        StandIn.Run(seconds);
        hud = Object.FindObjectOfType<MainCameraScript>();
        player = Object.FindObjectOfType<MainCharController>();
    }

    protected static VictimAI Victim(string name)
    {
        return GameObject.Find(name).GetComponent<VictimAI>();
    }

    protected static void PutPlayer(Vector3 at)
    {
        GameObject.FindGameObjectWithTag("Player").transform.position = at;
        StandIn.Frame(StandIn.FrameSeconds);
    }

    protected static void PutPlayerNear(VictimAI victim, float distance)
    {
        PutPlayer(victim.transform.position - new Vector3(0f, 0f, distance));
    }

    // Walks up to the victim and taps attack until it is dead (a few taps at most).
    protected void Kill(string name)
    {
        VictimAI victim = Victim(name);
        PutPlayerNear(victim, 2f);
        for (int tap = 0; tap < 20 && victim.getHealth() > 0f; tap++)
        {
            player.attack();
        }
        StandIn.Frame(StandIn.FrameSeconds);
    }

    protected static Image[] MapMarkers()
    {
        Transform map = GameObject.Find("mapBg").transform;
        return Object.FindObjectsOfType<Image>().Where(marker => marker.transform.parent == map).ToArray();
    }

    protected static void AssertMarker(string prefab, float x, float y)
    {
        Assert.Contains(MapMarkers(), marker => marker.name == prefab + "(Clone)"
            && Vector3.Distance(marker.transform.localPosition, new Vector3(x, y, 0f)) < 0.1f);
    }
}
