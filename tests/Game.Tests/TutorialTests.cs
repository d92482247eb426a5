/*
 * Plays the tutorial scripts against a golem that the stubbed engine moves along +x into trigger
 * colliders. The tests check that each hint shows once, slows time, blocks animator resets and
 * closes on its matching action. BuildGolem makes the golem, the main camera and the
 * FilterDisplayer. Tutorial<T> then fills a tutorial's public fields as a scene would, placing
 * every trigger at the given x. AssertHintShown reads the state a shown hint leaves:
 * Time.timeScale at 0.025 with resetBlocked set, against 1 with it clear. Further tests cover the
 * countdown, level 10's start, the comic intro, the gameplay cinematic and TimeManager's
 * priorities.
 */
using System.Collections.Generic;
using System.Linq;
using Stubs;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TimeManager.AccessPriority;

public class TutorialTests : EngineTest
{
    /// <summary>
    /// The golem built by BuildGolem; tutorials reach its transform, controls and config through
    /// it.
    /// </summary>
    private Player golem;
    /// <summary>
    /// A single filter is shared by every tutorial built in a test, so its masks show which hint is
    /// up.
    /// </summary>
    private FilterDisplayer filter;
    /// <summary>
    /// The golem's animator settings; resetBlocked is read to tell whether a hint is showing.
    /// </summary>
    private CharacterControlAnimatorSettings settings;

    public TutorialTests()
    {
        // Clears level data another test left on the static traveler, so each test starts without
        // level data.
        LevelProgressionSceneTraveler.Reset();
    }

    // The golem tagged Player on a kinematic body, running along +x; the tutorial filter.
    private void BuildGolem()
    {
        var go = new GameObject("golem") { tag = "Player" };
        // A kinematic body with a box collider lets the moving golem enter trigger colliders.
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<BoxCollider>();
        var motor = go.AddComponent<CharacterMotor>();
        var attack = go.AddComponent<CharacterAttackUserControl>();
        attack.punchGestures = new TapGesture[0];
        settings = go.AddComponent<CharacterControlAnimatorSettings>();
        golem = go.AddComponent<Player>();
        golem.controllableCharacter = motor;
        golem.userControl = go.AddComponent<CharacterUserControl>();
        golem.attackControl = attack;
        // Tagged MainCamera so that Camera.main finds it.
        new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
        filter = new GameObject("filter").AddComponent<FilterDisplayer>();
        filter.uiCanvas = new GameObject("canvas").AddComponent<RectTransform>();
        // Every public Image of the filter gets its own disabled image, so a test can see which
        // masks a hint enables.
        foreach (var f in typeof(FilterDisplayer).GetFields().Where(f => f.FieldType == typeof(Image)))
            f.SetValue(filter, Ui(typeof(Image), f.Name));
    }

