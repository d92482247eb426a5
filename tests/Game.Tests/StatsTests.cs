/*
 * Checks how play statistics reach the social layer: StatsTracker raises static events, and
 * SocialManager turns them into leaderboard scores and achievement steps that the stubbed platform
 * prints to the console. These tests capture Console.Out and pick its lines by prefix. Each test
 * seeds DataManager, builds a menu LevelManager and level 1's scene through BuildLevel, steps
 * time, and then compares printed lines of the form "score <id> <value>" or "achievement <id>
 * <value>". Because the events are static they outlive each world, so the constructor and Dispose
 * clear them and put the console back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MainMenu;
using Stubs;
using UnityEngine;
using Xunit;

public class StatsTests : EngineTest, IDisposable
{
    /// <summary>
    /// The console writer in place before the test, restored in Dispose.
    /// </summary>
    private readonly TextWriter m_OldOut = Console.Out;
    /// <summary>
    /// Collects everything printed during the test; Lines reads it back.
    /// </summary>
    private readonly StringWriter m_Out = new StringWriter();

    public StatsTests()
    {
        // Subscribers left by an earlier test's SocialManager are dropped before anything can be
        // printed.
        ClearStatsEvents();
        Console.SetOut(m_Out);
    }

    void IDisposable.Dispose()
    {
        Console.SetOut(m_OldOut);
        ClearStatsEvents();
        // Runs after the console is restored and the events are cleared.
        base.Dispose();
    }

    // StatsTracker's events are static: drop the subscribers of earlier worlds' SocialManagers.
    private static void ClearStatsEvents()
    {
        foreach (EventInfo e in typeof(StatsTracker).GetEvents())
        {
            // A field-like C# event is backed by a private static field of the same name, so
            // setting that field to null removes every subscriber.
            typeof(StatsTracker).GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }

    private string[] Lines(string prefix)
    {
        // Splits the capture into trimmed lines and keeps those starting with prefix; an empty
        // prefix keeps them all.
        return m_Out.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(prefix)).ToArray();
    }

    // Fills a component's empty public links with fresh objects, as a scene holds them.
    private static T Fill<T>(T c) where T : Component
    {
        // DeclaredOnly with typeof(T) fills only fields that T itself declares, private ones
        // included; fields already set are left alone.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (f.GetValue(c) != null) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, new GameObject(f.Name));
            else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(c, new GameObject(f.Name).AddComponent(f.FieldType));
        }
        return c;
    }

    private static Level NewLevel(int id, int zone)
    {
        Level level = new GameObject("Level" + id).AddComponent<Level>();
        level.levelId = id;
        level.zoneId = zone;
        // With star times of 60, 45 and 30 s, a run of about 2 s wins a gold medal.
        level.timeOneStar = 60f;
        level.timeTwoStar = 45f;
        level.timeThreeStar = 30f;
        return Fill(level);
    }

    /// <summary>
    /// The menu (levels 1 of zone 1, 2 and 3 of zone 2; level 1 already reached), the social manager and level 1's scene: the
    /// golem and the progression manager whose course ends at x = 10.
    /// </summary>
    private Player BuildLevel(Action more = null)
    {
        // Level 1 counts as reached before the menu is built.
        DataManager.UpdateMaxLevelReached(1, false);
        Player player = null;
        Engine.Build(() =>
        {
            LevelManager manager = new GameObject("LevelManager").AddComponent<LevelManager>();
            // Level ids 0 to 3 in zones 0, 1, 2 and 2.
            manager.levels = new List<Level> { NewLevel(0, 0), NewLevel(1, 1), NewLevel(2, 2), NewLevel(3, 2) };
            manager.trialLevels = new List<Level>();
            manager.levelVictory = Fill(new GameObject("Victory").AddComponent<LevelVictoryPanel>());
            manager.pausePanel = new GameObject("Pause");
            manager.gameOverPanel = new GameObject("GameOver").AddComponent<GameOverPanel>();
            manager.gameOverPanel.levelManager = manager;
            Fill(manager.gameOverPanel);
            new GameObject("Social").AddComponent<SocialManager>();
            // Hands level 1 and its saved data to the scene, as a load from the menu would.
            LevelProgressionSceneTraveler.Set(manager.levels[1], DataManager.GetLevelData(1));

            GameObject golem = new GameObject("Golem");
            golem.AddComponent<Health>();
            player = golem.AddComponent<Player>();
            player.attackControl = golem.AddComponent<CharacterAttackUserControl>();
            // With no punch gestures, attacks come only from explicit calls.
            player.attackControl.punchGestures = new TapGesture[0];
            new GameObject("Progression").AddComponent<LevelProgressionManager>().MaxX = 10f;
            more?.Invoke();
        });
        Engine.Step();
        return player;
    }

    private static void RunPastEnd(Player player)
    {
        // Placing the golem at x = 11, past the course end at 10, completes the level on the next
        // step.
        player.transform.position = new Vector3(11f, 0f, 0f);
        Engine.Step();
    }

    [Fact]
    public void LevelCompletionPostsOneLevelScoreAndOneZoneScore()
    {
        Player player = BuildLevel();
        Engine.StepSeconds(2f);
        RunPastEnd(player);

        // The best time is saved in seconds; here it is about the 2 s stepped before the run
        // ended, in milliseconds.
        long ms = (long)(DataManager.GetLevelData(1).BestTime * 1000f);
        Assert.InRange(ms, 2000, 2100);
        // The same time is posted once to a level board and once to a zone board.
        Assert.Equal(new[] { "score PLAY_GAMES_LEADERBOARD_ID_01 " + ms, "score PLAY_GAMES_LEADERBOARD_ID_55 " + ms }, Lines("score"));
        // The first level done validates its achievement; the first gold medal steps the gold ones.
        Assert.Contains("achievement PLAY_GAMES_ACHIEVEMENT_ID_01 100", Lines("achievement"));
        Assert.Contains("achievement PLAY_GAMES_ACHIEVEMENT_ID_24 1", Lines("achievement"));
    }

    [Fact]
    public void ThreeHoldPunchesAreSentAsOneStepOfThreeAtTheLevelEnd()
    {
        Player player = BuildLevel();
        for (int i = 0; i < 3; i++)
        {
            // Each hold punch is accepted once the one before has finished, which the 1.1 s step
            // allows.
            Assert.True(player.attackControl.TryEnqueueHoldAttack(player.GolemConfig.punchAttack));
            Engine.StepSeconds(1.1f);
        }
        // The counter rises right away, but nothing reaches the platform until the level ends.
        Assert.Equal(3, DataManager.GetStatsData().HoldPunched);
        Assert.Empty(Lines("achievement"));

        RunPastEnd(player);
        Assert.Equal(new[] { "achievement PLAY_GAMES_ACHIEVEMENT_ID_18 3", "achievement PLAY_GAMES_ACHIEVEMENT_ID_19 3", "achievement PLAY_GAMES_ACHIEVEMENT_ID_20 3" },
            Lines("achievement").Where(l => l.EndsWith(" 3")));
        // Flushed: a second flush steps nothing.
        m_Out.GetStringBuilder().Clear();
        // A second flush prints only steps of 0.
        SocialManager.Instance.UpdateProgress();
        Assert.DoesNotContain(Lines("achievement"), l => !l.EndsWith(" 0"));
    }

    [Fact]
    public void DeathIsCountedOnceSavedAndValidatesTheAchievementAtItsThreshold()
    {
        // Starting from 14, two lethal hits must count a single death.
        DataManager.GetStatsData().DeathCount = 14;
        Player player = BuildLevel();
        Health health = player.GetComponent<Health>();
        health.AddAmount(-100f);
        health.AddAmount(-100f);

        Assert.Equal(15, DataManager.GetStatsData().DeathCount);
        // The 15th death validates one achievement at 100 and steps two others by 1.
        Assert.Equal(new[] { "achievement PLAY_GAMES_ACHIEVEMENT_ID_21 100", "achievement PLAY_GAMES_ACHIEVEMENT_ID_22 1", "achievement PLAY_GAMES_ACHIEVEMENT_ID_23 1" },
            Lines("achievement"));
        // A save and load round trip keeps the count of 15.
        DataManager.Save();
        DataManager.Load();
        Assert.Equal(15, DataManager.GetStatsData().DeathCount);
    }

    [Fact]
    public void StatsPanelShowsTheCountersOfThePlayBeforeIt()
    {
        StatsPanel panel = null;
        Player player = BuildLevel(() => panel = Fill(new GameObject("Stats").AddComponent<StatsPanel>()));
        // The play done here is one tap punch, one hold punch, one burn and one death, each 1.1 s
        // apart where attacks must finish.
        Assert.True(player.attackControl.TryEnqueueAttack(player.GolemConfig.punchAttack));
        Engine.StepSeconds(1.1f);
        Assert.True(player.attackControl.TryEnqueueHoldAttack(player.GolemConfig.punchAttack));
        Engine.StepSeconds(1.1f);
        StatsTracker.OnBurned();
        player.GetComponent<Health>().AddAmount(-100f);

        panel.ShowStatsPanel();
        // Shown in the order death, stunned, burned, punched1, punched2, punched3, holdPunched;
        // the single tap punch counts under punched1.
        Assert.Equal(new[] { "1", "0", "1", "1", "0", "0", "1" },
            new[] { panel.deathText, panel.stunnedText, panel.burnedText, panel.punched1, panel.punched2, panel.punched3, panel.holdPunched }.Select(t => t.text));
    }

    [Fact]
    public void SilverSignCountsSilverAndGoldMedalsWhenAGoldIsWon()
    {
        // Level 2 holds a silver medal before the level is played.
        DataManager.GetLevelData(2).Medal = 2;
        MedalSign sign = null;
        Player player = BuildLevel(() =>
        {
            sign = Fill(new GameObject("Sign").AddComponent<MedalSign>());
            SetField(sign, "m_MedalType", MedalSign.MedalType.Silver);
            sign.requiredMedals = 5;
        });
        // The sign shows how many medals are still needed: 5 required − 1 silver = 4, and after
        // winning gold on level 1, 5 − 2 = 3.
        Assert.Equal("4", sign.textMesh.text);
        RunPastEnd(player);
        Assert.Equal("3", sign.textMesh.text);

        UnityEngine.Object.Destroy(sign.gameObject); // its scene is unloaded: the gold count no longer reaches it
        Engine.Step();
        // Reads the static event's backing field to confirm that the destroyed sign is no longer
        // one of its subscribers.
        var listeners = (System.Delegate)typeof(StatsTracker).GetField("OnGoldMedalCountChangedEvent", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
        Assert.DoesNotContain(listeners.GetInvocationList(), d => ReferenceEquals(d.Target, sign));
    }

    [Fact]
    public void ReportsOnlyAtThresholds()
    {
        BuildLevel();
        // Level 3, in level 2's zone, has no best time yet, and the max level is not 40.
        DataManager.GetLevelData(2).BestTime = 50f;
        // Level 2's best time of 50 s is posted as 50000 ms.
        StatsTracker.OnLevelCompleted(2);
        Assert.Equal(new[] { "score PLAY_GAMES_LEADERBOARD_ID_02 50000" }, Lines("score"));

        DataManager.UpdateMaxLevelReached(40, false);
        DataManager.GetLevelData(3).BestTime = 20f;
        // Now both of zone 2's levels have times, so the zone board gets 50000 + 20000 = 70000,
        // and with the max level at 40 a further board gets the same sum.
        StatsTracker.OnLevelCompleted(3);
        Assert.Equal(new[] { "score PLAY_GAMES_LEADERBOARD_ID_02 50000", "score PLAY_GAMES_LEADERBOARD_ID_03 20000",
            "score PLAY_GAMES_LEADERBOARD_ID_56 70000", "score PLAY_GAMES_LEADERBOARD_ID_62 70000" }, Lines("score"));
        // Levels 2 and 3 are no finish achievement's threshold.
        Assert.Empty(Lines("achievement"));

        // The 100th burn validates at once; the flush steps only the higher thresholds.
        DataManager.GetStatsData().Burned = 99;
        // This burn makes the count 100, and the validation is printed at once.
        StatsTracker.OnBurned();
        SocialManager.Instance.UpdateProgress();
        Assert.Equal(new[] { "achievement PLAY_GAMES_ACHIEVEMENT_ID_09 100", "achievement PLAY_GAMES_ACHIEVEMENT_ID_10 1", "achievement PLAY_GAMES_ACHIEVEMENT_ID_11 1" },
            Lines("achievement").Where(l => !l.EndsWith(" 0")));
    }

    [Fact]
    public void NothingIsReportedBeforeSignIn()
    {
        SocialManager social = null;
        // SocialManager is built but not yet stepped, so it has not signed in and every call
        // prints nothing.
        Engine.Build(() => social = new GameObject("Social").AddComponent<SocialManager>());
        social.SendAchievementValidation("a");
        social.SendAchievementUpdate("a", 1);
        social.UpdateLeaderboard("b", 1);
        social.UpdateProgress();
        Assert.Empty(m_Out.ToString());

        Engine.Step();
        // After one step the same call prints its score.
        social.UpdateLeaderboard("b", 1);
        Assert.Equal(new[] { "score b 1" }, Lines("score"));
    }

    [Fact]
    public void StatsPanelTextAndGolemShowProgressAndButtonsOpenTheSocialUIs()
    {
        // Level 2 counts as reached, and level 1 holds a gold medal.
        DataManager.UpdateMaxLevelReached(2, false);
        DataManager.GetLevelData(1).Medal = 3;
        StatsPanel panel = null;
        StatsText text = null;
        StatsPanelUiGolemDisplayer golem = null;
        Spine.Unity.SkeletonGraphic skeleton = null;
        SocialButtons buttons = null;
        Engine.Build(() =>
        {
            LevelManager manager = new GameObject("LevelManager").AddComponent<LevelManager>();
            manager.levels = new List<Level> { NewLevel(0, 0), NewLevel(1, 1), NewLevel(2, 1), NewLevel(3, 1) };
            // Three levels in zone 1 plus two trial levels; one trial is completed just below.
            manager.trialLevels = new List<Level> { NewLevel(101, 1), NewLevel(102, 1) };
            panel = Fill(new GameObject("Stats").AddComponent<StatsPanel>());
            GameObject title = new GameObject("Title");
            title.AddComponent<UnityEngine.UI.Text>();
            text = title.AddComponent<StatsText>();
            // Each key has a minimum level; with the max level at 2, below 10, the beginner text
            // shows.
            text.keys.Add(new StatsText.StatsTextInternal { minLevel = 10, textKey = "stats_veteran" });
            text.keys.Add(new StatsText.StatsTextInternal { minLevel = 0, textKey = "stats_beginner" });
            skeleton = new GameObject("Skeleton").AddComponent<Spine.Unity.SkeletonGraphic>();
            golem = SetField(new GameObject("Golem").AddComponent<StatsPanelUiGolemDisplayer>(), "m_SkeletonGraphic", skeleton);
            buttons = Fill(new GameObject("Social").AddComponent<SocialButtons>());
        });
        DataManager.CompleteLevel(LevelManager.Instance.trialLevels[0], 10f, true);

        panel.ShowStatsPanel();
        string[] shown = { "m_LevelUnlockedAmount", "m_LevelUnlockedTotalAmount", "m_GoldAmount", "m_GoldTotalAmount", "m_TrialsAmount", "m_TrialsTotalAmount", "m_TotalCompletion" };
        // Shows 2 of 3 levels, 1 of 3 golds and 1 of 2 trials, so completion is (2+1+1)/(3+3+2) =
        // 4/8 = 50.0.
        Assert.Equal(new[] { "2", "/3", "1", "/3", "1", "/2", "50.0" },
            shown.Select(f => ((UnityEngine.UI.Text)typeof(StatsPanel).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel)).text));
        Assert.Equal(Localization.Get("stats_beginner", null), text.GetComponent<UnityEngine.UI.Text>().text);

        // The golem plays one-shots every 3 s and runs again after each; disabled, it stops choosing.
        UnityEngine.Random.InitState(1);
        Engine.StepSeconds(30f);
        golem.enabled = false;
        Engine.StepSeconds(10f);
        // Once disabled, the golem is left on its looping run animation.
        Assert.Equal("run", skeleton.CurrentAnimation);
        Assert.True(skeleton.Loop);

        // Each button opens its platform UI, which the stub prints as a line ending in UI.
        buttons.leaderboardsButton.onClick.Invoke();
        buttons.achievementsButton.onClick.Invoke();
        Assert.Equal(new[] { "leaderboards UI", "achievements UI" }, Lines("").Where(l => l.EndsWith(" UI")));
    }
}
