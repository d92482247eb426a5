using System;
using System.Collections.Generic;
using System.Linq;
using MainMenu;
using Stubs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of a Unity player: loads the first scene, steps frames, feeds a player's touches
/// and prints what happens. Usage: play [frames] [script], script "fight" (default) or "run"
/// (no attack gestures). The save stays in Application.persistentDataPath (GAME_DATA_DIR).
/// </summary>
static class Program
{
    static int s_Frames = 60 * 240;
    static bool s_Fight;

    static int Main(string[] args)
    {
        if (args.Length > 0 && !int.TryParse(args[0], out s_Frames) || args.Length > 1 && args[1] != "fight" && args[1] != "run")
        {
            Console.Error.WriteLine("usage: play [frames] [fight|run]");
            return 2;
        }
        s_Fight = args.Length < 2 || args[1] == "fight";

        Scenes.Register();
        SceneManager.sceneLoaded += (scene, mode) => Say("scene loaded: " + scene.name + " (" + mode + ")");
        Say("save folder: " + Application.persistentDataPath + (PlayerPrefs.HasKey("save") ? " (a save is there)" : " (no save yet)"));
        s_Save = PlayerPrefs.GetString("save", null);
        SceneManager.LoadScene(Scenes.Loader);

        int frame = 0;
        for (; frame < s_Frames && !s_Done; frame++)
        {
            Play();
            Engine.Step();
            Watch();
        }
        Say(s_Done ? "back on the map: run over after " + frame + " frames" : "stopped at the frame limit (" + s_Frames + ") before the run was over");
        return s_Done && Engine.Errors.Count == 0 ? 0 : 1;
    }

    static void Say(string line) { Console.WriteLine("[play] " + line); }

    // ---- the player: reads the screen, taps like a thumb would ----

    static bool s_Done, s_Played;
    static string s_Step = "";
    static int s_StepFrames;
    static readonly Queue<Touch[]> s_Gestures = new Queue<Touch[]>();
    static int s_GestureIndex, s_Rest;
    static bool s_Rolled;
    static Vector2 s_Thumb;

    /// <summary>True once, when the screen has shown the same step for a moment (a player's pause).</summary>
    static bool After(string step, float seconds)
    {
        if (s_Step != step) { s_Step = step; s_StepFrames = 0; }
        return s_StepFrames++ == (int)(seconds * 60f);
    }

