/*
 * Drives the game from standard input. Main loads the scene and runs one frame so every script is
 * awoken and started. It then prints the HUD and handles one command per non-empty line until
 * input ends or the line "quit" arrives. Time-moving commands run whole frames through
 * StandIn.Run. Any other first word is looked up by reflection as a public parameterless method on
 * a live script; when found, it is called outside the frame loop and followed by one frame.
 * PrintHud reads labels, overlay widths and active windows straight from the scene objects.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The example host: loads the game scene, runs its frames through the engine stand-in and takes typed
/// commands: "wait S", "move X Z S", a HUD button (a public method of a scene script), "quit".
/// After each command it prints what the HUD shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene.Load();
        // One frame before the first print, so every script's Awake and Start have run and the
        // labels show their started values.
        StandIn.Frame(StandIn.FrameSeconds);
        PrintHud();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // RemoveEmptyEntries drops the empty words left by repeated spaces. A blank line gives
            // no words and is skipped without printing anything.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
                Command(words);
                PrintHud();
            }
        }
    }

    private static float Number(string word)
    {
        // Invariant culture makes "1.5" parse the same on any system locale. A word that is not a
        // number throws a FormatException that nothing catches, so the program stops.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static void Command(string[] words)
    {
        // A "wait" or "move" with the wrong number of words falls through and is looked up as a
        // button name instead.
        if (words[0] == "wait" && words.Length == 2)
        {
            // Run turns seconds into whole frames of 1/30 s: "wait 1" runs 30 frames, while "wait
            // 0.01" rounds to none.
            StandIn.Run(Number(words[1]));
        }
        else if (words[0] == "move" && words.Length == 4)
        {
            // The axes stay set for every frame of the move and are then zeroed, so the player
            // stops afterwards. For example, "move 1 0 2" pushes along +x for 60 frames.
            StandIn.SetAxis("Horizontal", Number(words[1]));
            StandIn.SetAxis("Vertical", Number(words[2]));
            StandIn.Run(Number(words[3]));
            StandIn.SetAxis("Horizontal", 0f);
            StandIn.SetAxis("Vertical", 0f);
        }
        else
        {
            // A tap on a HUD button, handled within a frame: the camera's buttons come before the other
            // scripts' methods.
            MonoBehaviour target = Object.FindObjectsOfType<MonoBehaviour>()
                .OrderBy(script => script is MainCameraScript ? 0 : 1)
                .FirstOrDefault(script => Button(script, words[0]) != null);
            // No script on an active object has a public parameterless method of that name; the
            // match is case-sensitive.
            if (target == null)
            {
                Console.WriteLine("Unknown command: " + words[0]);
                return;
            }
            try
            {
                Button(target, words[0]).Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
            // One frame follows, so any coroutine steps, scheduled destroys and Update reactions
            // appear in the HUD print. If the button set Time.timeScale to 0, this frame advances
            // no time.
            StandIn.Frame(StandIn.FrameSeconds);
        }
    }

    private static MethodInfo Button(MonoBehaviour script, string name)
    {
        // Type.EmptyTypes selects only the overload with no parameters.
        return script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes);
    }

    private static void PrintHud()
    {
        MainCameraScript hud = Object.FindObjectOfType<MainCameraScript>();
        // The implicit bool is false for both null and a destroyed object, for example after a
        // button has loaded another scene.
        if (!hud)
        {
            Console.WriteLine("(scene " + Application.loadedLevel + ": no game HUD)");
            return;
        }
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "[{0:F1} s] score {1} | level {2} (icon {3}) | XP bar empty {4:F1} | player {5} (empty {6:F1}) at {7}",
            Time.time, hud.scoreLabel.text, hud.levelLabel.text, hud.frontLevelLabel.text, hud.noXpRect.sizeDelta.x,
            hud.healthStats.text, hud.noHpRect.sizeDelta.x, MainCharController.playerPos));
        Show(hud.victimBar, "victim bar " + hud.victimHealthStats.text + " (empty " + hud.noVictimHpRect.sizeDelta.x.ToString("F1", CultureInfo.InvariantCulture) + ")");
        Show(GameObject.Find("damageLabel"), "damage label " + Object.FindObjectOfType<LabelsController>().damageLabel.text);
        Show(GameObject.Find("LevelUpEffect"), "level-up effect");
        Show(hud.statBtnUnderlay.gameObject, "stat button pulsing");
        // FindIndex gives -1 when no arrow is active.
        Show(hud.tutorialWindow, "tutorial: \"" + hud.tutoriaText.text + "\" arrow " + Array.FindIndex(hud.arrows, a => a.activeSelf)
            + (hud.tutorialBtnNext.activeSelf ? " [Next]" : ""));
        Show(hud.menuBox, "menu window");
        Show(hud.playerStatsSCreen, "stat screen: points " + hud.statPts.text + " | health " + hud.healthLabel.text
            + " | attack " + hud.attackLabel.text + " | speed " + hud.speedLabel.text);
        Show(hud.questDoneWindow, "quest done: +" + hud.questRewardXpLabel.text + " XP");
        Show(hud.rateWindow, "rate window");
        Show(hud.winOverlay, "end game: score " + hud.winScoreLabel.text);
        // A time scale of exactly 0 is reported as paused.
        Console.WriteLine("  paused: " + (Time.timeScale == 0f) + " | sound: " + !AudioListener.pause);
        foreach (VictimAI victim in Object.FindObjectsOfType<VictimAI>())
        {
            Animator animator = victim.GetComponent<Animator>();
            // A dead victim shows only "dead"; otherwise "Run" is checked before "Walk", so
            // running wins when both bools are set.
            Console.WriteLine("  " + victim.name + " at " + victim.transform.position + " health " + victim.getHealth()
                + (!victim.IsAlive() ? " dead" : animator.GetBool("Run") ? " running" : animator.GetBool("Walk") ? " walking" : ""));
        }
        Transform map = GameObject.Find("mapBg").transform;
        // Only images whose direct parent is mapBg count as map markers.
        foreach (Image marker in Object.FindObjectsOfType<Image>().Where(image => image.transform.parent == map))
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  map: {0} at ({1:F1}, {2:F1}) alpha {3:F2}",
                marker.name, marker.transform.localPosition.x, marker.transform.localPosition.y, marker.color.a));
        }
    }

    private static void Show(GameObject shown, string text)
    {
        // Null and destroyed objects are skipped as well as inactive ones.
        if (shown && shown.activeSelf)
        {
            Console.WriteLine("  " + text);
        }
    }
}
