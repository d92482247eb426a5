/*
 * Checks that settings and sound rules hold across frames and across a simulated restart on the
 * same save folder. Volume and Localization keep prefs and listeners in static fields. So the
 * constructor and Restart null those fields by reflection, and Restart also resets the world,
 * rereads the save with DataManager.Load and empties the log of played clips. The Build helpers
 * make the same scene twice, once before and once after Restart, so the assertions compare newly
 * built objects against what was saved. The sound tests count plays through AudioSource.Played.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : EngineTest
{
    /// <summary>
    /// This runs before each test, because xUnit creates a new instance per test, so no cached pref
    /// or listener carries over from an earlier test.
    /// </summary>
    public SettingsTests() { ClearStaticCaches(); }

    // What a fresh process starts with: Volume and Localization cache the prefs in statics.
    static void ClearStaticCaches()
    {
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        // The field names must match the classes exactly. GetField returns null for a name it
        // cannot find, and the SetValue call then throws.
        foreach (var f in new[] { "_musicVolume", "_fxVolume", "onMusicVolumeChanged" }) typeof(Volume).GetField(f, flags).SetValue(null, null);
        foreach (var f in new[] { "s_SelectedLanguageId", "OnLanguageChanged" }) typeof(Localization).GetField(f, flags).SetValue(null, null);
    }

    // A restart on the same save folder: new world, prefs reread from file, save reloaded.
    static void Restart()
    {
        Engine.Reset();
        ClearStaticCaches();
        DataManager.Load();
        // The log is emptied so that later assertions count only plays made after the restart.
        AudioSource.Played.Clear();
    }

    static AudioClip Clip(string name, float length = 1f) { return AudioClip.Create(name, length); }

    // The main menu's music and the settings panel's music slider.
    static (Slider, AudioSource, PlaySequentially) BuildMenuMusic()
    {
        Slider slider = null; AudioSource menuSource = null; PlaySequentially seq = null;
        Engine.Build(() =>
        {
            var musics = new GameObject("MainMenuMusics").AddComponent<MainMenuMusics>();
            menuSource = musics.gameObject.AddComponent<AudioSource>();
            // playOnAwake is off, so the menu clip is started only by MainMenuMusics.
            menuSource.playOnAwake = false;
            musics.audioSource = menuSource;
            musics.audioClips = new List<AudioClip> { Clip("menu", 60f) };

            var music = new GameObject("Music");
            seq = music.AddComponent<PlaySequentially>();
            seq.reference = Clip("bar");
            // Two parts with one clip each: the 1-second intro ends before the theme starts.
            seq.parts = new List<PlaySequentially._InternalAudioPart>
            {
                new PlaySequentially._InternalAudioPart { audioClips = new List<AudioClip> { Clip("intro") } },
                new PlaySequentially._InternalAudioPart { audioClips = new List<AudioClip> { Clip("theme") } },
            };
            music.AddComponent<MusicPlayer>().parts = new List<PlaySequentially> { seq };

            var ui = new GameObject("MusicVolume").AddComponent<VolumeUI>();
            slider = ui.gameObject.AddComponent<Slider>();
            ui.slider = slider;
            ui.volumeType = VolumeUI.VolumeType.Music;
            // The listener is wired by hand, so setting slider.value calls VolumeUI at once,
            // without a step.
            slider.onValueChanged.AddListener(ui.OnValueChanged);
        });
        return (slider, menuSource, seq);
    }

    [Fact]
    public void MusicVolumeReachesPlayingMusicAndSurvivesARestart()
    {
        var (slider, menuSource, seq) = BuildMenuMusic();
        // 1.5 s covers the 1 s intro and the start of the theme, with the menu clip also started.
        Engine.StepSeconds(1.5f);
        Assert.Equal(new[] { "menu", "intro", "theme" }, AudioSource.Played);
        Assert.Equal(1f, slider.value);

        // The new volume reaches the playing menu source and the first part's source in the same
        // call, and the menu keeps playing.
        slider.value = 0.3f;
        Assert.True(menuSource.isPlaying);
        Assert.Equal(0.3f, menuSource.volume);
        Assert.Equal(0.3f, seq.Sources[0].volume);

        // Resetting destroys the scene's objects. The null event shows that every listener has
        // unsubscribed.
        Engine.Reset(); // the music's objects end with their scene and let go of the volume
        Assert.Null(Volume.onMusicVolumeChanged);
        Restart();
        (slider, menuSource, seq) = BuildMenuMusic();
        // The rebuilt slider and sources start at the saved 0.3 rather than at the default of 1.
        Assert.Equal(0.3f, slider.value);
        Assert.Equal(0.3f, menuSource.volume);
        Assert.Equal(0.3f, seq.Sources[0].volume);
    }

    static GameObject BuildTogglePanel(out FpsLockToggle fps, out TutorialsToggle tutorials)
    {
        FpsLockToggle f = null; TutorialsToggle t = null; GameObject panel = null;
        Engine.Build(() =>
        {
            panel = new GameObject("SettingsPanel");
            f = panel.AddComponent<FpsLockToggle>();
            t = panel.AddComponent<TutorialsToggle>();
            f.onText = new GameObject("fpsOn").AddComponent<Text>(); f.offText = new GameObject("fpsOff").AddComponent<Text>();
            t.onText = new GameObject("tutoOn").AddComponent<Text>(); t.offText = new GameObject("tutoOff").AddComponent<Text>();
            // Both toggles use white as the highlight colour for the selected state.
            f.onColor = t.onColor = Color.white;
        });
        fps = f; tutorials = t;
        return panel;
    }

    [Fact]
    public void FpsLockAndTutorialTogglesSaveWhenThePanelClosesAndComeBack()
    {
        var panel = BuildTogglePanel(out var fps, out var tutorials);
        // Tutorials start enabled, so their on text carries the highlight.
        Assert.Equal(Color.white, tutorials.onText.color);
        fps.OnOnClicked();
        tutorials.OnOffClicked();
        Assert.Equal(30, Application.targetFrameRate);
        Assert.False(DataManager.IsTutorialsEnabled());
        // Closing the panel is what saves both choices.
        panel.SetActive(false);

        Restart();
        // The frame rate is cleared by hand, so the second Load is seen to restore the saved 30.
        Application.targetFrameRate = -1;
        DataManager.Load();
        Assert.Equal(30, Application.targetFrameRate);
        BuildTogglePanel(out fps, out tutorials);
        // The rebuilt toggles highlight the saved states: fps lock on, tutorials off.
        Assert.Equal(Color.white, fps.onText.color);
        Assert.Equal(Color.white, tutorials.offText.color);
        Assert.False(DataManager.IsTutorialsEnabled());
    }

    /// <summary>
    /// Builds a 3D, play-on-awake sound at x with the id hit, ranked by distance to the camera.
    /// Every sound made here shares that id.
    /// </summary>
    static PlaySound Sound(string name, float x, AudioClip clip, float lockDuration = 0f)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0f, 0f);
        var sound = go.AddComponent<PlaySound>();
        SetField(sound, "m_SoundId", "hit");
        SetField(sound, "m_Clip", clip);
        SetField(sound, "m_LockDuration", lockDuration);
        SetField(sound, "m_Is3D", true);
        SetField(sound, "m_PlayOnAwake", true);
        SetField(sound, "m_Renderer", go.AddComponent<SpriteRenderer>());
        SetField(sound, "m_PriorityCalculator", go.AddComponent<DistanceToCameraPriority>());
        return sound;
    }

    static void BuildCameraAndController()
    {
        // A new GameObject sits at the origin, so each sound's x is its distance from the camera.
        var cam = new GameObject("Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        new GameObject("CameraManager").AddComponent<CameraManager>();
        new GameObject("AudioController").AddComponent<AudioController>();
    }

    [Fact]
    public void TwoRequestsForOneSoundInAFramePlayOnceTheNearerOne()
    {
        var clip = Clip("hit");
        Engine.Build(() =>
        {
            BuildCameraAndController();
            Sound("far", 10f, clip);
            Sound("near", 2f, clip);
        });
        // Both sounds ask to play in the same frame, and one step settles the requests.
        Engine.Step();

        // Only one play happens, and it sits at x 2: the nearer of the two requests wins.
        Assert.Equal(new[] { "hit" }, AudioSource.Played);
        var shot = Object.FindObjectsOfType<AudioSource>().Single(s => s.name == "One shot audio");
        Assert.Equal(2f, shot.transform.position.x);
        Assert.Equal(0.5f, shot.volume);
    }

    [Fact]
    public void SoundIdStaysLockedUntilItsClipEnds()
    {
        PlaySound sound = null;
        Engine.Build(() =>
        {
            BuildCameraAndController();
            // Lock duration -1 with a 0.5 s clip: the id stays locked for the length of the clip.
            sound = Sound("hit", 0f, Clip("hit", 0.5f), -1f);
        });
        Engine.Step();
        // Deactivating and reactivating the object makes it ask again for its play-on-awake sound.
        void Replay() { sound.gameObject.SetActive(false); sound.gameObject.SetActive(true); Engine.Step(); }

        // At 0.25 s the clip is still playing, so this replay is refused.
        Engine.StepSeconds(0.25f);
        Replay();
        Assert.Single(AudioSource.Played);

        // 0.55 s in total passes the end of the clip, so this second replay plays.
        Engine.StepSeconds(0.3f);
        Replay();
        Assert.Equal(2, AudioSource.Played.Count);
    }

    // The settings panel's language buttons, a localized label and the stats title.
    static (LocalizationUI, LocalizationItem[], Text, Text) BuildLanguageScene()
    {
        LocalizationUI ui = null; LocalizationItem[] items = null; Text label = null, stats = null;
        Engine.Build(() =>
        {
            ui = new GameObject("Languages").AddComponent<LocalizationUI>();
            items = new[] { "en", "fr" }.Select(id =>
            {
                var item = new GameObject(id).AddComponent<LocalizationItem>();
                item.id = id;
                item.outline = item.gameObject.AddComponent<Outline>();
                item.outline.enabled = false;
                return item;
            }).ToArray();
            ui.localizationItems = items.ToList();

            label = new GameObject("LevelName").AddComponent<Text>();
            SetField(label.gameObject.AddComponent<LocalizedText>(), "m_Key", "level_1");

            stats = new GameObject("StatsTitle").AddComponent<Text>();
            // A key with minLevel 0 applies from the very start.
            stats.gameObject.AddComponent<StatsText>().keys.Add(new StatsText.StatsTextInternal { minLevel = 0, textKey = "stats_beginner" });
        });
        return (ui, items, label, stats);
    }

    [Fact]
    public void LanguageSwitchChangesLocalizedTextAndSurvivesARestart()
    {
        var (ui, items, label, stats) = BuildLanguageScene();
        // English is the starting language, so its item is outlined.
        Assert.Equal("The Awakening", label.text);
        Assert.True(items[0].outline.enabled);

        // Clicking the French item updates the text already built at once, with no step, and moves
        // the outline.
        ui.OnLocalizationItemClicked(items[1]);
        Assert.Equal("Le Réveil", label.text);
        Assert.False(items[0].outline.enabled);
        Assert.True(items[1].outline.enabled);

        // After the restart, the saved language is applied as the scene builds, including the
        // stats title.
        Restart();
        (ui, items, label, stats) = BuildLanguageScene();
        Assert.Equal("Le Réveil", label.text);
        Assert.Equal("Un jeune golem", stats.text);
        Assert.True(items[1].outline.enabled);
        Assert.False(items[0].outline.enabled);
    }

    [Fact]
    public void MissingKeyFallsBack()
    {
        Text text = null;
        LocalizedText localized = null;
        Engine.Build(() =>
        {
            text = new GameObject("Text").AddComponent<Text>();
            localized = text.gameObject.AddComponent<LocalizedText>();
        });
        // Get returns the caller's fallback for an unknown key.
        Assert.Equal("fallback", Localization.Get("no_such_key", "fallback"));

        // With no fallback, the key itself is shown. An empty fallback shows empty text, and a
        // known key ignores the fallback.
        localized.Set("no_such_key");
        Assert.Equal("no_such_key", text.text);
        localized.Set("no_such_key", string.Empty);
        Assert.Equal(string.Empty, text.text);
        localized.Set("item_1_name", string.Empty);
        Assert.Equal("Amber Charm", text.text);
    }
}