    private static Component Ui(System.Type type, string name)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        var c = go.AddComponent(type);
        // Images start disabled; the tutorial under test enables only the ones it uses.
        if (c is Image image) image.enabled = false;
        return c;
    }

    // A tutorial linked as a scene links it: the golem's parts, hidden objects, a trigger at x.
    private T Tutorial<T>(float x) where T : MonoBehaviour
    {
        var t = new GameObject(typeof(T).Name).AddComponent<T>();
        foreach (var f in typeof(T).GetFields())
        {
            object v = null;
            // Only public fields are filled. Transforms named golem… are the golem's own
            // transform; GameObjects start inactive, as hidden hints; every trigger sits at x.
            if (f.FieldType == typeof(FilterDisplayer)) v = filter;
            else if (f.FieldType == typeof(Transform)) v = f.Name.StartsWith("golem") ? golem.transform : new GameObject(f.Name).transform;
            else if (f.FieldType == typeof(GameObject)) { var g = new GameObject(f.Name); g.SetActive(false); v = g; }
            else if (f.FieldType == typeof(ColliderTrigger)) v = Trigger(x);
            else if (f.FieldType == typeof(List<ColliderTrigger>)) v = new List<ColliderTrigger> { Trigger(x) };
            else if (typeof(Component).IsAssignableFrom(f.FieldType))
                v = golem.GetComponent(f.FieldType) ?? Ui(f.FieldType, f.Name);
            if (v != null) f.SetValue(t, v);
        }
        return t;
    }

    private static ColliderTrigger Trigger(float x)
    {
        var go = new GameObject("trigger");
        go.transform.position = new Vector3(x, 0f, 0f);
        // The trigger collider that the golem's box collider enters as it passes x.
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go.AddComponent<ColliderTrigger>();
    }

    private void AssertHintShown(bool shown)
    {
        // 0.025 is the time scale while a hint is up and 1 otherwise.
        Assert.Equal(shown ? 0.025f : 1f, Time.timeScale);
        Assert.Equal(shown, settings.resetBlocked);
    }

    [Fact]
    public void GrabHintUnlocksGrabHighlightsTargetAndClosesOnGrab()
    {
        Level1Dot5 tuto = null;
        Engine.Build(() =>
        {
            BuildGolem();
            // The grab hint triggers at x = 2, a second grab trigger sits at 4, and the grab
            // target is at (3, 1).
            tuto = Tutorial<Level1Dot5>(2f);
            tuto.colliderGrabInstruction.Add(Trigger(4f));
            tuto.targetForGrab.position = new Vector3(3f, 1f, 0f);
        });
        var grab = golem.GolemConfig.grabAttack;
        Engine.Step();
        // Grab stays locked until its hint shows.
        Assert.False(golem.attackControl.TryEnqueueAttack(grab));

        // After 0.5 s the golem has reached x = 2. The hint unlocks grab and enables the grab and
        // golem masks but not the roll background.
        Engine.StepSeconds(0.5f);
        Assert.True(tuto.grabInstruction.activeSelf && grab.unlocked);
        AssertHintShown(true);
        Assert.True(filter.grabEnemyReverseMask.enabled && filter.golemReverseMask.enabled && !filter.backgroundRoll.enabled);
        // The grab mask is moved to follow the target, so it is no longer at the origin.
        Assert.NotEqual(Vector2.zero, filter.grabEnemyReverseMask.rectTransform.anchoredPosition);

        // A punch leaves the grab hint open; only a grab closes it.
        Assert.True(golem.attackControl.TryEnqueueAttack(golem.GolemConfig.punchAttack));
        Assert.True(tuto.grabInstruction.activeSelf);
        Assert.True(golem.attackControl.TryEnqueueAttack(grab));
        Assert.False(tuto.grabInstruction.activeSelf);
        AssertHintShown(false);
        Assert.False(filter.background.enabled || filter.grabEnemyReverseMask.enabled);

        Engine.StepSeconds(1f); // the list's next grab trigger: the hint was learnt
        Assert.True(golem.transform.position.x > 4f);
        Assert.False(tuto.grabInstruction.activeSelf);
        AssertHintShown(false);
    }

    [Fact]
    public void Level1LocksRollUntilItsHintAndEachHintClosesOnItsOwnAction()
    {
        Level1 tuto = null;
        Engine.Build(() =>
        {
            BuildGolem();
            // The roll hint triggers at x = 2, punch at 3 and move at 4.
            tuto = Tutorial<Level1>(2f);
            tuto.colliderPunchInstruction.transform.position = new Vector3(3f, 0f, 0f);
            tuto.colliderMoveInstruction.transform.position = new Vector3(4f, 0f, 0f);
        });
        Engine.Step();
        // Roll stays locked until the roll hint.
        Assert.False(golem.GolemConfig.rollUnlocked);

        Engine.StepSeconds(0.5f);
        Assert.True(tuto.rollInstruction.activeSelf && golem.GolemConfig.rollUnlocked && filter.backgroundRoll.enabled);
        AssertHintShown(true);
        // Rolling closes the roll hint and its background and restores time.
        golem.userControl.TryRoll();
        Assert.False(tuto.rollInstruction.activeSelf || filter.backgroundRoll.enabled);
        AssertHintShown(false);

        Engine.StepSeconds(0.2f);
        // The punch hint shows the punch button too, and a punch closes it.
        Assert.True(tuto.punchInstruction.activeSelf && tuto.punchButton.activeSelf);
        golem.attackControl.TryEnqueueAttack(golem.GolemConfig.punchAttack);
        Assert.False(tuto.punchInstruction.activeSelf);
        AssertHintShown(false);

        Engine.StepSeconds(0.3f);
        // The joystick hint marks the joystick under the golem; skipping it shows the line that
        // follows.
        Assert.True(tuto.joytickInstruction.activeSelf && tuto.joystickUnderGolem.enabled && filter.backgroundJoystick.enabled);
        tuto.OnSkipJoystickClicked();
        Assert.True(tuto.joytickLineAfter.activeSelf && !tuto.joytickInstruction.activeSelf);
        AssertHintShown(false);

        golem.transform.position = Vector3.zero; // back through the triggers: each hint came once
        Engine.StepSeconds(1.2f);
        Assert.True(golem.transform.position.x > 4f);
        Assert.False(tuto.rollInstruction.activeSelf || tuto.punchInstruction.activeSelf || tuto.joytickInstruction.activeSelf);
        AssertHintShown(false);
    }

    [Fact]
    public void ExplosionHintLetsTapsPassTheUiAndRestoresThemOnExplosion()
    {
        Level2 tuto = null;
        Engine.Build(() =>
        {
            BuildGolem();
            tuto = Tutorial<Level2>(2f);
            // The right tap already bypasses the UI before the hint, so the test can check what is
            // restored.
            tuto.rightTapGesture.BypassUi = true;
        });
        Engine.StepSeconds(0.6f);
        Assert.True(tuto.exploInstruction.activeSelf && filter.exploEnemyReverseMask.enabled && !filter.backgroundRoll.enabled);
        // While the explosion hint is up, the punch button is hidden and left taps bypass the UI.
        Assert.True(!tuto.punchButton.activeSelf && tuto.leftTapGesture.BypassUi);

        // The explosion closes the hint, brings the punch button back and sets the left tap back
        // to false; the right tap keeps the true set before.
        golem.attackControl.EnqueueAttack(new CharacterAttackUserControl.AttackInfo(golem.GolemConfig.explosionAttack, false));
        Assert.True(!tuto.exploInstruction.activeSelf && tuto.punchButton.activeSelf);
        Assert.True(!tuto.leftTapGesture.BypassUi && tuto.rightTapGesture.BypassUi);
        AssertHintShown(false);
    }

    [Fact]
    public void HoldHintsCloseOnlyOnAHeldAttackOrAfterFifteenRealSeconds()
    {
        Level10 punch = null;
        Level5 grab = null;
        Engine.Build(() =>
        {
            BuildGolem();
            // Level10's hold-punch hint triggers at x = 2 and Level5's hold-grab hint at 3.
            punch = Tutorial<Level10>(2f);
            grab = Tutorial<Level5>(3f);
        });
        var config = golem.GolemConfig;
        Engine.StepSeconds(0.6f);
        Assert.True(punch.holdPunchInstruction.activeSelf);
        // A plain punch leaves the hold-punch hint open; a hold punch closes it.
        golem.attackControl.TryEnqueueAttack(config.punchAttack);
        Assert.True(punch.holdPunchInstruction.activeSelf);
        golem.attackControl.TryEnqueueHoldAttack(config.punchAttack);
        Assert.False(punch.holdPunchInstruction.activeSelf);
        AssertHintShown(false);

        Engine.StepSeconds(0.3f);
        Assert.True(grab.holdGrabInstruction.activeSelf);
        // The hold-grab hint hides the punch button, and a plain grab does not close it.
        Assert.False(grab.punchButton.activeSelf);
        golem.attackControl.TryEnqueueAttack(config.grabAttack);
        // With time slowed to 0.025, the timeout runs in real seconds: the hint is still open at
        // 14.5 s and closed after 0.6 s more.
        Engine.StepSeconds(14.5f);
        Assert.True(grab.holdGrabInstruction.activeSelf);
        AssertHintShown(true);
        Engine.StepSeconds(0.6f);
        Assert.True(!grab.holdGrabInstruction.activeSelf && grab.punchButton.activeSelf);
        AssertHintShown(false);
    }

    [Fact]
    public void TriggeredHintEndsAfterItsDurationInRealTimeAndRemovesItself()
    {
        TutorialTrigger tuto = null;
        Engine.Build(() =>
        {
            BuildGolem();
            tuto = Tutorial<TutorialTrigger>(2f);
            // The hint lasts 2 s of real time after its trigger at x = 2.
            tuto.duration = 2f;
        });
        Engine.StepSeconds(0.6f);
        Assert.True(tuto.tutorialCanvas.activeSelf && tuto.skipButton.gameObject.activeSelf);
        Assert.True(filter.background.enabled && tuto.enemyReverseMask.enabled && tuto.buttonReverseMask.enabled);
        // At about 2.1 s the hint is still up; at about 2.4 s it has ended.
        Engine.StepSeconds(1.5f);
        AssertHintShown(true);
        Engine.StepSeconds(0.3f);
        AssertHintShown(false);
        // A destroyed Unity object compares equal to null, so the last check confirms that the
        // trigger removed itself.
        Assert.False(tuto.skipButton.gameObject.activeSelf || tuto.buttonReverseMask.enabled || tuto != null);
    }

    // Every tutorial's trigger at the same spot: all hints show, or none and the controls stay unlocked.
    [Theory]
    [InlineData(true, true, true, 2, true)]
    [InlineData(false, false, false, 0, true)]
    [InlineData(false, true, true, 1, true)]
    [InlineData(false, true, true, 2, false)]
    [InlineData(false, true, false, 0, false)]
    public void TutorialsShowWhenEnabledWithoutLevelDataOrOnTheFirstReplay(bool enabled, bool hasLevel, bool firstDone, int attempts, bool shown)
    {
        // Rows give the tutorial setting, whether level data exists, FirstDone, Attempts and the
        // expected result. A first replay with 1 attempt shows the hints; 2 attempts, or a level
        // never done, hides them.
        DataManager.SetTutorials(enabled);
        if (hasLevel) LevelProgressionSceneTraveler.Set(null, new DataManager.LevelData { FirstDone = firstDone, Attempts = attempts });
        var tutorials = new List<MonoBehaviour>();
        Engine.Build(() =>
        {
            BuildGolem();
            tutorials.Add(Tutorial<Level1>(2f));
            tutorials.Add(Tutorial<Level1Dot5>(2f));
            tutorials.Add(Tutorial<Level2>(2f));
            tutorials.Add(Tutorial<Level5>(2f));
            tutorials.Add(Tutorial<Level10>(2f));
            tutorials.Add(Tutorial<RollIntoEnemies>(2f));
            var trigger = Tutorial<TutorialTrigger>(2f);
            trigger.duration = 10f;
            tutorials.Add(trigger);
        });
        Engine.StepSeconds(0.6f);
        // Reset once the triggers have run, so this row's level data does not reach later tests.
        LevelProgressionSceneTraveler.Reset();

        var hints = tutorials.SelectMany(t => t.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject) && (f.Name.EndsWith("Instruction") || f.Name == "tutorialCanvas"))
            .Select(f => (GameObject)f.GetValue(t))).ToList();
        // Seven tutorials hold 10 hint objects between them, and either all of them show or none
        // do.
        Assert.Equal(10, hints.Count);
        Assert.Equal(shown ? 10 : 0, hints.Count(h => h.activeSelf));
        AssertHintShown(shown);
        Assert.Equal(shown, filter.background.enabled || filter.backgroundRoll.enabled);
        // Roll and grab end up unlocked and the punch button shown whether or not hints appear.
        Assert.True(golem.GolemConfig.rollUnlocked && golem.GolemConfig.grabAttack.unlocked);
        Assert.True(((Level1)tutorials[0]).punchButton.activeSelf);
    }

    [Fact]
    public void CountdownFreezesTimePlaysEachAnimatorInRealTimeAndRestoresTimeBeforeOnEnd()
    {
        a321GO countdown = null;
        Engine.Build(() =>
        {
            BuildGolem();
            countdown = NewCountdown("countdown");
            // blockTime makes the countdown freeze time, hide the pause button and block animator
            // resets until it ends.
            countdown.blockTime = true;
            countdown.characterControlAnimatorSettings = settings;
            countdown.pauseButton = new GameObject("pause");
        });
        float scaleAtEnd = -1f;
        bool pauseAtEnd = false, blockedAtEnd = true;
        // Records the state that OnEnd sees, to prove time and controls are restored before it is
        // invoked.
        countdown.OnEnd.AddListener(() => { scaleAtEnd = Time.timeScale; pauseAtEnd = countdown.pauseButton.activeSelf; blockedAtEnd = settings.resetBlocked; });
        Engine.Step();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(!countdown.pauseButton.activeSelf && settings.resetBlocked);

        // After the 0.5 s delay each animator shows for 1 s, so at 0.8 s the first one is active
        // and at 1.8 s the second.
        Engine.StepSeconds(0.8f);
        Assert.Equal(new[] { true, false, false }, countdown.animators.Select(a => a.gameObject.activeSelf));
        Engine.StepSeconds(1f);
        Assert.Equal(new[] { false, true, false }, countdown.animators.Select(a => a.gameObject.activeSelf));
        // At 3.8 s, past 0.5 + 3 × 1 s, the countdown has ended with time back at 1, the pause
        // button shown and resets unblocked.
        Engine.StepSeconds(2f);
        Assert.Equal(1f, scaleAtEnd);
        Assert.True(pauseAtEnd && !blockedAtEnd);
    }

    // A countdown of three animators shown 1 real second each after half a second.
    private static a321GO NewCountdown(string name)
    {
        var countdown = new GameObject(name).AddComponent<a321GO>();
        // OnEnd is given a fresh UnityEvent so listeners can be added.
        countdown.OnEnd = new UnityEngine.Events.UnityEvent();
        // The reference clip's 1 s length is the time each animator is shown.
        countdown.refenceAnimation = new AnimationClip { length = 1f };
        SetField(countdown, "m_InitialDelay", 0.5f);
        countdown.animators = Enumerable.Range(0, 3).Select(i =>
        {
            var animator = new GameObject(name + i).AddComponent<Animator>();
            // The animators start inactive; the countdown activates them one at a time.
            animator.gameObject.SetActive(false);
            return animator;
        }).ToArray();
        return countdown;
    }

    [Fact]
    public void Level10StartPlaysTheNewAttackThenTheCountdownWithTimeFrozenThroughout()
    {
        SceneStartLevel10 start = null;
        Engine.Build(() =>
        {
            BuildGolem();
            start = new GameObject("start").AddComponent<SceneStartLevel10>();
            start.golem = golem.gameObject;
            start.characterControlAnimatorSettings = settings;
            start.pauseButton = new GameObject("pause");
            start.elementsToHide = new List<GameObject> { new GameObject("hud") };
            start.newAttack = NewCountdown("newAttack");
            start.a321GO = NewCountdown("countdown");
            start.newAttack.gameObject.SetActive(false);
            start.a321GO.gameObject.SetActive(false);
        });
        Engine.Step();
        Assert.Equal(0f, Time.timeScale);
        // At start the new-attack display is parented to the golem, with time frozen and the HUD
        // and pause button hidden.
        Assert.Same(golem.transform, start.newAttack.transform.parent);
        Assert.False(start.elementsToHide[0].activeSelf || start.pauseButton.activeSelf);

        // After 4.2 s the new-attack display is done and the countdown is playing, with the HUD
        // back but time still frozen.
        Engine.StepSeconds(4.2f);
        Assert.False(start.newAttack.gameObject.activeSelf);
        Assert.True(start.a321GO.animators[0].gameObject.activeSelf && start.elementsToHide[0].activeSelf);
        Assert.True(Time.timeScale == 0f && settings.resetBlocked);

        // Three seconds later the countdown has ended, restoring time, resets and the pause
        // button.
        Engine.StepSeconds(3f);
        Assert.True(!start.a321GO.gameObject.activeSelf && start.pauseButton.activeSelf);
        Assert.True(Time.timeScale == 1f && !settings.resetBlocked);
    }

    [Fact]
    public void ComicKeepsTheLevelInactiveUntilItsLastPanelIsTappedAway()
    {
        IntroBD intro = null;
        GameObject[] panels = null;
        a321GO countdown = null;
        Engine.Build(() =>
        {
            countdown = NewCountdown("countdown");
            var bd = new GameObject("bd");
            bd.SetActive(false);
            var page = bd.AddComponent<BD.Planche>();
            panels = Enumerable.Range(0, 3).Select(i => new GameObject("panel" + i)).ToArray();
            SetField(page, "m_Panels", panels);
            intro = new GameObject("intro").AddComponent<IntroBD>();
            // The level object is the countdown's own object, so the countdown cannot run while
            // the comic keeps it inactive.
            intro.Level = countdown.gameObject;
            intro.Bd = bd;
            intro.Planche = page;
        });
        bool ended = false;
        countdown.OnEnd.AddListener(() => ended = true);
        Engine.StepSeconds(5f);
        // Five seconds pass with only the first panel shown and the level still inactive.
        Assert.False(intro.Level.activeSelf || ended);
        Assert.Equal(new[] { true, false, false }, panels.Select(p => p.activeSelf));

        for (int tap = 0; tap < 3; tap++)
        {
            // Each tap shows the next panel, and the third tap closes the comic and activates the
            // level.
            Engine.SetTouches(new Touch(0, Vector2.zero, TouchPhase.Began));
            Engine.Step();
            Assert.Equal(tap < 2, intro.Bd.activeSelf);
        }
        Assert.True(panels.All(p => p.activeSelf) && intro.Level.activeSelf);
        // The countdown then needs 0.5 s plus 3 × 1 s, so after 4 s it has ended.
        Engine.StepSeconds(4f);
        Assert.True(ended);
    }

    [Fact]
    public void CinematicDrivesTheGolemAtEditorSpeedAndItsRollButtonRollsIt()
    {
        GameplayCinematic cinematic = null;
        PlayerMovementGesture gesture = null;
        Engine.Build(() =>
        {
            BuildGolem();
            new GameObject("cameraManager").AddComponent<CameraManager>();
            gesture = new GameObject("gesture").AddComponent<PlayerMovementGesture>();
            cinematic = new GameObject("cinematic").AddComponent<GameplayCinematic>();
            SetField(cinematic, "m_CinematicAnimator", cinematic.gameObject.AddComponent<Animator>());
            SetField(cinematic, "m_MovementGesture", gesture);
        });
        var motor = golem.controllableCharacter;
        int rolls = 0;
        golem.userControl.onRoll += () => rolls++;
        Engine.Step();
        // The movement gesture stays hidden until the cinematic hands control back.
        Assert.False(gesture.gameObject.activeSelf);

        cinematic.StartCinematic();
        // During the cinematic the golem moves up at its editor speed, so over 0.5 s z grows by
        // half of MaxSpeedZEditor, within 4%.
        cinematic.MoveUp();
        Assert.True(CameraManager.instance.IsCinematicMode);
        Engine.Step();
        float z = golem.transform.position.z;
        Engine.StepSeconds(0.5f);
        Assert.InRange(golem.transform.position.z - z, 0.48f * motor.MaxSpeedZEditor, 0.52f * motor.MaxSpeedZEditor);

        // The cinematic's roll goes through the user control's roll, which fires onRoll once.
        cinematic.Roll();
        Engine.StepSeconds(0.3f);
        Assert.True(rolls == 1 && motor.IsRolling);

        cinematic.StopCinematic();
        // Stopping puts the mobile speed back, shows the gesture again and leaves cinematic mode.
        Assert.Equal(motor.MaxSpeedZMobile, motor.MaxSpeedZ);
        Assert.True(gesture.gameObject.activeSelf && !CameraManager.instance.IsCinematicMode);

        // Back in the player's hands: a thumb low on the screen steers down, whatever MoveUp left.
        Engine.SetTouches(new Touch(0, new Vector2(100f, Screen.height * 0.1f), TouchPhase.Began));
        Engine.Step();
        z = golem.transform.position.z;
        Engine.StepSeconds(0.5f);
        Assert.True(golem.transform.position.z < z);
    }

    [Fact]
    public void TimeManagerRefusesLowerPrioritiesAndItsDelayedResetYieldsToAHigherHolder()
    {
        var time = TimeManager.instance;
        // A set at the default priority succeeds; a Low set or reset that comes after it is
        // refused and the scale stays 0.5.
        Assert.True(time.SetTimeScale(0.5f));
        Assert.False(time.SetTimeScale(0.2f, Low));
        Assert.False(time.ResetTimeScale(Low));
        Assert.Equal(0.5f, Time.timeScale);

        // A High set with a 1 s delay returns to scale 1 after 1.05 s and brings fixedDeltaTime
        // back to 0.02.
        Assert.True(time.SetTimeScale(0.025f, High, 1f));
        Engine.StepSeconds(1.05f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);

        // A Low set with a 0.5 s delayed reset is overtaken by a High set, so after 0.6 s the High
        // scale of 0.1 remains.
        Assert.True(time.SetTimeScale(0.5f, Low, 0.5f));
        Assert.True(time.SetTimeScale(0.1f, High));
        Engine.StepSeconds(0.6f);
        Assert.Equal(0.1f, Time.timeScale);
        // Only a High caller can now change the scale back to 1.
        Assert.False(time.SetTimeScale(1f, Normal));
        Assert.True(time.SetTimeScale(1f, High));
        Assert.Equal(1f, Time.timeScale);
    }
}
