using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the game scene (scene 1) as Unity's scene file would hold it, with what
/// the inspector would set on each script. Scene 0, the main menu, is not part of this code.
/// </summary>
public static class GameScene
{
    public const int Level = 1;

    // Registers the builder with the engine stand-in and loads the game scene.
    public static void Load()
    {
        // Set before LoadLevel because LoadLevel calls buildScene at once; with no builder set,
        // that call would throw a NullReferenceException.
        StandIn.buildScene = level =>
        {
            if (level == Level)
            {
                Build();
            }
            else
            {
                Debug.Log("Scene " + level + " (the main menu) is not part of this code.");
            }
        };
        Application.LoadLevel(Level);
    }

    /// <summary>
    /// Every HUD element gets a RectTransform, which takes the place of the plain Transform, so
    /// callers such as Overlay can cast transform to RectTransform.
    /// </summary>
    private static GameObject Ui(string name, bool active = true)
    {
        GameObject ui = new GameObject(name, typeof(RectTransform));
        ui.SetActive(active);
        return ui;
    }

    private static Text Label(string name, string text = "")
    {
        Text label = Ui(name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // The dark overlay that covers the empty part of a bar.
    private static RectTransform Overlay(string name, float width)
    {
        // The cast holds because Ui always adds a RectTransform.
        RectTransform overlay = (RectTransform)Ui(name).transform;
        // Only the width counts, read by the host as the empty part: 0 for a health overlay means
        // the bar is drawn full.
        overlay.sizeDelta = new Vector2(width, 20f);
        return overlay;
    }

    private static void Build()
    {
        // The ground object stays at the default position, so its surface is at height 0.
        new GameObject("Terrain", typeof(TerrainCollider)).tag = "myGND";
        new GameObject("Ads", typeof(UniAd), typeof(StartAppAd));
        Ui("mapBg");
        new GameObject("Quests", typeof(QuestManager));
        LabelsController labels = new GameObject("Labels", typeof(LabelsController)).GetComponent<LabelsController>();
        labels.damageLabel = Label("damageLabel");
        // The label starts hidden until LabelsController.showDamageDealt shows it for showTime
        // seconds.
        labels.damageLabel.gameObject.SetActive(false);

        // Placed at y 1 so that a controller of height 2 has its feet exactly on the ground at 0:
        // it is neither pushed up nor dropped on the first frame.
        GameObject player = new GameObject("Player", typeof(CharacterController), typeof(MainCharController));
        player.tag = "Player";
        player.transform.position = new Vector3(0f, 1f, 0f);
        // Starts inactive; the player turns it on and off through MainCameraScript's level-up
        // events.
        player.GetComponent<MainCharController>().levelUpEffect = new GameObject("LevelUpEffect");
        player.GetComponent<MainCharController>().levelUpEffect.SetActive(false);

        MainCameraScript hud = new GameObject("Main Camera", typeof(MainCameraScript)).GetComponent<MainCameraScript>();
        hud.statBtnUnderlay = Ui("statBtnUnderlay").AddComponent<Image>();
        hud.healthStats = Label("healthStats");
        hud.noHpRect = Overlay("noHpRect", 0f);
        hud.menuOverlay = Ui("menuOverlay");
        hud.menuBox = Ui("menuBox");
        hud.winOverlay = Ui("winOverlay");
        // Windows created inactive are not drawn at first; the host prints them only once their
        // own active flag is set.
        hud.playerStatsSCreen = Ui("playerStatsSCreen", false);
        hud.joystick = Ui("joystick");
        hud.winScoreLabel = Label("winScoreLabel");
        hud.scoreLabel = Label("scoreLabel", "0");
        hud.levelLabel = Label("levelLabel");
        hud.statPts = Label("statPts");
        hud.healthLabel = Label("healthLabel");
        hud.attackLabel = Label("attackLabel");
        hud.speedLabel = Label("speedLabel");
        hud.frontLevelLabel = Label("frontLevelLabel");
        hud.noXpRect = Overlay("noXpRect", 215f);
        hud.tutorialWindow = Ui("tutorialWindow", false);
        hud.tutoriaText = Label("tutoriaText");
        hud.tutorialBtnNext = Ui("tutorialBtnNext");
        hud.victimBar = Ui("victimBar");
        hud.victimHealthStats = Label("victimHealthStats");
        hud.noVictimHpRect = Overlay("noVictimHpRect", 0f);
        hud.questDoneWindow = Ui("questDoneWindow", false);
        hud.questRewardXpLabel = Label("questRewardXpLabel");
        hud.rateWindow = Ui("rateWindow", false);
        hud.arrowsObject = Ui("arrows");
        // The tips point at the joystick, the attack button, the map and the stat button.
        hud.arrows = new[] { Ui("arrowJoystick", false), Ui("arrowAttack", false), Ui("arrowMap", false), Ui("arrowStats", false) };

        // Each victim starts at y 3, two units above where a controller of height 2 rests. Only
        // the Panther and the Boss are created as attackers.
        Victim("Sheep", VictimAI.VictimType.Sheep, new Vector3(0f, 3f, 25f), false);
        Victim("Sheep 2", VictimAI.VictimType.Sheep, new Vector3(40f, 3f, 60f), false);
        Victim("Deer", VictimAI.VictimType.Deer, new Vector3(-30f, 3f, 20f), false);
        Victim("Panther", VictimAI.VictimType.Panther, new Vector3(25f, 3f, -25f), true);
        // maxHealth is set after Victim returns but before any frame runs, so the Boss's scripts
        // already see 200 when they wake.
        Victim("Boss", VictimAI.VictimType.Boss, new Vector3(0f, 3f, -200f), true).maxHealth = 200f;
    }

    // A victim dropped from a little above the ground, with its trigger, clips and highlight circle.
    private static VictimAI Victim(string name, VictimAI.VictimType type, Vector3 at, bool attacker)
    {
        // The VictimAI object carries a CharacterController to move with and a SphereCollider used
        // only as a trigger.
        GameObject victim = new GameObject(name, typeof(CharacterController), typeof(SphereCollider),
            typeof(Animation), typeof(Animator), typeof(VictimAI), typeof(FallingDown));
        victim.transform.position = at;
        SphereCollider trigger = victim.GetComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 15f;

        VictimAI ai = victim.GetComponent<VictimAI>();
        ai.victimType = type;
        ai.canAttack = attacker;
        Animation clips = victim.GetComponent<Animation>();
        ai.idleAnimation = Clip(clips, "idle");
        ai.walkAnimation = Clip(clips, "walk");
        ai.runAnimation = Clip(clips, "run");
        ai.deathAnimation = Clip(clips, "death");
        // Non-attackers get no attack clip, so their attackAnimation stays null.
        if (attacker)
        {
            ai.attackAnimation = Clip(clips, "attack");
        }

        GameObject circle = new GameObject(name + " circle");
        circle.transform.SetParent(victim.transform);
        circle.SetActive(false);
        // The field is private, so it is set by reflection. If VictimAI has no field of that name,
        // GetField returns null and SetValue throws.
        typeof(VictimAI).GetField("_hightlightCircle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ai, circle);
        return ai;
    }

    private static AnimationClip Clip(Animation clips, string name)
    {
        // Every clip is one second long; Animation.AddClip registers it under the same name.
        AnimationClip clip = new AnimationClip { name = name, length = 1f };
        clips.AddClip(clip, name);
        return clip;
    }
}
