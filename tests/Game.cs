using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Loads Main through the host's builder, with PlayerPrefs in a temp folder, and drives it as a player would.
static class Game
{
    public static string dataPath;

    // A new save: `save` writes what the player had before the boot.
    public static void Load(Action save = null)
    {
        Application.Quit();   // the previous test's game ends as an app does
        dataPath = Path.Combine(Path.GetTempPath(), "towerbreaker-tests", Guid.NewGuid().ToString("N"));
        Engine.Reset(dataPath);
        if (save != null) save();
        Boot();
    }

    // What a player past both tutorials who has reached lastFloor has saved (the milestone keys granted before).
    public static void Veteran(int lastFloor = 0)
    {
        ObscuredPrefs.SetBool("Tutorial1", true);
        ObscuredPrefs.SetBool("Tutorial2", true);
        ObscuredPrefs.SetInt("LastFloorCount", lastFloor);
        ObscuredPrefs.SetInt("RewardKeyByFloor", 99);
    }

    // The same save again, as after quitting and starting the game.
    public static void Restart()
    {
        Application.Quit();
        Engine.Reset(dataPath);
        Boot();
    }

    static void Boot()
    {
        MainScene.Register();
        SceneManager.LoadScene("Main");
        Engine.Run(2f);
    }

    public static GameObject Find(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    // A finger tap, landing as Unity's raycast would: returns the object it landed on (the named one, or a cover over it).
    public static GameObject Tap(string name)
    {
        GameObject landed = Pointer.Tap(Find(name));
        if ((object)landed == null) throw new InvalidOperationException("no active object " + name);
        Engine.Step();
        return landed;
    }

    // Runs frames until the condition holds (at most `seconds` of game time); false if it never did.
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60f; i++)
        {
            if (condition()) return true;
            Engine.Step();
        }
        return condition();
    }
}
