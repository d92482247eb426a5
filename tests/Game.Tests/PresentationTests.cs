/*
 * Exercises presentation components through the stub engine. Each test builds objects inside
 * Engine.Build, drives frames with Engine.Step or StepSeconds, and then checks sort orders,
 * positions, scales, sprites, vertex streams, animator flags, scene state and particle playback.
 * Screen size, touches and Time.timeScale are engine-wide settings, so tests that change timeScale
 * set it back to 1 before moving on. PlainText and Stream turn a Text into a flat vertex list, so
 * mesh effects can be compared vertex by vertex with an unmodified label. The last test calls the
 * extension and math helpers directly, with no frame stepping.
 */
using System.Collections.Generic;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class PresentationTests : EngineTest
{
    [Fact]
    public void RenderOrderAndSizeFollowDepthParentDpiAndTarget()
    {
        // The screen size and dpi are engine-wide and are read during the step. The 160 dpi set
        // here against the UI's referenceDpi of 320 is what gives the 0.5 scale checked below.
        Engine.SetScreen(1920, 1080, 160f);
        SpriteRenderer parent = null, child = null;
        Transform target = null, follower = null, scaled = null;
        Engine.Build(() =>
        {
            var body = new GameObject("body");
            body.transform.position = new Vector3(0f, 0f, 0.25f);
            parent = body.AddComponent<SpriteRenderer>();
            parent.sortingOrder = 3;
            // With RendererAutoSortingOrder on the body, the order of 3 set just above is expected
            // to be overwritten during the step.
            body.AddComponent<RendererAutoSortingOrder>();

            var arm = new GameObject("arm");
            arm.transform.SetParent(body.transform);
            arm.transform.localPosition = new Vector3(0f, 0f, 0.03f);
            child = arm.AddComponent<SpriteRenderer>();
            // The arm's order is tied to the body's renderer, so it has to follow the body's order
            // after that order changes.
            var relative = arm.AddComponent<RendererOrderRelative>();
            relative.reference = parent;
            relative.autoOffset = true;

            target = new GameObject("target").transform;
            var follow = new GameObject("follower").AddComponent<FollowTransform>();
            follow.targetTransform = target;
            follow.offset = new Vector3(0f, 1f, 0f);
            follower = follow.transform;

            var ui = new GameObject("ui").AddComponent<PhysicalSizeScaling>();
            ui.referenceDpi = 320;
            scaled = ui.transform;
        });
        // The target moves after Build and before the step, so the follower must pick up the new
        // position on that frame rather than at creation.
        target.position = new Vector3(5f, 0f, 2f);
        Engine.Step();

        // The body's initial 3 is replaced. The child's -19 sits exactly 3 above the parent's -22,
        // so the relative order follows the parent's recalculated value, not the 3 it had at build
        // time.
        Assert.Equal(-22, parent.sortingOrder);
        Assert.Equal(-19, child.sortingOrder);
        // Target (5, 0, 2) plus the offset (0, 1, 0) gives (5, 1, 2).
        Assert.Equal(new Vector3(5f, 1f, 2f), follower.position);
        // 160 / 320 = 0.5.
        Assert.Equal(0.5f, scaled.localScale.x);

        Engine.SetScreen(1920, 1080, 0f); // a screen that reports no dpi keeps the size
        // A new scaler is built so that its scale is worked out while the screen reports 0 dpi.
        Engine.Build(() => (scaled = new GameObject("ui").AddComponent<PhysicalSizeScaling>().transform).GetComponent<PhysicalSizeScaling>().referenceDpi = 320);
        Engine.Step();
        // No step follows this change, so the assertion sees the scale computed at 0 dpi, which
        // stays at one.
        Engine.SetScreen(1920, 1080, 320f);
        Assert.Equal(Vector3.one, scaled.localScale);
    }

    [Fact]
    public void LetterSpacingShiftsEachLineFromItsOwnStartAndNicerOutlineDrawsEightShadowsUnderTheText()
    {
        Text text = null;
        Engine.Build(() =>
        {
            text = new GameObject("label", typeof(RectTransform)).AddComponent<Text>();
            text.text = "ab\ncd";
            text.fontSize = 40;
            text.alignment = TextAnchor.UpperCenter;
            SetField(text.gameObject.AddComponent<LetterSpacing>(), "m_spacing", 10f);
        });
        // The reference label uses the same string and size without spacing, so its vertex indices
        // line up with the spaced mesh one to one.
        var plain = PlainText("ab\ncd", 40);
        var spaced = Stream(text.RebuildMesh());

        // Centred: each line's added width (4 units) is pulled back by half, on both lines alike.
        Assert.Equal(plain[0].position.x - 2f, spaced[0].position.x);
        // The indices step by six because Stream lists two triangles per character. Index 0 starts
        // 'a', 6 starts 'b', the newline takes 12 to 17, and 18 and 24 start 'c' and 'd'. So the
        // first letter of each line moves left 2 and the second moves right 2.
        Assert.Equal(plain[6].position.x + 2f, spaced[6].position.x);
        Assert.Equal(plain[18].position.x - 2f, spaced[18].position.x);
        Assert.Equal(plain[24].position.x + 2f, spaced[24].position.x);

        // The component is removed immediately, so the next rebuild applies only the outline.
        Object.DestroyImmediate(text.GetComponent<LetterSpacing>());
        var outline = text.gameObject.AddComponent<NicerOutline>();
        // 700 is past the allowed range. The getter below reports x clamped to 600, while y keeps
        // -1.
        outline.effectDistance = new Vector2(700f, -1f);
        Assert.Equal(new Vector2(600f, -1f), outline.effectDistance);
        var outlined = Stream(text.RebuildMesh());
        // Eight shadow copies plus the original text give nine times the plain vertex count.
        Assert.Equal(plain.Count * 9, outlined.Count);
        // The original glyphs come last in the stream, so they draw over the shadows. The last
        // plain.Count vertices match the unmodified label.
        Assert.Equal(plain[0].position, outlined[outlined.Count - plain.Count].position);
        // The first copy is shifted by the full clamped x distance of 600.
        Assert.Equal(plain[0].position.x + 600f, outlined[0].position.x);
    }

    /// <summary>
    /// Builds a label with the given text and size and no effects, giving the baseline vertices
    /// that the effect tests compare against.
    /// </summary>
    static List<UIVertex> PlainText(string value, int size)
    {
        var text = new GameObject("plain", typeof(RectTransform)).AddComponent<Text>();
        text.text = value;
        text.fontSize = size;
        return Stream(text.RebuildMesh());
    }

    /// <summary>
    /// Flattens the VertexHelper into a triangle list: three vertices per triangle, and so six per
    /// character quad. A new list is made on every call, so earlier results are left untouched.
    /// </summary>
    static List<UIVertex> Stream(VertexHelper vh)
    {
        var list = new List<UIVertex>();
        vh.GetUIVertexStream(list);
        return list;
    }

    [Fact]
    public void UiHelpersRevealSwapToggleHideAndShowOnce()
    {
        Text text = null;
        Image button = null;
        ButtonSpriteSwap swap = null;
        ToggleEvent toggle = null;
        GameObject hidden = null;
        Animator filterAnimator = null;
        PopupBackgroundFilter filter = null;
        Sprite idle = new Sprite(), tap = new Sprite(), hold = new Sprite();
        Engine.Build(() =>
        {
            text = new GameObject("title").AddComponent<Text>();
            text.text = "GO!";
            var spawn = text.gameObject.AddComponent<LetterSpawning>();
            spawn.text = text;
            spawn.delayBetweenLetters = 0.5f;

            button = new GameObject("button").AddComponent<Image>();
            swap = button.gameObject.AddComponent<ButtonSpriteSwap>();
            swap.defaultSprite = idle; swap.tapSprite = tap; swap.holdSprite = hold;
            swap.minTimeTap = 0.1f; swap.timeHold = 0.5f;

            toggle = new GameObject("toggle").AddComponent<ToggleEvent>();
            hidden = new GameObject("hint", typeof(RectTransform));
            new GameObject("hider").AddComponent<HideUiElements>().uiElements = new[] { (RectTransform)hidden.transform };

            filterAnimator = new GameObject("filter").AddComponent<Animator>();
            filter = filterAnimator.gameObject.AddComponent<PopupBackgroundFilter>();
            SetField(filter, "m_Animator", filterAnimator);
        });
        // LetterSpawning already shows the first letter once Build returns.
        Assert.Equal("G", text.text);
        // With timeScale at 0, a letter still appears after 0.55 real seconds, which is past the
        // 0.5 s delay. So the reveal runs on unscaled time. The scale is restored afterwards
        // because it is engine-wide.
        Time.timeScale = 0f;
        Engine.StepSeconds(0.55f);
        Assert.Equal("GO", text.text);
        Time.timeScale = 1f;

        var changes = new List<bool>();
        toggle.onValueChanged.AddListener(changes.Add);
        // The listener gets one call per actual change. The two idle steps in between add nothing,
        // so the list holds exactly true, then false.
        toggle.isOn = true;
        Engine.Step(2);
        toggle.isOn = false;
        Engine.Step();
        Assert.Equal(new[] { true, false }, changes);
        // By now the hider has deactivated the element in its uiElements list.
        Assert.False(hidden.activeSelf);

        // The pointer handlers are called with null event data. The tap sprite shows on the first
        // step, the hold sprite shows once 0.6 s passes the 0.5 s timeHold, and release brings
        // back the default sprite.
        swap.OnPointerDown(null);
        Engine.Step();
        Assert.Same(tap, button.sprite);
        Engine.StepSeconds(0.6f);
        Assert.Same(hold, button.sprite);
        swap.OnPointerUp(null);
        Engine.Step();
        Assert.Same(idle, button.sprite);

        // After the trigger reset, the second Show must not set In again, because the filter fires
        // its show trigger only once.
        filter.Show();
        filterAnimator.ResetTrigger("In");
        filter.Show();
        Assert.False(filterAnimator.GetBool("In"));
        // Hide sets the Out trigger.
        filter.Hide();
        Assert.True(filterAnimator.GetBool("Out"));
    }

    [Fact]
    public void SceneHelpersLoadActivateAndName()
    {
        bool built = false;
        // The callback runs when the Menu scene is built, which proves the loader really loaded
        // it.
        Engine.RegisterScene("Menu", () => built = true);
        LevelLoader loader = null;
        SceneForceSetActive forceActive = null;
        UniqueName unique = null;
        Engine.Build(() =>
        {
            loader = new GameObject("loader").AddComponent<LevelLoader>();
            loader.levelToLoad = "Menu";
            unique = new GameObject("Enemy").AddComponent<UniqueName>();
        });
        // UniqueName adds an underscore and the object's instance id to its name.
        Assert.Equal("Enemy_" + unique.GetInstanceID(), unique.name);

        loader.LoadLevel();
        // Loading is asynchronous, so several steps run before the scene is built and made active.
        Engine.Step(5);
        Assert.True(built);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Engine.RegisterScene("Level", () => { });
        // The additive load leaves Menu active. Only the SceneForceSetActive built afterwards
        // should switch the active scene to Level.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Level", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Engine.Step(5);
        Engine.Build(() => (forceActive = new GameObject("force").AddComponent<SceneForceSetActive>()).sceneName = "Level");
        Engine.Step();
        Assert.Equal("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EffectsPlayAtTheTouchAndInRealTime()
    {
        Camera camera = null;
        TapGesture tap = null;
        SwipeGesture swipe = null;
        ParticleSystem tapFx = null, swipeFx = null, slowFx = null, triggerFx = null;
        MainMenuCameraShake shake = null;
        Engine.Build(() =>
        {
            camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
            tap = new GameObject("tap").AddComponent<TapGesture>();
            SetField(tap, "m_MaxTapDuration", 0.3f);
            tapFx = new GameObject("tapFx").AddComponent<ParticleSystem>();
            var fxOnTap = tapFx.gameObject.AddComponent<FxOnTap>();
            SetField(fxOnTap, "m_Camera", camera);
            SetField(fxOnTap, "m_TapGesture", tap);
            SetField(fxOnTap, "m_Fx", tapFx);

            swipe = new GameObject("swipe").AddComponent<SwipeGesture>();
            swipeFx = new GameObject("swipeFx").AddComponent<ParticleSystem>();
            // Looping keeps the swipe effect playing until the end of the swipe stops it.
            swipeFx.loop = true;
            var fxOnSwipe = swipeFx.gameObject.AddComponent<FxOnSwipe>();
            SetField(fxOnSwipe, "m_Camera", camera);
            SetField(fxOnSwipe, "m_SwipeGesture", swipe);
            SetField(fxOnSwipe, "m_Fx", swipeFx);

            slowFx = new GameObject("slowFx").AddComponent<ParticleSystem>();
            SetField(slowFx.gameObject.AddComponent<FxUnscaledPlaybackSpeed>(), "m_FX", slowFx);

            triggerFx = new GameObject("triggerFx").AddComponent<ParticleSystemTrigger>().GetComponent<ParticleSystem>();
            triggerFx.gameObject.AddComponent<BoxCollider>().isTrigger = true;

            shake = new GameObject("menuCamera").AddComponent<MainMenuCameraShake>();
            shake.gameObject.AddComponent<Animation>().clip = new AnimationClip { length = 0.5f };
        });
        Engine.Step();
        // The touch is held for three frames, inside the 0.3 s m_MaxTapDuration, before it ends,
        // so the release counts as a tap.
        Engine.SetTouches(new Touch(0, new Vector2(1440f, 810f), TouchPhase.Began));
        Engine.Step(3);
        Engine.SetTouches(new Touch(0, new Vector2(1440f, 810f), TouchPhase.Ended));
        Engine.Step();
        // The effect is moved to the touch's world point. Measured from 960, 540, the touch is 480
        // and 270 pixels off centre; both map by the same factor, 2.5 / 270, to x 4.444 and y 2.5.
        Assert.True(tapFx.isPlaying);
        Assert.Equal(4.4444f, tapFx.transform.position.x, 3);
        Assert.Equal(2.5f, tapFx.transform.position.y, 3);

        Engine.SetTouches(new Touch(2, new Vector2(960f, 540f), TouchPhase.Began));
        Engine.Step();
        // The move carries a 480-pixel delta and ends at x 1440, so the effect lands at the same x
        // as the tap did.
        Engine.SetTouches(new Touch(2, new Vector2(1440f, 540f), TouchPhase.Moved, new Vector2(480f, 0f)));
        Engine.Step();
        Assert.True(swipeFx.isPlaying);
        Assert.Equal(4.4444f, swipeFx.transform.position.x, 3);
        Engine.SetTouches(new Touch(2, new Vector2(1440f, 540f), TouchPhase.Ended));
        Engine.Step();
        Assert.False(swipeFx.isPlaying);

        // FxOnTransform places the effect at the given transform, here the camera at the origin,
        // when PlayFX is called directly with no step.
        var onTransform = tapFx.gameObject.AddComponent<FxOnTransform>();
        SetField(onTransform, "m_Transform", camera.transform);
        SetField(onTransform, "m_Fx", tapFx);
        onTransform.PlayFX();
        Assert.Equal(Vector3.zero, tapFx.transform.position);

        // At half time scale the playback speed is doubled (1 / 0.5 = 2), so the effect runs at
        // real-time speed.
        Time.timeScale = 0.5f;
        Engine.Step();
        Assert.Equal(2f, slowFx.playbackSpeed);
        Time.timeScale = 1f;

        Assert.False(triggerFx.isPlaying);
        // The Player-tagged body overlaps the trigger box at the origin. Gravity is off so that it
        // stays there while the physics steps fire the trigger.
        var golem = new GameObject("golem") { tag = "Player" };
        golem.AddComponent<BoxCollider>();
        golem.AddComponent<Rigidbody>().useGravity = false;
        Engine.Step(3);
        Assert.True(triggerFx.isPlaying);

        // Shake is static and reaches the instance. The 0.5 s clip has finished after 0.6 s.
        MainMenuCameraShake.Shake();
        Assert.True(shake.IsPlaying);
        Engine.StepSeconds(0.6f);
        Assert.False(shake.IsPlaying);
    }

    [Fact]
    public void ExtensionsComputeForTheirCallers()
    {
        var root = new GameObject("root");
        var child = new GameObject("child");
        child.transform.SetParent(root.transform);
        child.AddComponent<BoxCollider>();
        child.layer = 9;
        // GetPath starts at the root, with a leading slash.
        Assert.Equal("/root/child", child.transform.GetPath());
        // Exactly one collider, the child's, is found below the root.
        Assert.Single(root.transform.GetComponentsInChildrenOnly<BoxCollider>());
        Assert.Equal(new[] { child }, GameObjectExtensions.FindGameObjectsWithLayer(9));
        // AddOrGetComponent returns the existing Transform instead of adding another.
        Assert.Same(root.GetComponent<Transform>(), root.AddOrGetComponent<Transform>());

        child.transform.FlipX();
        Assert.True(child.transform.IsFlipped());
        Assert.Equal(3f, new Vector3(1f, 3f, 2f).HighestValue());
        // Vectors 0.05 apart still count as close.
        Assert.True(new Vector3(1f, 0f, 0f).IsCloseTo(new Vector3(1.05f, 0f, 0f)));

        // 1 << 9 = 512 marks layer 9 only. GetLayerValue turns that bit back into the index 9.
        LayerMask mask = 1 << 9;
        Assert.True(mask.IsInMask(9));
        Assert.False(mask.IsInMask(8));
        Assert.Equal(9, mask.GetLayerValue());
        Assert.True(StringExtensions.Contains("Golem", "GOL", System.StringComparison.OrdinalIgnoreCase));

        // With the flag set, the lower bound 1 counts as in range. The three-float overload leaves
        // the bound out.
        Assert.True(MathUtils.IsNumberInRange(1f, new Vector2(1f, 2f), true));
        Assert.False(MathUtils.IsNumberInRange(1f, 1f, 2f));
        // Rounds to tenths. The midpoint 0.25 goes down to 0.2, the even tenth, while 0.27 goes up
        // to 0.3.
        Assert.Equal(0.3f, MathUtils.Round(0.27f), 5);
        Assert.Equal(0.2f, MathUtils.Round(0.25f), 5);

        var forward = Vector3.right;
        // The direction (0, 0, 1) is 90 degrees from forward, so it is pulled back to exactly the
        // 45-degree limit. A zero vector yields forward itself.
        var clamped = Quaternion.identity.Clamp(new Vector3(0f, 0f, 1f), forward, 45f);
        Assert.Equal(45f, Vector3.Angle(forward, clamped), 3);
        Assert.Equal(forward, Quaternion.identity.Clamp(Vector3.zero, forward, 45f));
    }
}
