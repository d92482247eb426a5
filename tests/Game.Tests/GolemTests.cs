/*
 * Builds the golem and its touch controls in the engine, then drives it with simulated touches and
 * asserts movement, punches, rolls, grabs, explosions, rage, damage and death. BuildGolem creates
 * the scene through Engine.Build and keeps references in fields. It subscribes to onNewAttack
 * after the build, so newAttacks records every accepted attack as its input name, prefixed with
 * "Hold" for held attacks. Touch, Tap and Swipe feed one finger and step the engine, and
 * assertions read the components, the animator bools, AudioSource.Played and the saved stats.
 */
using System.Collections.Generic;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The golem wired as a level scene holds it, driven by touches: left third steers, bottom right taps
/// (punch), top right double taps (explosion), right half swipes (right: grab, up: held grab, down: roll).</summary>
public class GolemTests : EngineTest
{
    /// <summary>
    /// References set by BuildGolem for the assertions; each test builds a new golem, so none
    /// carries over between tests.
    /// </summary>
    Player player;
    Health health;
    Rigidbody body;
    CharacterMotor motor;
    CharacterUserControl user;
    CharacterAttackUserControl attacks;
    RageHolder rage;
    Animator anim;
    CameraFollow follow;
    /// <summary>
    /// Every attack accepted since BuildGolem, in order, e.g. "Punch", "HoldPunch", "Grab".
    /// </summary>
    readonly List<string> newAttacks = new List<string>();
    /// <summary>
    /// Values raised by GroundTest.onIsOnGroundChanged; it stays empty until the ground state
    /// actually changes.
    /// </summary>
    readonly List<bool> onGround = new List<bool>();
    /// <summary>
    /// The golem's child hitboxes keyed by attack name, so a test can read a hit count or set stun,
    /// carry point or time distortion on one of them.
    /// </summary>
    readonly Dictionary<string, Attack> hitboxes = new Dictionary<string, Attack>();
    /// <summary>
    /// In pixels. At 810 being three quarters up the screen, the height is 1080: PunchPoint's y 200
    /// is about 0.19 (bottom half, the punch tap), ExploPoint's y 900 is about 0.83 (top half, the
    /// double tap) and SwipePoint's y 600 is about 0.56, in the swipe's full-height right half.
    /// </summary>
    static readonly Vector2 PunchPoint = new Vector2(1500, 200), ExploPoint = new Vector2(1500, 900), SwipePoint = new Vector2(1200, 600);

    /// <summary>
    /// Places a gesture by viewport fractions (x, y, width, height) through its private fields;
    /// only tap gestures also get a 0.3 s longest tap duration.
    /// </summary>
    static T Gesture<T>(float x, float y, float w, float h) where T : InputGesture
    {
        var g = new GameObject(typeof(T).Name).AddComponent<T>();
        SetField(g, "m_ViewportPosition", new Vector2(x, y));
        SetField(g, "m_ViewportSize", new Vector2(w, h));
        if (g is TapGesture) SetField(g, "m_MaxTapDuration", 0.3f);
        return g;
    }

    /// <summary>
    /// Wires a swipe reaction to the shared SwipeGesture; the required delta is in inches, its sign
    /// choosing the direction (x 0.5 is right, y -0.5 is down).
    /// </summary>
    static T OnSwipe<T>(SwipeGesture swipe, float x, float y) where T : ActionOnSwipe
    {
        var a = new GameObject(typeof(T).Name).AddComponent<T>();
        SetField(a, "m_SwipeGesture", swipe);
        return SetField(a, "m_RequiredDeltaInches", new Vector2(x, y));
    }

