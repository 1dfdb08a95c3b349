using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the player's scene fresh, as a new start of the game: new engine, the game's
/// static state cleared, an empty PlayerPrefs file and an empty game server.
/// </summary>
public abstract class SceneTest : IDisposable
{
    static SceneTest()
    {
        Environment.SetEnvironmentVariable("KM_SERVER_URL", GameServer.Start());
    }

    protected readonly string _prefsPath = Path.Combine(Path.GetTempPath(), "km-test-" + Guid.NewGuid().ToString("N") + ".prefs");

    protected SceneTest()
    {
        GameServer.Reset();
        FB.Logout();
        FB.posts.Clear();
        Restart();
    }

    public void Dispose()
    {
        File.Delete(_prefsPath);
    }

    /// <summary>A new start of the game on the same PlayerPrefs file and server.</summary>
    protected void Restart(bool showIntro = false, bool editor = false)
    {
        Engine.Reset();
        Application.isEditor = editor;
        foreach (Assembly assembly in new[] { typeof(KMPlayer).Assembly, typeof(GameScene).Assembly })
        {
            foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsLiteral)
                    {
                        field.SetValue(null, field.GetValue(null) is IList list && !list.GetType().IsArray ? Activator.CreateInstance(list.GetType()) : null);
                    }
                }
            }
        }
        PlayerPrefs.path = _prefsPath;
        if (!showIntro)
        {
            PlayerPrefs.SetInt("ShowIntro", 0);
        }
        GameScene.Build();
    }

    protected static void Shows(string expected, string screen)
    {
        Assert.True(screen.Contains(expected), "expected \"" + expected + "\" in:\n" + screen);
    }

    protected static void DoesNotShow(string unexpected, string screen)
    {
        Assert.False(screen.Contains(unexpected), "did not expect \"" + unexpected + "\" in:\n" + screen);
    }

    protected static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Player.Run));
    }

    protected static KMTweenedPanel panel
    {
        get { return KMPanelController.instance.actualPanel; }
    }

    /// <summary>Runs the start-up until the main menu is on screen.</summary>
    protected static void StartGame()
    {
        RunUntil(() => panel is KMMainMenuPanel && !IsInvoking(), 60);
        Do("wait 0.5");
    }

    static bool IsInvoking()
    {
        return KMPanelController.instance.IsInvoking("ShowInitialPanel");
    }

    protected static void RunUntil(Func<bool> condition, float seconds)
    {
        for (float waited = 0; !condition(); waited += 0.02f)
        {
            if (waited >= seconds)
            {
                Assert.Fail("still waiting after " + seconds + " s:\n" + Player.Screen());
            }
            Engine.Frame();
        }
    }

    /// <summary>Plays on, accepting every hint that shows, until the condition holds.</summary>
    protected static void PlayUntil(Func<bool> condition, float seconds)
    {
        for (float waited = 0; !condition(); waited += 0.5f)
        {
            if (waited >= seconds)
            {
                Assert.Fail("still playing after " + seconds + " s:\n" + Player.Screen());
            }
            Do("tap Hint", "wait 0.5");
        }
    }

    /// <summary>Plays a round from Play to the end of the game-over count-up, accepting hints.</summary>
    protected static string PlayRound(string tap = "Play")
    {
        Do("tap " + tap);
        RunUntil(() => panel is KMGameplayTweenedPanel, 10);
        PlayUntil(() => panel is KMGameOverPanel, 180);
        return Do("wait 6", "screen");
    }

    /// <summary>Taps Play and accepts the first hints, until the hook dives with the game running.</summary>
    protected static void DiveUnderWater()
    {
        Do("tap Play");
        RunUntil(() => panel is KMGameplayTweenedPanel && KMImportantObjects.instance.hook.moveDirection == KMHook.MoveDirection.Descend, 10);
        for (int accepted = 0; accepted < 2; accepted++)
        {
            RunUntil(() => Time.timeScale == 0, 5);
            Do("tap Hint");
            RunUntil(() => Time.timeScale == 1, 5);
        }
    }

    /// <summary>Puts an item of the water on the hook for the next physics step.</summary>
    protected static void Catch(Component item)
    {
        item.transform.position = KMImportantObjects.instance.hook.transform.position;
        Engine.Frame();
    }
}
