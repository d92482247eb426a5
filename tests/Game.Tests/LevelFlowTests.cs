/*
 * Plays the game from the level map: it builds the menu scene and registers BuildLevel as the
 * "Level" scene, so starting a level loads the golem, course and HUD. Fill links a new component's
 * empty engine-typed fields the way the inspector would, and the tests then link the game's own
 * references by hand. The flows step time and assert the panels, the map and what DataManager
 * saved; DataManager.Load re-reads the save to check what was actually written. The rules tests
 * call DataManager and LevelManager directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using MainMenu;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The level map, a level run from the map to victory or death, and the save.</summary>
public class LevelFlowTests : EngineTest
{
    LevelManager menu;
    MainMenuCamera cam;
    Player golem;
    LevelProgressionManager run;

    // ---- scenes, linked as the inspector would link them ----

    static GameObject Child(Component parent, string name, params Type[] with)
    {
        // A null parent leaves the object at the scene root.
        var go = new GameObject(name, with);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static T Add<T>(Component parent, params Type[] with) where T : Component
    {
        // The object is named after T, so panels and the camera can be told apart by name.
        return Fill(Child(parent, typeof(T).Name, with).AddComponent<T>());
    }

    // Links each empty serialized engine-typed field to a new child (sprites and clips to new assets, arrays and lists empty).
    static T Fill<T>(T c) where T : Component
    {
        // DeclaredOnly: a base class's fields are not filled. Value-type fields always read as
        // non-null and are skipped, as are strings, which match no branch.
        foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            Type t = f.FieldType;
            if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
            if (t == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
            else if (t == typeof(Sprite)) f.SetValue(c, new Sprite { name = f.Name });
            else if (t == typeof(AnimationClip)) f.SetValue(c, new AnimationClip { length = 0.5f });
            else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
            else if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(GameObject).Assembly)
            {
                var go = Child(c, f.Name, typeof(RectTransform));
                // Reuses the component if the new child already has it, e.g. a RectTransform field
                // gets the child's own RectTransform.
                f.SetValue(c, go.GetComponent(t) ?? go.AddComponent(t));
            }
        }
        return c;
    }

    // A map button: the burst reads the medal as child 2, and animates the button and its medal.
    static Level NewLevel(Component parent, int id, int zone)
    {
        var go = Child(parent, "level" + id, typeof(Animator));
        // Made before Fill, so the children Fill creates come after these two.
        Child(go.transform, "diamond");
        Child(go.transform, "path");
        var level = Fill(go.AddComponent<Level>());
        level.medal.gameObject.AddComponent<Animator>();
        level.levelId = id;
        level.zoneId = zone;
        level.levelNameKey = "level_" + id;
        level.sceneName = "Level";
        // Best times of 60, 45 and 30 s for bronze, silver and gold; the rules test shows a time
        // equal to a limit still earns that medal.
        level.timeOneStar = 60; level.timeTwoStar = 45; level.timeThreeStar = 30;
        return level;
    }

    /// <summary>The menu scene: map of five levels (zone 1: 1-3, zone 2: 4-5) and a trial, its panels and camera.</summary>
    void BuildMenu(int maxLevel)
    {
        // Written before the scene is built, so the map shows levels from this value.
        DataManager.UpdateMaxLevelReached(maxLevel, true);
        // Matches each level's sceneName, so starting any map level builds BuildLevel.
        Engine.RegisterScene("Level", BuildLevel);
        Engine.Build(() =>
        {
            var root = new GameObject("canvas").transform;
            menu = Add<LevelManager>(root);
            // Entry 0 is null, so a level's index in the list equals its levelId.
            menu.levels = new List<Level> { null };
            for (int i = 1; i <= 5; i++) menu.levels.Add(NewLevel(menu.mainMenu.transform, i, i < 4 ? 1 : 2));
            // Level 4 needs two gold medals, used by the refusal test.
            menu.levels[4].requiredGoldMedalCount = 2;
            menu.trialLevels.Add(NewLevel(menu.mainMenu.transform, 41, 1));
            var unlock = Fill(menu.trialLevels[0].gameObject.AddComponent<LevelTrialUnlock>());
            // The trial opens once level 2 is reached.
            unlock.levelManager = menu; unlock.level = menu.trialLevels[0]; unlock.levelIdForUnlock = 2;

            var ts = menu.transitionScreen = Add<TransitionScreen>(root);
            ts.screens.Add(new GameObject("screen"));
            ts.trialScreens.Add(new GameObject("trial screen"));
            // Its 400-pixel width is where the loading cursor ends, as PlayFromMap checks.
            ts.loadingBarContainer.sizeDelta = new Vector2(400, 20);
            menu.levelVictory = Add<LevelVictoryPanel>(root);
            menu.levelVictoryTrial = Add<LevelVictoryPanelTrial>(root);
            SetField(menu, "m_NotificationPanel", Add<NotificationPanel>(root));
            menu.gameOverPanel = Add<GameOverPanel>(root);
            menu.gameOverPanel.levelManager = menu;
            menu.gameOverPanel.speed = 1;
            menu.trialLevelWinEffects = Add<TrialLevelWinEffects>(root);
            menu.rateUsPopup = Add<RateUsPopup>(root);
            menu.levelPanel = Add<LevelPanel>(root);
            menu.levelPanel.levelInfo = new LevelPanel.LevelInfo[4];
            for (int i = 0; i < 4; i++)
                menu.levelPanel.levelInfo[i] = new LevelPanel.LevelInfo { image = Child(root, "info", typeof(Image)).GetComponent<Image>(), text = Child(root, "info", typeof(Text)).GetComponent<Text>() };
            menu.notEnoughMedalsPanel = Add<NotEnoughMedalsPanel>(root);
            menu.goldMedalDiplay = Add<MedalCountDisplay>(root);
            menu.goldMedalDiplay.levelManager = menu;
            foreach (Component panel in new Component[] { ts, menu.levelVictory, menu.levelVictoryTrial, menu.gameOverPanel, menu.rateUsPopup, menu.levelPanel, menu.notEnoughMedalsPanel, menu.blackScreenAnimator })
                panel.gameObject.SetActive(false);
            menu.pausePanel.SetActive(false);

            cam = Add<MainMenuCamera>(null, typeof(Camera));
            cam.tag = "MainCamera";
            cam.levelManager = menu;
            cam.medalCountDisplay = menu.goldMedalDiplay;
            cam.settingsPanel.SetActive(false);
            cam.shake = Add<MainMenuCameraShake>(cam, typeof(Animation));
            cam.maxAngle = 30; cam.transitionSpeed = 10; cam.requiredDeltaDistance = 100;
            // Zones 0 to 3 need levels 0, 0, 3 and 10 and sit at x 0, 100, 200 and 300.
            int[] required = { 0, 0, 3, 10 };
            for (int z = 0; z < 4; z++)
            {
                var zone = Add<Zone>(null);
                zone.zoneId = z; zone.levelRequired = required[z];
                zone.fourThree = zone.sixteenNine = new Vector3(100 * z, 0, 0);
                cam.zonesPoints.Add(zone);
            }
        });
    }

    /// <summary>The level scene: the golem running along x, the course 0..20, the time and progress HUD and the pause button.</summary>
    void BuildLevel()
    {
        // A plain golem at the origin running along x; health, motor and controls as in a level.
        var go = new GameObject("golem");
        var health = go.AddComponent<Health>();
        go.AddComponent<CharacterMotor>();
        var user = go.AddComponent<CharacterUserControl>();
        var attack = Fill(go.AddComponent<CharacterAttackUserControl>());
        golem = Fill(go.AddComponent<Player>());
        golem.userControl = user; golem.attackControl = attack;
        var end = Fill(go.AddComponent<GolemOnEndLevel>());
        end.characterUserControl = user; end.characterAttackUserControl = attack;
        end.unscaledAutoMove = go.AddComponent<UnscaledAutoMove>();
        end.unscaledAutoMove.enabled = false;
        var death = Fill(go.AddComponent<GolemOnDeath>());
        SetField(death, "m_GolemHealth", health);
        SetField(death, "m_CharacterUserControl", user);
        SetField(death, "m_CharacterAttackUserControl", attack);

        run = new GameObject("progression").AddComponent<LevelProgressionManager>();
        // Progress is the golem's x over 20, and at 4 units a second the course takes 5 s.
        run.MinX = 0; run.MaxX = 20;
        var hud = new GameObject("hud").transform;
        Add<LevelTimeDisplayer>(hud).levelProgressionManager = run;
        Add<LevelProgressionDisplayer>(hud, typeof(Slider)).levelProgressionManager = run;
        Add<PauseButton>(hud, typeof(Button));
    }

    /// <summary>Opens the level's panel on the map and starts it: fade, load behind the transition screen, start button.</summary>
    void PlayFromMap(int id)
    {
        Engine.StepSeconds(1.1f); // a start in the menu's first second is taken for a double tap
        menu.ShowLevelPanel(menu.levels[id]);
        menu.OnStartRunning(menu.levelPanel);
        Engine.StepSeconds(2f);
        // After 2 s the loading cursor has reached the full 400-pixel bar, so the start button is
        // the next step.
        Assert.Equal(400f, menu.transitionScreen.loadingCursor.rectTransform.anchoredPosition.x);
        menu.transitionScreen.startButton.onClick.Invoke();
        // 0.6 s lets the transition close before the test measures anything.
        Engine.StepSeconds(0.6f);
    }

    /// <summary>
    /// Reads the text of a private Text field of the menu's NotificationPanel, e.g.
    /// "m_CurrentGoldMedalAmountText".
    /// </summary>
    string Note(string field)
    {
        const BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
        var panel = typeof(LevelManager).GetField("m_NotificationPanel", own).GetValue(menu);
        return ((Text)typeof(NotificationPanel).GetField(field, own).GetValue(panel)).text;
    }

    // ---- flows ----

    [Fact]
    public void NewGameRunsLevelOneToVictorySavesItAndPopsLevelTwoOnTheMap()
    {
        // No level reached yet: level 1 starts by itself within 1.5 s, without PlayFromMap.
        BuildMenu(0);
        menu.levels[1].rateUs = true;
        MedalSign sign = null;
        Engine.Build(() =>
        {
            sign = Add<MedalSign>(null);
            sign.colliderTrigger = Add<Tutorial.ColliderTrigger>(sign);
            // The sign shows how many gold medals are still missing: "1" before the win, "0"
            // after.
            sign.requiredMedals = 1;
        });
        Engine.StepSeconds(1.5f);
        Assert.Equal("1", sign.textMesh.text);
        Assert.Same(menu.levels[1], run.Level);
        Assert.False(menu.mainMenu.activeSelf);

        // 20 units at 4 a second take 5 s; 6 s leaves time for the finish.
        Engine.StepSeconds(6f); // 4 units a second over 20
        float time = run.EndTime - run.StartTime;
        Assert.InRange(time, 4.9f, 5.1f);
        Assert.True(golem.GetComponent<UnscaledAutoMove>().enabled);
        var panel = menu.levelVictory;
        Assert.True(panel.gameObject.activeSelf);
        // 5 s is under the 30 s gold time, so the panel shows the gold sprite.
        Assert.Same(panel.orMedal, panel.medalImage.sprite);
        Assert.Equal((time.ToString("0.00") + " s", time.ToString("0.00") + " s"), (panel.medalText.text, panel.bestTimeText.text));
        Assert.Equal("0", sign.textMesh.text); // told of the gold medal
        Assert.True(panel.betterMedal && panel.unlockedNewLevel);

        DataManager.Load(); // what was written to PlayerPrefs
        var data = DataManager.GetLevelData(1);
        // One attempt, first completion, the run's time as best and medal 3 (gold).
        Assert.Equal((1, true, time, 3), (data.Attempts, data.FirstDone, data.BestTime, data.Medal));
        Assert.Equal(1, DataManager.GetMaxLevelReached());
        // The medal counts are bronze, silver, gold; index 2 is gold.
        Assert.Equal(1, DataManager.GetMedalsCount()[2]);

        // Level 1 asks for a rating, so continuing first opens the popup, and going back from it
        // returns to the map.
        menu.OnContinueVictory(); // first time on a rate-us level: the popup, then back
        Assert.True(menu.rateUsPopup.gameObject.activeSelf);
        menu.rateUsPopup.OnBackButton();
        Engine.StepSeconds(5f);
        Assert.True(menu.mainMenu.activeSelf);
        // The level's golem has been destroyed, which UnityEngine.Object's bool conversion reports
        // as false.
        Assert.False(golem);
        Assert.True(menu.levels[2].gameObject.activeSelf);
        Assert.True(menu.levels[2].GetComponent<Animator>().GetBool("pop"));
        Assert.True(menu.levels[1].medal.gameObject.activeSelf);
        // One gold out of the three levels of zone 1.
        Assert.Equal("1 / 3", menu.goldMedalDiplay.textCount.text);
        Assert.Equal("0", Note("m_CurrentGoldMedalAmountText"));
    }

    [Fact]
    public void ALevelStartedFromTheMapShowsTimeAndProgressPausesAndRestarts()
    {
        BuildMenu(2);
        PlayFromMap(2);
        Assert.Same(menu.levels[2], run.Level);
        Engine.StepSeconds(1f);
        var hud = UnityEngine.Object.FindObjectOfType<LevelTimeDisplayer>();
        // The seconds are shown as three digits.
        Assert.Equal("001", hud.second.text);
        var bar = UnityEngine.Object.FindObjectOfType<LevelProgressionDisplayer>().GetComponent<Slider>();
        // The slider follows the golem: its x over the 20-unit course.
        Assert.Equal(golem.transform.position.x / 20f, bar.value, 3);

        int paused = 0;
        GameEvents.onGamePaused.AddListener(() => paused++);
        UnityEngine.Object.FindObjectOfType<PauseButton>().GetComponent<Button>().onClick.Invoke();
        float x = golem.transform.position.x;
        string shown = hud.milli.text;
        Engine.StepSeconds(1f);
        // Paused: the event fired once, time scale is 0, and neither the golem nor the
        // milliseconds moved in a second.
        Assert.Equal((1, 0f, x, shown), (paused, Time.timeScale, golem.transform.position.x, hud.milli.text));
        menu.OnResumeGame();
        Engine.StepSeconds(0.5f);
        Assert.True(golem.transform.position.x > x);

        var first = run;
        menu.OnRestart();
        Engine.StepSeconds(2f);
        menu.transitionScreen.startButton.onClick.Invoke();
        Engine.StepSeconds(0.6f);
        // A restart builds a new progression manager for the same level, with the golem back at
        // the start.
        Assert.NotSame(first, run);
        Assert.Same(menu.levels[2], run.Level);
        Assert.InRange(golem.transform.position.x, 0f, 1f);
    }

    [Fact]
    public void DeathShowsGameOverWithTheProgressReachedAndLeavesTheSaveUntouched()
    {
        BuildMenu(1);
        PlayFromMap(1);
        Engine.StepSeconds(2.5f);
        // Far more than any health, so the golem dies at once.
        golem.GetComponent<Health>().AddAmount(-1000f);
        float progress = golem.transform.position.x / 20f;
        Engine.StepSeconds(1f);
        Assert.Equal(progress, golem.transform.position.x / 20f); // the golem stops where it fell

        var over = menu.gameOverPanel;
        Assert.True(over.gameObject.activeSelf);
        // Started by hand here; in the game its animation calls it.
        over.StartMoving(); // from its animation
        Engine.StepSeconds(1f);
        // At speed 1, the progress slider reaches where the golem fell within a second.
        Assert.Equal(progress, over.progressSlider.value, 4);
        Assert.True(over.deathHandle.gameObject.activeSelf);

        menu.OnContinueGameOver();
        Engine.Step();
        Assert.True(menu.mainMenu.activeSelf);
        Assert.False(over.gameObject.activeSelf);
        DataManager.Load();
        Assert.Equal(1, DataManager.GetStatsData().DeathCount);
        // A death neither counts an attempt nor sets a best time: 0 and float.MaxValue stay.
        Assert.Equal((0, float.MaxValue), (DataManager.GetLevelData(1).Attempts, DataManager.GetLevelData(1).BestTime));
    }

    [Fact]
    public void MapShowsLevelsUpToMaxPlusOneWithMedalsAndSwipesOnlyIntoUnlockedZones()
    {
        // Saved before the map is built: level 1 gold in 25 s, level 2 bronze in 50 s.
        DataManager.GetLevelData(1).BestTime = 25f; DataManager.GetLevelData(1).Medal = 3;
        DataManager.GetLevelData(2).BestTime = 50f; DataManager.GetLevelData(2).Medal = 1;
        BuildMenu(3);
        Engine.Step();
        // Max level 3 shows levels 1 to 4, one past the last reached, and hides 5.
        Assert.Equal(new[] { true, true, true, true, false }, menu.levels.GetRange(1, 5).ConvertAll(l => l.gameObject.activeSelf));
        Assert.Same(menu.goldMedal, menu.levels[1].medal.sprite);
        Assert.Same(menu.bronzeMedal, menu.levels[2].medal.sprite);
        Assert.False(menu.levels[3].medal.gameObject.activeSelf);
        Assert.Equal("1 / 3", menu.goldMedalDiplay.textCount.text);

        menu.ShowLevelPanel(menu.levels[1]);
        Assert.Equal(("The Awakening", "25.00 s"), (menu.levelPanel.levelName.text, menu.levelPanel.bestTime.text));
        // With 25 s at or under every star time, the third info line is fully shown.
        Assert.Equal(1f, menu.levelPanel.levelInfo[2].image.color.a);
        menu.OnBackButton();

        // A 1000-pixel drag to the left moves one zone forward; zone 2 needs level 3, reached, so
        // it opens and is saved as the active zone.
        Swipe(1500, 500); // towards zone 2 (needs level 3)
        // Zone 2 holds two levels, none with gold.
        Assert.Equal((2, 2, "0 / 2"), (cam.CurrentZoneId, DataManager.GetActiveZone(), menu.goldMedalDiplay.textCount.text));
        Swipe(1500, 500); // zone 3 needs level 10
        Assert.Equal(2, cam.CurrentZoneId);
        Swipe(500, 1500); // back
        Assert.Equal(1, cam.CurrentZoneId);
        // Dragging right from zone 1 stays there, since zone 0 cannot be swiped to.
        Swipe(500, 1500); // entry 0 is not a zone to swipe to
        Assert.Equal(1, cam.CurrentZoneId);
        // Zone 1's point is at x 100, where the camera ends after easing back.
        Assert.Equal(100f, cam.transform.position.x, 1); // the camera has eased back to zone 1
    }

    /// <summary>
    /// One drag of finger 0 from one x to another at height 500, far past the 100-pixel minimum,
    /// then 2 s for the camera to settle.
    /// </summary>
    void Swipe(float from, float to)
    {
        Engine.SetTouches(new Touch(0, new Vector2(from, 500), TouchPhase.Began));
        Engine.Step();
        Engine.SetTouches(new Touch(0, new Vector2(to, 500), TouchPhase.Ended));
        Engine.StepSeconds(2f);
    }

    [Fact]
    public void TrialWinShowsTheTrialPanelCountsTheTrialAndCompletesItsStele()
    {
        BuildMenu(3);
        var trial = menu.trialLevels[0];
        var stele = trial.GetComponent<LevelTrialUnlock>();
        // The stele still shows its incomplete sprite until the win effects swap it.
        Assert.NotSame(stele.steles_complete, stele.steles.sprite); // not done yet
        Assert.True(stele.button.activeSelf); // level 2 reached opens it
        Engine.StepSeconds(1.1f);
        menu.OnStartSpecial(trial);
        Engine.StepSeconds(2f);
        menu.transitionScreen.startButton.onClick.Invoke();
        // 7 s covers the whole run and its finish.
        Engine.StepSeconds(7f);

        Assert.True(menu.levelVictoryTrial.gameObject.activeSelf);
        Assert.True(menu.levelVictoryTrial.firstDone);
        Assert.Equal("30.00 s", menu.levelVictoryTrial.timeText.text);
        Assert.Equal(1, DataManager.GetCompletedTrialLevelCount());
        // A trial win does not raise the max level reached.
        Assert.Equal(3, DataManager.GetMaxLevelReached());

        menu.OnContinueVictoryTrials();
        Engine.StepSeconds(1f);
        Assert.True(menu.trialLevelWinEffects.animator.GetBool("start"));
        Assert.Equal(("0", "/1"), (Note("m_CurrentTrialAmountText"), Note("m_TotalTrialAmountText")));
        string before = Note("m_GlobalProgressText");
        ((NotificationPanel)typeof(LevelManager).GetField("m_NotificationPanel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu)).DisplayCurrentGlobalProgress(); // from its animation
        Engine.Step();
        // The shown progress counts up from the earlier text, so it can only be equal or higher.
        Assert.True(float.Parse(Note("m_GlobalProgressText").TrimEnd('%')) >= float.Parse(before.TrimEnd('%')), before); // counts up from what was shown
        menu.trialLevelWinEffects.SwitchStele(); // from its animation
        Assert.Same(menu.trialLevelWinEffects.steles_complete, stele.steles.sprite);
    }

    // ---- rules ----

    [Fact]
    public void MedalsFollowTheStarTimesAndTheBestTimeOnlyImproves()
    {
        BuildMenu(5);
        var level = menu.levels[1];
        // 61 s is over the 60 s bronze limit: no medal, so false.
        Assert.False(DataManager.CompleteLevel(level, 61f, false)); // no medal
        Assert.True(DataManager.CompleteLevel(level, 60f, false));  // a tie passes: bronze
        Assert.True(DataManager.CompleteLevel(level, 44f, false));  // silver
        // Slower than the best 44 s: nothing improves, so false, but the attempt still counts.
        Assert.False(DataManager.CompleteLevel(level, 50f, false)); // slower: nothing changes
        var data = DataManager.GetLevelData(1);
        // Four calls give four attempts; the best time and medal are from the 44 s run.
        Assert.Equal((44f, 2, 4), (data.BestTime, data.Medal, data.Attempts));
        Assert.True(DataManager.CompleteLevel(level, 29f, false));  // gold
        // The level now has gold; only its best medal counts, so one gold and no bronze or silver.
        Assert.Equal(new[] { 0, 0, 1 }, DataManager.GetMedalsCount());
    }

    [Fact]
    public void ALevelNeedingMoreGoldMedalsIsRefusedWithTheCountMissing()
    {
        DataManager.GetLevelData(1).Medal = 3;
        BuildMenu(4);
        Engine.Step();
        // Only level 1 has gold; level 4 needs 2, so the refusal panel shows 1 missing and the
        // level panel stays shut.
        menu.ShowLevelPanel(menu.levels[4]); // needs 2 gold
        Assert.Equal((true, "1", false), (menu.notEnoughMedalsPanel.gameObject.activeSelf, menu.notEnoughMedalsPanel.requiredText.text, menu.levelPanel.gameObject.activeSelf));
        menu.notEnoughMedalsPanel.Hide();
        menu.levels[4].requiredGoldMedalCount = 1; // exactly enough
        // One gold meets a need of exactly 1, so the level panel opens.
        menu.ShowLevelPanel(menu.levels[4]);
        Assert.Equal((false, true), (menu.notEnoughMedalsPanel.gameObject.activeSelf, menu.levelPanel.gameObject.activeSelf));
    }
}