    /// <summary>
    /// Raises the collider centre by half its height so the box stands on its position instead of
    /// sinking half into it. If the object already has T (BoxCollider or Transform), that one is
    /// returned instead of a second being added.
    /// </summary>
    static T Box<T>(string name, Vector3 position, Vector3 size, bool trigger, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        var box = go.AddComponent<BoxCollider>();
        box.size = size; box.center = new Vector3(0, size.y / 2, 0); box.isTrigger = trigger;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// A solid unit-cube target with gravity off. ReactToAttack gets its own animator (its "Hit"
    /// bool is checked), and ApplyForceOnAttacked makes a hit show up as velocity.
    /// </summary>
    static Health Enemy(Vector3 position)
    {
        var health = Box<Health>("enemy", position, Vector3.one, false);
        health.gameObject.AddComponent<Rigidbody>().useGravity = false;
        health.gameObject.AddComponent<ReactToAttack>().animator = health.gameObject.AddComponent<Animator>();
        health.gameObject.AddComponent<ApplyForceOnAttacked>();
        return health;
    }

    /// <summary>
    /// With run false the run speed is zeroed, so attack tests keep the golem still at the origin
    /// and the enemy distances below hold.
    /// </summary>
    void BuildGolem(bool run = false)
    {
        Engine.Build(() =>
        {
            var cam = new GameObject("camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            follow = cam.AddComponent<CameraFollow>();
            SetField(new GameObject("cameras").AddComponent<CameraManager>(), "m_CameraFollow", follow);
            Gesture<PlayerMovementGesture>(0, 0, 0.3f, 1);
            var tap = Gesture<TapGesture>(0.5f, 0, 0.5f, 0.5f);
            var swipe = Gesture<SwipeGesture>(0.5f, 0, 0.5f, 1);
            // Three reactions share one swipe: half an inch right grabs, half an inch up is the
            // held grab, half an inch down rolls.
            OnSwipe<GrabOnSwipe>(swipe, 0.5f, 0); OnSwipe<HoldGrabOnSwipe>(swipe, 0, 0.5f); OnSwipe<RollOnSwipe>(swipe, 0, -0.5f);
            var doubleTap = new GameObject("double tap").AddComponent<DoubleTapGesture>();
            // The explosion's tap gesture covers the top right quarter and the punch tap the
            // bottom right, so ExploPoint never punches.
            SetField(doubleTap, "m_TapGesture", Gesture<TapGesture>(0.5f, 0.5f, 0.5f, 0.5f));
            SetField(new GameObject("explosion").AddComponent<ExplosionOnTap>(), "m_DoubleTapGesture", doubleTap);

            var golem = new GameObject("golem") { tag = "Player" };
            body = golem.AddComponent<Rigidbody>();
            body.useGravity = false;
            golem.AddComponent<CapsuleCollider>().center = Vector3.up;
            health = golem.AddComponent<Health>();
            anim = golem.AddComponent<Animator>();
            var groundTest = golem.AddComponent<GroundTest>();
            groundTest.animator = anim;
            // Layer 8 only; the ground box in the steering test is put on layer 8 to match.
            groundTest.whatIsGround = 1 << 8;
            groundTest.onIsOnGroundChanged.AddListener(onGround.Add);
            // Set before the first frame so the standing start raises no change, which keeps
            // onGround empty at first.
            anim.SetBool("isOnGround", true);        // the controller's default: standing
            motor = golem.AddComponent<CharacterMotor>();
            motor.animator = anim;
            if (!run) SetField(motor, "m_RunSpeed", 0f);
            user = golem.AddComponent<CharacterUserControl>();
            attacks = golem.AddComponent<CharacterAttackUserControl>();
            attacks.animator = anim;
            attacks.punchGestures = new[] { tap };
            rage = golem.AddComponent<RageHolder>();
            player = golem.AddComponent<Player>();
            player.attackControl = attacks; player.userControl = user; player.controllableCharacter = motor; player.rageHolder = rage;
            // Each hitbox is a 3 x 2 x 2 trigger centred one unit ahead of the golem, reaching x
            // -0.5 to 2.5 and z -1 to 1, so the enemies at x 0.8 or 2 are in reach and one at x 4
            // is not.
            foreach (var name in new[] { "Punch1", "Punch2", "Punch3", "BigPunch", "Grab", "HoldGrab", "Explosion" })
                (hitboxes[name] = Box<Attack>(name, Vector3.right, new Vector3(3, 2, 2), true, golem.transform)).attackName = name;
        });
        // Subscribed after the build, so only attacks made by the test's input are recorded.
        attacks.onNewAttack.AddListener(a => newAttacks.Add((a.hold ? "Hold" : "") + a.attackData.inputName));
        // One frame after building so the new components have run once before the first touch.
        Engine.Step();
    }

    /// <summary>
    /// Always finger id 1, one frame per phase; the canceled-touch test uses other ids directly.
    /// </summary>
    static void Touch(Vector2 position, TouchPhase phase, Vector2 delta = default(Vector2))
    {
        Engine.SetTouches(new Touch(1, position, phase, delta));
        Engine.Step();
    }

    /// <summary>
    /// Began and Ended fall on consecutive frames, well within the 0.3 s tap limit. waitFrames then
    /// lets the tap resolve; a double tap passes small values so its two taps stay close together.
    /// </summary>
    static void Tap(Vector2 position, int waitFrames = 10)
    {
        Touch(position, TouchPhase.Began);
        Touch(position, TouchPhase.Ended);
        Engine.Step(waitFrames);
    }

    /// <summary>
    /// Moves the finger by delta in a single frame and releases it, then gives the swipe reactions
    /// 5 frames.
    /// </summary>
    static void Swipe(Vector2 delta)
    {
        Touch(SwipePoint, TouchPhase.Began);
        Touch(SwipePoint + delta, TouchPhase.Moved, delta);
        Touch(SwipePoint + delta, TouchPhase.Ended);
        Engine.Step(5);
    }

    /// <summary>
    /// Joins the four counters as digits: "1110" is one each of Punch1, Punch2 and Punch3 and no
    /// held punch. It only reads right while each count stays below 10.
    /// </summary>
    static string Punches()
    {
        var s = DataManager.GetStatsData();
        return "" + s.Punched1 + s.Punched2 + s.Punched3 + s.HoldPunched;
    }

    [Fact]
    public void FingerSteersTheRunningGolemCameraFollowsAndGroundIsReported()
    {
        // A 6-long ground centred at x 0 ends at x 3; with its top at y 0, its collider centre is
        // raised by Box.
        var ground = Box<Transform>("ground", new Vector3(0, -1, 0), new Vector3(6, 1, 20), false).gameObject;
        ground.tag = "Ground";
        ground.layer = 8;
        BuildGolem(run: true);

        // In the left 30% movement area. 810 of 1080 is 0.75 of the height, taken as a Vertical
        // axis of 0.5.
        Touch(new Vector2(200, 810), TouchPhase.Began); // 3/4 up the screen: Vertical axis 0.5
        Engine.StepSeconds(0.5f);

        Vector3 p = player.transform.position;
        // 0.5 s at 4 units a second gives x about 2.
        Assert.InRange(p.x, 1.8f, 2.2f);             // forward at the run speed, 4/s
        // Sideways speed 0.5 * 4 = 2, so after 0.5 s z is about 1 and z / x about 0.5.
        Assert.InRange(p.z / p.x, 0.45f, 0.55f);     // across at 0.5 * MaxSpeedZ (4)
        Assert.Equal(p + follow.offset, follow.transform.position);
        Assert.Empty(onGround);                      // standing from the start

        // 1.2 s in all puts x near 4.8, beyond the ground's end, so a single false is raised.
        Engine.StepSeconds(0.7f);                    // past the ground's end at x 3
        Assert.Equal(new[] { false }, onGround);
        Assert.False(anim.GetBool("isOnGround"));
    }

    [Fact]
    public void SwipeDownRollsWithItsSoundAndTheRollComesBack()
    {
        BuildGolem();
        Animator fx = null;
        Engine.Build(() =>
        {
            var sound = new GameObject("roll sound").AddComponent<GolemRollSound>();
            sound.characterUserControl = user;
            sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
            sound.audioSource.playOnAwake = false;
            sound.audioSource.clip = AudioClip.Create("roll", 1f);
            fx = new GameObject("roll fx").AddComponent<Animator>();
            fx.gameObject.AddComponent<RollAvailableFX>().characterUserControl = user;
        });

        // 200 pixels make 0.625 inch, past the half inch the roll needs.
        Swipe(new Vector2(0, -200));                 // -0.625 inch
        Assert.True(motor.IsRolling);
        Assert.True(anim.GetBool("Roll"));
        Assert.Equal(new[] { "roll" }, AudioSource.Played);
        // Right after the roll the fx is not yet refreshed; after the one-second roll cooldown its
        // "refresh" bool is set.
        Assert.False(fx.GetBool("refresh"));
        Engine.StepSeconds(1f);
        Assert.True(fx.GetBool("refresh"));
    }

    [Fact]
    public void TapPunchesTheEnemyInReach()
    {
        BuildGolem();
        Health enemy = null;
        // The hitbox centre is at x 1; the enemy at 0.8 is still well inside its span.
        Engine.Build(() => enemy = Enemy(new Vector3(0.8f, 0, 0))); // nearer than the hitbox's centre
        Engine.Step();

        // Three frames after release are enough for the punch to land.
        Tap(PunchPoint, 3);

        Assert.Equal(new[] { "Punch" }, newAttacks);
        Assert.True(anim.GetBool("Punch1"));
        Assert.Equal("1000", Punches());
        // An enemy starts at 40 health (see HealthTests), so one punch takes 10.
        Assert.Equal(30f, enemy.CurrentHealth);
        Assert.True(enemy.GetComponent<Animator>().GetBool("Hit"));
        Assert.True(enemy.GetComponent<Rigidbody>().velocity.x > 0); // pushed away from the golem
        Assert.Equal(1, hitboxes["Punch1"].HitCount);
        // A landed hit gives the golem 5 rage.
        Assert.Equal(5f, rage.RageAmount);
    }

    [Fact]
    public void RageShowsOnSpheresFxSoundAndFaceAndStaysWithinItsRange()
    {
        BuildGolem();
        var items = new PlayerRageDisplayer.RageItem[3];
        GolemRageFX fx = null;
        FullRageSound full = null;
        GolemFaceDisplayer face = null;
        Engine.Build(() =>
        {
            fx = new GameObject("fx").AddComponent<GolemRageFX>();
            full = new GameObject("full").AddComponent<FullRageSound>();
            face = new GameObject("face").AddComponent<GolemFaceDisplayer>();
            for (int i = 0; i < 3; i++)
            {
                var go = new GameObject("sphere" + i);
                go.AddComponent<RectTransform>();
                items[i] = new PlayerRageDisplayer.RageItem { rageSphere = go.AddComponent<Image>(), animator = go.AddComponent<Animator>(), flame = new GameObject("flame" + i).AddComponent<Image>() };
            }
            new GameObject("rage").AddComponent<PlayerRageDisplayer>().rageItems = items;
            fx.rageHolder = full.rageHolder = rage;
            fx.particles = fx.gameObject.AddComponent<ParticleSystem>();
            // One particle step per 25 rage, separate from the sphere size.
            fx.ragePerItem = 25;
            full.audioSource = full.gameObject.AddComponent<AudioSource>();
            full.audioSource.playOnAwake = false;
            full.audioSource.clip = AudioClip.Create("full", 1f);
            face.container = face.gameObject.AddComponent<Image>();
            face.angryFace = new Sprite();
        });
        Engine.Step();

        // Three spheres share 100 rage, about 33.3 each: 40 fills the first (scale 1) and a fifth
        // of the second (scale 0.2), leaving the third at 0.
        rage.AddRage(40f);                           // 1.2 spheres
        Assert.Equal(Vector3.one, items[0].rageSphere.transform.localScale);
        Assert.InRange(items[1].rageSphere.transform.localScale.x, 0.19f, 0.21f);
        Assert.Equal(Vector3.zero, items[2].rageSphere.transform.localScale);
        Assert.True(items[0].flame.enabled);
        // A flame shows only on a full sphere.
        Assert.False(items[1].flame.enabled);
        // 40 to 70 crosses the step at 50, which plays the particles.
        rage.AddRage(30f);                           // a new step of 25
        Assert.True(fx.particles.isPlaying);

        var changes = new List<float>();
        rage.onRageChanged.AddListener(changes.Add);
        // 70 + 50 is capped at 100, raising one change to 100; adding 10 at the cap raises
        // nothing, so only one value is recorded.
        rage.AddRage(50f);
        rage.AddRage(10f);
        Assert.Equal(new[] { 100f }, changes);
        // The full-rage sound plays once, though rage reached the cap twice.
        Assert.Equal(new[] { "full" }, AudioSource.Played);
        Assert.Same(face.angryFace, face.container.sprite);
        // Drops below zero and is clamped to 0, raising one more change.
        rage.AddRage(-150f);
        Assert.Equal(new[] { 100f, 0f }, changes);
    }

    [Fact]
    public void EnemyHitsLowerHealthUntilTheGolemDiesOnce()
    {
        BuildGolem();
        Attack enemyAttack = null;
        PlayerHealthDisplayer bar = null;
        HealthDamageDisplayer damage = null;
        LowLifeSound lowLife = null;
        GolemFaceDisplayer face = null;
        Collider hit = null;
        Engine.Build(() =>
        {
            // A trigger on the golem for hits, separate from its capsule; death must disable both.
            hit = Box<BoxCollider>("hit", Vector3.zero, new Vector3(1, 2, 1), true, player.transform);
            var enemy = Enemy(new Vector3(2, 0, 0));
            // Placed 1.5 to the left of the enemy at x 2, the 2-wide attack box spans x -0.5 to
            // 1.5 and covers the golem at the origin.
            enemyAttack = Box<Attack>("enemy attack", new Vector3(-1.5f, 0, 0), new Vector3(2, 2, 2), true, enemy.transform);
            enemyAttack.targetTag = "Player";
            bar = new GameObject("health bar").AddComponent<PlayerHealthDisplayer>();
            bar.lifeBar = bar.gameObject.AddComponent<Image>();
            bar.heart = new GameObject("heart").AddComponent<Image>();
            bar.heartLifePulseAnimator = bar.gameObject.AddComponent<Animator>();
            damage = new GameObject("damage").AddComponent<HealthDamageDisplayer>();
            damage.health = health;
            damage.animator = damage.gameObject.AddComponent<Animator>();
            damage.textMesh = damage.gameObject.AddComponent<TextMesh>();
            lowLife = new GameObject("low life").AddComponent<LowLifeSound>();
            lowLife.health = health;
            lowLife.audioSource = lowLife.gameObject.AddComponent<AudioSource>();
            lowLife.audioSource.playOnAwake = false;
            lowLife.audioSource.clip = AudioClip.Create("low", 1f);
            face = new GameObject("face").AddComponent<GolemFaceDisplayer>();
            face.container = face.gameObject.AddComponent<Image>();
            face.sadFace = new Sprite();
            var onDeath = new GameObject("on death").AddComponent<GolemOnDeath>();
            foreach (var link in new (string, object)[] { ("m_GolemHealth", health), ("m_Animator", anim), ("m_Rigidbody", body),
                ("m_CapsuleCollider", player.GetComponent<Collider>()), ("m_HitCollider", hit),
                ("m_CharacterUserControl", user), ("m_CharacterAttackUserControl", attacks) })
                SetField(onDeath, link.Item1, link.Item2);
        });
        Engine.Step();

        rage.AddRage(10f);        // some rage: the face still follows health
        // 40 - 30 leaves 10, a quarter of full health: the bar fill and the heart's alpha both
        // read 0.25.
        enemyAttack.damage = 30f; // a first hit from full health to a quarter
        enemyAttack.Activate();
        Engine.StepSeconds(0.3f);
        Assert.Equal(10f, health.CurrentHealth);
        Assert.Equal(0.25f, bar.lifeBar.fillAmount);
        Assert.Equal(0.25f, bar.heart.color.a);
        Assert.Equal("-30", damage.textMesh.text);
        // Low health plays the low-life sound once.
        Assert.Equal(new[] { "low" }, AudioSource.Played);
        Assert.Same(face.sadFace, face.container.sprite);

        enemyAttack.damage = 10f;
        enemyAttack.Activate();
        Engine.StepSeconds(0.3f);
        // 10 - 10 reaches zero and the golem dies.
        Assert.Equal(0f, health.CurrentHealth);
        // Both hits fall within the displayer's window, so the text shows their sum, 30 + 10.
        Assert.Equal("-40", damage.textMesh.text); // summed within its window
        Assert.False(user.enabled || attacks.enabled || player.GetComponent<Collider>().enabled || hit.enabled);
        Assert.True(body.isKinematic);
        Assert.True(anim.GetBool("Death"));
        Assert.False(follow.enabled);
        // Back up to 5 and down to 0 again must not count a second death.
        health.AddAmount(5f);
        health.AddAmount(-5f);                       // at 0 again: counted once
        Assert.Equal(1, DataManager.GetStatsData().DeathCount);
    }

    [Fact]
    public void PunchesComboInOrderWaitTheirCooldownAndAHeldPressIsABigPunch()
    {
        BuildGolem();
        Animator flash = null;
        Engine.Build(() => (flash = new GameObject("flash").AddComponent<Animator>()).gameObject.AddComponent<ExplosionUIEffects>());
        // The first tap gives Punch1 and waits no frames.
        Tap(PunchPoint, 0);
        // This tap comes within 0.1 s of the last punch and is dropped; the next, 6 frames later,
        // gives Punch2.
        Tap(PunchPoint, 6);                          // within the 0.1 s cooldown: refused
        Tap(PunchPoint, 6);
        // A 1 s pause keeps the combo, so this tap gives Punch3: "1110".
        Engine.StepSeconds(1f);
        Tap(PunchPoint);
        Assert.Equal("1110", Punches());
        Tap(PunchPoint);                             // after Punch3 the combo starts again
        // A 2 s pause ends the combo, so the next tap starts again at Punch1.
        Engine.StepSeconds(2f);
        Assert.Equal("2110", Punches());
        Tap(PunchPoint);                             // too late for Punch2
        Assert.Equal("3110", Punches());
        // Plain punches do not start the explosion flash.
        Assert.False(flash.GetBool("start"));

        // Holding for 0.5 s, past the 0.3 s tap limit, turns the press into a held punch, counted
        // in the fourth digit.
        Touch(PunchPoint, TouchPhase.Began);
        Engine.StepSeconds(0.5f);
        Touch(PunchPoint, TouchPhase.Ended);
        Assert.Equal("3111", Punches());
        Assert.Equal("HoldPunch", newAttacks[newAttacks.Count - 1]);
        Assert.True(flash.GetBool("start"));
    }

    [Fact]
    public void DoubleTapExplodesStunsSlowsTimeThenWaitsItsCooldownAndFiltersRefuseOtherAttacks()
    {
        BuildGolem();
        Health a = null, b = null;
        Engine.Build(() =>
        {
            // Both enemies sit at x 2, 0.6 either side of the golem's line, inside the 3 x 2 x 2
            // hitboxes.
            a = Enemy(new Vector3(2, 0, 0.6f));
            b = Enemy(new Vector3(2, 0, -0.6f));
            // b reacts only to "Explosion", so the punch hurts a alone.
            b.GetComponent<ReactToAttack>().filter = b.gameObject.AddComponent<ReactToAttackFilter>();
            b.GetComponent<ReactToAttackFilter>().allowedAttacks.Add("Explosion");
            var slow = new GameObject("slow").AddComponent<TimeDistortionOnHitCount>();
            slow.attack = hitboxes["Explosion"];
        });
        // Kinematic so the punch and explosion forces do not push them out of reach of the later
        // hits.
        a.GetComponent<Rigidbody>().isKinematic = b.GetComponent<Rigidbody>().isKinematic = true;
        hitboxes["Explosion"].stun = true;
        // Hold explosions on, on a gesture that is never touched: none comes by itself.
        player.GolemConfig.explosionAttack.canUseHold = true;
        Engine.Build(() =>
        {
            var untouched = new GameObject("untouched double tap").AddComponent<DoubleTapGesture>();
            // A zero-sized viewport area that no touch can fall in.
            SetField(untouched, "m_TapGesture", Gesture<TapGesture>(0, 0, 0, 0));
            SetField(SetField(new GameObject("hold explosion").AddComponent<ExplosionOnTap>(), "m_DoubleTapGesture", untouched), "m_EnableHoldAttack", true);
        });
        Engine.Step();

        Tap(PunchPoint, 3);
        // The punch takes 10 from a only; b, filtered, stays at 40.
        Assert.Equal(new[] { 30f, 40f }, new[] { a.CurrentHealth, b.CurrentHealth });
        Engine.StepSeconds(0.5f);
        // Two taps a few frames apart on the top right quarter form the double tap.
        Tap(ExploPoint, 2);
        Tap(ExploPoint, 3);
        // The explosion takes 10 from each; both are stunned, so the stun count is 2.
        Assert.Equal(new[] { 20f, 30f }, new[] { a.CurrentHealth, b.CurrentHealth });
        Assert.Equal(2, DataManager.GetStatsData().Stunned);
        // The explosion's hits halve the time scale, which is back to 1 within 0.6 s.
        Assert.Equal(0.5f, Time.timeScale);
        Engine.StepSeconds(0.6f);
        Assert.Equal(1f, Time.timeScale);

        Tap(ExploPoint, 2);
        // This double tap comes inside the explosion cooldown and is refused; after 3 s the next
        // is accepted.
        Tap(ExploPoint, 2);
        Assert.Equal(new[] { "Punch", "Explosion" }, newAttacks);
        Engine.StepSeconds(3f);
        Tap(ExploPoint, 2);
        Tap(ExploPoint, 2);
        // No held explosion was recorded, so the untouched hold gesture never fired.
        Assert.Equal(new[] { "Punch", "Explosion", "Explosion" }, newAttacks);
    }

    [Fact]
    public void ACanceledTouchFreesEveryGestureForTheNextFinger()
    {
        BuildGolem();
        // In turn the movement area, the punch area and the swipe area each get a finger (id 2)
        // that is pressed and then canceled instead of lifted.
        foreach (var point in new[] { new Vector2(200, 500), PunchPoint, SwipePoint })
        {
            Engine.SetTouches(new Touch(2, point, TouchPhase.Began));
            Engine.Step();
            Engine.SetTouches(new Touch(2, point, TouchPhase.Canceled));
            Engine.Step(20);
        }
        // The movement gesture's static pressed state is cleared by the cancel.
        Assert.False(PlayerMovementGesture.Pressed);
        Tap(PunchPoint);
        Swipe(new Vector2(200, 0));
        // A punch and a grab both register after the cancels, so no gesture was left waiting on
        // finger 2.
        Assert.Equal(new[] { "Punch", "Grab" }, newAttacks);
    }

    [Fact]
    public void GrabCarriesTheEnemyAndThrowsItIntoAnother()
    {
        BuildGolem();
        Health grabbed = null, other = null;
        Transform carry = null;
        Engine.Build(() =>
        {
            grabbed = Enemy(new Vector3(2, 0, 0));
            var grabbable = grabbed.gameObject.AddComponent<Grabbable>();
            grabbable.rigidbody_ = grabbed.GetComponent<Rigidbody>();
            grabbable.collider_ = grabbed.GetComponent<Collider>();
            // The attack the enemy carries when thrown; it is what hits the other enemy.
            grabbable.projectedAttack = Box<Attack>("projected", Vector3.zero, new Vector3(1, 2, 1), true, grabbed.transform);
            // At x 4 the other enemy is outside the golem's hitboxes, which reach x 2.5, so only
            // the throw can hit it.
            other = Enemy(new Vector3(4, 0, 0));
            carry = new GameObject("carry").transform;
            carry.SetParent(player.transform, false);
            // The carry point is 1.5 ahead of the golem; the grabbed enemy is moved under it.
            carry.localPosition = new Vector3(1.5f, 0, 0);
            hitboxes["Grab"].carryPoint = carry;
        });
        Engine.Step();

        Swipe(new Vector2(200, 0));
        Assert.Equal(new[] { "Grab" }, newAttacks);
        Assert.Same(carry, grabbed.transform.parent);
        Assert.True(grabbed.GetComponent<Rigidbody>().isKinematic);
        Assert.False(grabbed.GetComponent<Collider>().enabled);
        // After 0.7 s the enemy has been thrown and unparented. Each enemy loses 10 of its 40, and
        // two hits at 5 rage each give 10.
        Engine.StepSeconds(0.7f);
        Assert.Null(grabbed.transform.parent);
        Assert.Equal(30f, grabbed.CurrentHealth);
        Assert.Equal(30f, other.CurrentHealth);
        Assert.Equal(10f, rage.RageAmount);
    }

    [Fact]
    public void LocksAndZonesRefuseAttacksAndRolls()
    {
        BuildGolem();
        int rolls = 0;
        // Rolls are not attacks, so they are counted through onRoll rather than newAttacks.
        user.onRoll += () => rolls++;
        var grab = player.GolemConfig.grabAttack;
        grab.unlocked = false;
        // The locked grab refuses this swipe; once unlocked the next gives "Grab", and the locked
        // roll refuses the down swipe.
        Swipe(new Vector2(200, 0));
        grab.unlocked = true;
        Swipe(new Vector2(200, 0));
        player.GolemConfig.rollUnlocked = false;
        Swipe(new Vector2(0, -200));
        player.GolemConfig.rollUnlocked = true;
        Assert.Equal(new[] { "Grab" }, newAttacks);

        Transform zone = null;
        // A 4-unit trigger around the golem; two frames let the trigger enter register before the
        // taps.
        Engine.Build(() => zone = Box<NoAttackInputZone>("no attack", Vector3.zero, new Vector3(4, 4, 4), true).transform);
        Engine.Step(2);
        Tap(PunchPoint);
        // Punch, double tap explosion and roll are all refused inside the zone.
        Tap(ExploPoint, 2);
        Tap(ExploPoint);
        Swipe(new Vector2(0, -200));
        // Moving the zone 100 units away makes the golem leave it, so the next punch is accepted.
        zone.position = Vector3.one * 100;
        Engine.Step(2);
        Tap(PunchPoint);
        Assert.Equal(new[] { "Grab", "Punch" }, newAttacks);
        Assert.Equal(0, rolls);

        Engine.Build(() =>
        {
            // Inside this zone only the held grab is allowed: the tap, the right swipe and the
            // down swipe are refused, and the up swipe gives "HoldGrab".
            var single = Box<SingleAttackZone>("single", Vector3.zero, new Vector3(4, 4, 4), true);
            single.attackName = "Grab";
            single.hold = true;
            zone = single.transform;
        });
        // One second lets the earlier attacks' cooldowns run out before the zone's inputs.
        Engine.StepSeconds(1f);
        Tap(PunchPoint);
        Swipe(new Vector2(200, 0));
        Swipe(new Vector2(0, 200));
        Swipe(new Vector2(0, -200));
        Assert.Equal(new[] { "Grab", "Punch", "HoldGrab" }, newAttacks);
        Assert.Equal(0, rolls);
        zone.position = Vector3.one * 100;
        Engine.Step(2);
        Swipe(new Vector2(0, -200));
        Assert.Equal(1, rolls);

        Engine.Build(() =>
        {
            // Zones placed on the golem start their attack as soon as it is inside them, without
            // any touch, in the order of the two entries below.
            Box<ExplosionAttackOnTrigger>("explosion zone", player.transform.position, Vector3.one, true);
            Box<GrabAttackOnTrigger>("grab zone", player.transform.position, Vector3.one, true);
        });
        Engine.Step(2);
        Assert.Equal(new[] { "Grab", "Punch", "HoldGrab", "Explosion", "Grab" }, newAttacks);
    }

    [Fact]
    public void RollWaitsItsCooldownBeforeASwipeRollsAgain()
    {
        BuildGolem();
        int rolls = 0;
        user.onRoll += () => rolls++;
        Swipe(new Vector2(0, -200));
        // 0.6 s is long enough for the roll to end, but not for its 1 s cooldown.
        Engine.StepSeconds(0.6f);
        Assert.Equal(1, rolls);
        Assert.False(motor.IsRolling);
        Swipe(new Vector2(0, -200));                 // within the 1 s cooldown
        Assert.Equal(1, rolls);
        // This second, with the 0.6 s before it, takes the roll past its cooldown.
        Engine.StepSeconds(1f);
        Swipe(new Vector2(0, -200));
        Assert.Equal(2, rolls);
    }
}