    static void Tap(Button button, string what)
    {
        Say("tap: " + what);
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    static void Play()
    {
        var lm = LevelManager.Instance;
        if (lm == null) return;
        var level = LevelProgressionManager.Instance;
        if (level != null && level.EndTime == 0f && level.StartTime != 0f && Player.Current != null)
        {
            PlayLevel(level);
            return;
        }
        if (lm.levelVictory.gameObject.activeInHierarchy)
        {
            if (After("victory", 2f)) { Tap(lm.levelVictory.continueButton, "Continue on the victory panel"); s_Played = true; }
        }
        else if (lm.gameOverPanel.gameObject.activeInHierarchy)
        {
            if (After("game over", 2f)) { Tap(lm.gameOverPanel.transform.Find("ContinueButton").GetComponent<Button>(), "Continue on the game over panel"); s_Played = true; }
        }
        else if (lm.transitionScreen.startButton.gameObject.activeInHierarchy)
        {
            if (After("start button", 1f)) Tap(lm.transitionScreen.startButton, "Start on the loading screen");
        }
        else if (lm.mainMenu.activeInHierarchy && !lm.transitionScreen.gameObject.activeSelf)
        {
            if (s_Played) { if (After("map again", 5f)) s_Done = true; }
            else if (lm.levelPanel.gameObject.activeInHierarchy) { if (After("level panel", 1f)) Tap(lm.levelPanel.transform.Find("StartButton").GetComponent<Button>(), "Start on the level panel"); }
            else if (After("map", 1.5f)) Tap(lm.levels[1].GetComponent<Button>(), "level 1 on the map");
        }
    }

    /// <summary>
    /// A thumb held in the movement area steers towards the nearest enemy ahead; the other hand taps
    /// (punch), swipes right (grab), double taps (explosion) and holds (big punch) when an enemy is
    /// close, and swipes up (roll) near the end of the course.
    /// </summary>
    static void PlayLevel(LevelProgressionManager level)
    {
        var golem = Player.Current.transform.position;
        var enemies = UnityEngine.Object.FindObjectsOfType<Enemy>()
            .Where(e => e.GetComponent<Health>().CurrentHealth > 0 && e.transform.position.x > golem.x - 1f)
            .OrderBy(e => e.transform.position.x).ToList();
        var touches = new List<Touch>();

        float targetZ = enemies.Count > 0 ? enemies[0].transform.position.z : 0f;
        var thumb = new Vector2(300f, Screen.height * 0.5f * (1f + Mathf.Clamp(targetZ - golem.z, -1f, 1f) * 0.5f));
        if (s_Thumb == Vector2.zero) { s_Thumb = thumb; touches.Add(new Touch(0, thumb, TouchPhase.Began)); Say("touch: thumb held down in the movement area"); }
        else if (thumb != s_Thumb) { touches.Add(new Touch(0, thumb, TouchPhase.Moved, thumb - s_Thumb)); s_Thumb = thumb; }
        else touches.Add(new Touch(0, thumb, TouchPhase.Stationary));

        if (s_Gestures.Count == 0 && --s_Rest < 0)
        {
            bool close = enemies.Count > 0 && enemies[0].transform.position.x - golem.x < 3f;
            if (s_Fight && close) Gesture(s_GestureIndex++ % 4);
            else if (!s_Rolled && golem.x > level.MaxX * 0.75f) { s_Rolled = true; Gesture(4); }
        }
        if (s_Gestures.Count > 0) touches.AddRange(s_Gestures.Dequeue());
        Engine.SetTouches(touches.ToArray());
    }

    static void Finger(TouchPhase phase, Vector2 at, Vector2 delta = default) { s_Gestures.Enqueue(new[] { new Touch(1, at, phase, delta) }); }

    static void Gesture(int kind)
    {
        Say("touch: " + new[] { "tap (punch)", "swipe right (grab)", "double tap (explosion)", "hold (big punch)", "swipe up (roll)" }[kind]);
        var at = new Vector2(1500f, 600f);
        var move = kind == 1 ? new Vector2(120f, 0f) : new Vector2(0f, 120f);
        for (int tap = kind == 2 ? 2 : 1; tap > 0; tap--)
        {
            Finger(TouchPhase.Began, at);
            for (int i = 1; i <= (kind == 3 ? 30 : kind % 3 == 1 ? 3 : 1); i++)
                if (kind == 3) Finger(TouchPhase.Stationary, at); else if (kind % 3 == 1) Finger(TouchPhase.Moved, at + move * i, move);
            Finger(TouchPhase.Ended, kind % 3 == 1 ? at + move * 3 : at);
            s_Gestures.Enqueue(new Touch[0]);
        }
        s_Rest = 12;
    }

    // ---- the reporter: one line per change it reads from the game's objects ----

    static readonly Dictionary<string, string> s_Shown = new Dictionary<string, string>();
    static readonly Dictionary<Health, float> s_Health = new Dictionary<Health, float>();
    static readonly Dictionary<Attack, bool> s_Attacks = new Dictionary<Attack, bool>();
    static LevelProgressionManager s_Level;
    static bool s_Started, s_Ended;
    static string s_Save;
    static float s_Rage;

    static void Watch()
    {
        var level = LevelProgressionManager.Instance;
        if (level != s_Level) { s_Level = level; s_Started = s_Ended = false; s_Health.Clear(); s_Step = ""; s_Rolled = false; s_Gestures.Clear(); s_Thumb = Vector2.zero; }
        if (level != null)
        {
            if (!s_Started && level.StartTime != 0f)
            {
                s_Started = true;
                Say("level " + (level.Level != null ? level.Level.levelId.ToString() : "?") + " started: course x " + level.MinX + " to " + level.MaxX);
            }
            if (!s_Ended && level.EndTime != 0f)
            {
                s_Ended = true;
                var data = level.Level != null ? DataManager.GetLevelData(level.Level.levelId) : null;
                Say("level ended: time " + (level.EndTime - level.StartTime).ToString("0.00") + " s"
                    + (data != null ? ", medal " + new[] { "none", "bronze", "silver", "gold" }[data.Medal] + ", best " + data.BestTime.ToString("0.00") + " s, attempts " + data.Attempts : ""));
            }
            foreach (var health in s_Started ? UnityEngine.Object.FindObjectsOfType<Health>() : new Health[0])
            {
                float before;
                if (s_Health.TryGetValue(health, out before) && before != health.CurrentHealth)
                    Say(health.name + " health " + before + " -> " + health.CurrentHealth + (health.CurrentHealth == 0f ? " (down)" : ""));
                s_Health[health] = health.CurrentHealth;
            }
            foreach (var attack in Player.Current != null ? Player.Current.GetComponentsInChildren<Attack>() : new Attack[0])
            {
                bool live = attack.GetComponent<Collider>().enabled, was;
                if (s_Attacks.TryGetValue(attack, out was) && live && !was) Say("golem attack: " + attack.attackName);
                s_Attacks[attack] = live;
            }
            if (Player.Current != null && Player.Current.rageHolder.RageAmount != s_Rage)
            {
                s_Rage = Player.Current.rageHolder.RageAmount;
                Say("golem rage " + s_Rage);
            }
        }

        var lm = LevelManager.Instance;
        if (lm != null)
        {
            // Shown once its Start has filled the medal count.
            Shown("map", lm.goldMedalDiplay.textCount.text != "" ? lm.mainMenu : null, MapLine(lm));
            Shown("level panel", lm.levelPanel.gameObject, lm.levelPanel.level != null ? lm.levelPanel.levelName.text + ", best " + lm.levelPanel.bestTime.text : null);
            Shown("not enough medals panel", lm.notEnoughMedalsPanel.gameObject, null);
            Shown("loading screen", lm.transitionScreen.gameObject, null);
            Shown("loading screen start button", lm.transitionScreen.startButton.gameObject, null);
            Shown("victory panel", lm.levelVictory.gameObject, "time " + lm.levelVictory.medalText.text + ", best " + lm.levelVictory.bestTimeText.text
                + (lm.levelVictory.noMedalText.activeSelf ? ", no medal" : ", medal " + lm.levelVictory.medalImage.sprite));
            Shown("trial victory panel", lm.levelVictoryTrial.gameObject, null);
            Shown("game over panel", lm.gameOverPanel.gameObject, null);
            Shown("pause panel", lm.pausePanel, null);
            Shown("rate-us popup", lm.rateUsPopup.gameObject, null);
        }

        string save = PlayerPrefs.GetString("save", null);
        if (save != s_Save)
        {
            s_Save = save;
            var medals = DataManager.GetMedalsCount();
            Say("save written: max level reached " + DataManager.GetMaxLevelReached() + ", medals bronze " + medals[0] + " silver " + medals[1] + " gold " + medals[2]);
        }
    }

    static string MapLine(LevelManager lm)
    {
        var shown = lm.levels.Skip(1).Where(l => l.gameObject.activeSelf).Select(l => l.levelId + (l.medal.gameObject.activeSelf ? "(" + l.medal.sprite + ")" : ""));
        return "levels shown " + string.Join(" ", shown) + ", gold medals " + lm.goldMedalDiplay.textCount.text + " in zone " + DataManager.GetActiveZone();
    }

    /// <summary>Prints when a panel shows or hides, and when what it shows changes.</summary>
    static void Shown(string what, GameObject go, string detail)
    {
        string now = go != null && go.activeInHierarchy ? detail ?? "" : null, was;
        bool known = s_Shown.TryGetValue(what, out was);
        s_Shown[what] = now;
        if (now == was || !known && now == null) return;
        Say((now == null ? "hidden: " : was == null ? "shown: " : "changed: ") + what + (string.IsNullOrEmpty(now) ? "" : " (" + now + ")"));
    }
}
