/*
 * Runs the level flow from the main menu. It loads each level scene additively beside the menu
 * scene, shows the victory, trial, game-over and pause panels, and returns to the map afterwards.
 * Awake reads the saved max level and medal counts; UpdateLevels then shows map entries up to one
 * past that max and picks each entry's medal from its best time. Loads go through Load or
 * LoadFirstLevelForNewGame, which fade the black screen, hold scene activation until
 * StartLevelActivationCo, and record the scene in _currentLevel so the restart and continue paths
 * can unload it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MainMenu
{
    public class LevelManager : MonoBehaviour
    {
        [Header("MainMenu")]
        public GameObject mainMenu;
        public TransitionScreen transitionScreen;

        public LevelVictoryPanel levelVictory;
        public LevelVictoryPanelTrial levelVictoryTrial;

        [SerializeField] private NotificationPanel m_NotificationPanel;

        public GameOverPanel gameOverPanel;
        public GameObject pausePanel;
        public ParticleSystem burstStarsParticleSystem;
        public AudioSource niveauValideAudio;
        public float niveauValideDelay;
        public AudioSource nouveauNiveauAudio;
        public float nouveauNiveauDelay;

        public TrialLevelWinEffects trialLevelWinEffects;

        public RateUsPopup rateUsPopup;

        public EquippedTrinketPanel equippedTrinketPanel;

        [Header("BlackScreenFade")]
        public Animator blackScreenAnimator;
        public AnimationClip blackScreenFadeIn;
        public AnimationClip blackScreenFadeOut;

        [Header("Levels")]
        public List<Level> levels;
        public List<Level> trialLevels;

        [Header("UI")]
        public LevelPanel levelPanel;
        public NotEnoughMedalsPanel notEnoughMedalsPanel;

        public MedalCountDisplay goldMedalDiplay;
        public Sprite goldMedal;
        public Sprite silverMedal;
        public Sprite bronzeMedal;

        [Header("Debug Editor")]
        public bool m_SkipLevelOneAtStart = true;

        /// <summary>
        /// Holds the highest level id reached, as read from DataManager; a value of 0 or less makes
        /// Start load the first level as a new game.
        /// </summary>
        private int _levelMax = 0;
        public int LevelMax { get { return _levelMax; } }

        /// <summary>
        /// Holds the count for each medal kind; ShowLevelPanel reads index 2 as the gold count.
        /// Awake and ExecuteContinueVictory reload it from DataManager.
        /// </summary>
        private int[] _medals = new int[3];

        public int[] Medals { get { return _medals; } }

        /// <summary>
        /// Assigned in Awake without a check, so Instance returns the most recently awakened
        /// LevelManager.
        /// </summary>
        private static LevelManager _levelManager;

        public static LevelManager Instance { get { return _levelManager; } }



        /// <summary>
        /// Raised from OnContinueVictoryCo with the finished level, the next map entry and
        /// betterMedal, but only when a next entry exists.
        /// </summary>
        public event Action<Level, Level, bool> OnLevelUnlocked;
        /// <summary>
        /// Raised when a win improves the medal without unlocking a level.
        /// </summary>
        public event Action<Level> OnLevelBetterMedal;

        private Scene _mainMenu;
        /// <summary>
        /// Set right after each LoadSceneAsync call; the unload and restart paths only use its
        /// name.
        /// </summary>
        private Scene _currentLevel;
        /// <summary>
        /// Holds the level that the victory, game-over or pause panel refers to; OnRestart and
        /// OnContinueVictory read it.
        /// </summary>
        private Level _lastLevel;
        /// <summary>
        /// Holds the start time used by Load to ignore a second start within one second.
        /// </summary>
        private float _lastTimeStartLevel = 0f;
        /// <summary>
        /// Shared between the load coroutines and StartLevelActivationCo, which switches
        /// allowSceneActivation on.
        /// </summary>
        private AsyncOperation _loadSceneAsync;

        private bool _IsCurrentLevelTrial;
        public bool IsCurrentLevelTrial { get { return _IsCurrentLevelTrial; } }

        /// <summary>
        /// Reset to 0 by OnStartRunning and OnStartSpecial, and incremented by OnRestart and
        /// OnRestartTrial.
        /// </summary>
        private int _NbRestart;
        public int NbRestart { get { return _NbRestart; } }

        public void Awake()
        {
            // The scene active at Awake is taken as the menu scene, and each return path makes it
            // active again after unloading a level.
            _mainMenu = SceneManager.GetActiveScene();

            _levelManager = this;
            // This must be read before UpdateLevels, because it decides which map entries are
            // visible.
            _levelMax = DataManager.GetMaxLevelReached();
            _medals = DataManager.GetMedalsCount();
            UpdateLevels();
        }

        public void Start()
        {
            if (_levelMax <= 0)
            {
                // Uses index 1 directly; UpdateLevels also starts at 1, so levels[0] is never
                // shown or loaded here.
                StartCoroutine(LoadFirstLevelForNewGame(levels[1]));
            }
        }

        public void ShowLevelVictoryPanel(Level level, DataManager.LevelData data, float time, bool betterMedal)
        {
            // Re-read before the save update so that unlockedNewLevel compares against the max
            // before this win. With a max of 4, finishing level 5 unlocks, but replaying level 3
            // does not. UpdateLevels also uses this old max, so the next entry stays hidden until
            // BurstMedalPopNewLevel pops it.
            _levelMax = DataManager.GetMaxLevelReached();

            DataManager.UpdateMaxLevelReached(level.levelId, false);
            UpdateLevels(level, betterMedal);

            bool unlockedNewLevel = level.levelId > _levelMax;

            levelVictory.UpdateData(level, data, time, betterMedal, unlockedNewLevel);
            levelVictory.gameObject.SetActive(true);

            _lastLevel = level;

            // Refreshed after the update so later map refreshes include the new max.
            _levelMax = DataManager.GetMaxLevelReached();
        }

        public void ShowLevelVictoryPanelTrial(Level level, DataManager.LevelData data, float time, bool firstDone)
        {
            // Trials change neither the map nor the max level reached.
            levelVictoryTrial.UpdateData(level, data, time, firstDone);
            levelVictoryTrial.gameObject.SetActive(true);
        }

        private void UnloadCurrentLevel()
        {
            SceneManager.UnloadScene(_currentLevel.name);
            // Frees assets that nothing references once the level scene is gone.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// The traveler is refilled from _lastLevel before the reload because the new scene reads
        /// it; _NbRestart counts up until a level is started from the map again.
        /// </summary>
        public void OnRestart()
        {
            _NbRestart++;

            UpdateLevels();

            DataManager.Save();

            GameEvents.onGameResumed.Invoke();

            // Pausing set the scale to 0, and the fades in Load wait in scaled time.
            Time.timeScale = 1;
            // The name is captured before the unload, because Load overwrites _currentLevel.
            string sceneName = _currentLevel.name;
            UnloadCurrentLevel();
            SceneManager.SetActiveScene(_mainMenu);
            levelVictory.gameObject.SetActive(false);
            gameOverPanel.Hide();
            pausePanel.SetActive(false);

            DataManager.LevelData data = DataManager.GetLevelData(_lastLevel.levelId);
            LevelProgressionSceneTraveler.Set(_lastLevel, data);

            StartCoroutine(Load(sceneName));
        }

        /// <summary>
        /// Reloads the trial scene at once, with no fade, transition screen or save. Activation is
        /// allowed immediately, so the scene starts as soon as it has loaded.
        /// </summary>
        public void OnRestartTrial(Level level)
        {
            _NbRestart++;

            DataManager.LevelData data = DataManager.GetLevelData(level.levelId);
            LevelProgressionSceneTraveler.Set(level, data);

            string sceneName = _currentLevel.name;
            SceneManager.UnloadScene(sceneName);
            SceneManager.SetActiveScene(_mainMenu);

            var loadSceneAsync = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            _currentLevel = SceneManager.GetSceneByName(sceneName);
            loadSceneAsync.allowSceneActivation = true;
        }

        public void ShowGameOverPanel(Level level, float progress)
        {
            gameOverPanel.Show(progress);
            // Remembered so that a restart from the game-over panel reloads this level.
            _lastLevel = level;
        }

        /// <summary>
        /// The rate-us popup appears at most once per level, because RateUsAsked is set before it
        /// is shown. Otherwise the return to the map continues directly.
        /// </summary>
        public void OnContinueVictory()
        {
            if (_lastLevel.rateUs
                && !DataManager.IsRateUsPopupDisabled()
                && !DataManager.GetLevelData(_lastLevel.levelId).RateUsAsked)
            {
                DataManager.GetLevelData(_lastLevel.levelId).RateUsAsked = true;
                rateUsPopup.gameObject.SetActive(true);
            }
            else
            {
                ExecuteContinueVictory();
            }
        }

        public void ExecuteContinueVictory()
        {
            if (equippedTrinketPanel != null)
            {
                equippedTrinketPanel.RefreshPastille();
            }

            UnloadCurrentLevel();
            SceneManager.SetActiveScene(_mainMenu);
            Time.timeScale = 1;
            // Medal counts are reloaded before the display update, so the new medal is counted.
            _medals = DataManager.GetMedalsCount();
            goldMedalDiplay.UpdateCount(_lastLevel.zoneId, false);
            mainMenu.SetActive(true);
            levelVictory.gameObject.SetActive(false);
            gameOverPanel.Hide();

            // The coroutine reads levelVictory after the panel is hidden; its fields are still
            // those set by UpdateData.
            StartCoroutine(OnContinueVictoryCo());
        }

        public void OnContinueVictoryTrials()
        {
            if (equippedTrinketPanel != null)
            {
                equippedTrinketPanel.RefreshPastille();
            }

            UnloadCurrentLevel();
            SceneManager.SetActiveScene(_mainMenu);
            Time.timeScale = 1;
            mainMenu.SetActive(true);
            levelVictoryTrial.gameObject.SetActive(false);
            gameOverPanel.Hide();

            StartCoroutine(OnContinueVictoryTrialsCo());
        }

        private IEnumerator OnContinueVictoryCo()
        {
            int levelId = levelVictory.level.levelId;
            DataManager.LevelData levelData = DataManager.GetLevelData(levelId);
            // A medal value of 3 is treated as gold here, so the gold notification appears only
            // when this win raised the medal to it.
            if (levelVictory.betterMedal && levelData.Medal == 3)
            {
                m_NotificationPanel.DisplayGoldMedalProgress();
            }

            // The map animations wait until the fade-out has finished.
            yield return StartCoroutine(BlackScreenOut());

            if (levelVictory.unlockedNewLevel)
            {
                // Level ids index straight into levels; when no next entry exists only the medal
                // burst plays, for a better medal, avoiding an out-of-range index.
                if (levelVictory.level.levelId + 1 >= levels.Count)
                {
                    if (levelVictory.betterMedal)
                    {
                        StartCoroutine(Burst(levels[levelVictory.level.levelId]));
                    }
                }
                else
                {
                    if (OnLevelUnlocked != null)
                    {
                        // Map entries are indexed by levelId, so levels[id] is the finished level
                        // and levels[id + 1] is the one unlocked.
                        OnLevelUnlocked(levels[levelVictory.level.levelId], levels[levelVictory.level.levelId + 1], levelVictory.betterMedal);
                    }

                    StartCoroutine(BurstMedalPopNewLevel(levels[levelVictory.level.levelId], levels[levelVictory.level.levelId + 1], levelVictory.betterMedal));
                }
            }
            else if (levelVictory.betterMedal)
            {
                if (OnLevelBetterMedal != null)
                {
                    OnLevelBetterMedal(levels[levelVictory.level.levelId]);
                }

                StartCoroutine(Burst(levels[levelVictory.level.levelId]));
            }
        }

        private IEnumerator OnContinueVictoryTrialsCo()
        {
            yield return StartCoroutine(BlackScreenOut());

            // The trial effects and notification play only on the first completion.
            if (levelVictoryTrial.firstDone)
            {
                trialLevelWinEffects.Launch(levelVictoryTrial.level);
                m_NotificationPanel.DisplayTrialProgress();
            }
        }

        public void OnContinueGameOver()
        {
            DataManager.Save();
            GameEvents.onGameResumed.Invoke();

            Time.timeScale = 1;
            UnloadCurrentLevel();
            SceneManager.SetActiveScene(_mainMenu);
            mainMenu.SetActive(true);
            pausePanel.SetActive(false);
            levelVictory.gameObject.SetActive(false);
            gameOverPanel.Hide();
        }

        /// <summary>
        /// If the level needs more gold medals than the player has, only the shortfall is shown;
        /// for example, 5 required with 3 owned shows 2.
        /// </summary>
        public void ShowLevelPanel(Level level)
        {
            int goldMedalCount = _medals[2];
            if (goldMedalCount < level.requiredGoldMedalCount)
            {
                notEnoughMedalsPanel.Show(level.requiredGoldMedalCount - goldMedalCount);
                return;
            }

            levelPanel.UpdateData(level);
            levelPanel.gameObject.SetActive(true);
        }

        public void ShowPausePanel()
        {
            GameEvents.onGamePaused.Invoke();
            pausePanel.SetActive(true);
            // Freezes scaled time; the map burst animations wait in real time.
            Time.timeScale = 0;
            // Taken from the running level, so OnRestart from pause reloads it.
            _lastLevel = LevelProgressionManager.Instance.Level;
        }

        public void OnResumeGame()
        {
            GameEvents.onGameResumed.Invoke();
            pausePanel.SetActive(false);
            Time.timeScale = 1;
        }

        /// <summary>
        /// Relies on LevelPanel.UpdateData having filled the traveler and levelPanel.level.
        /// </summary>
        public void OnStartRunning(LevelPanel levelPanel)
        {
            _NbRestart = 0;
            StartCoroutine(Load(levelPanel.level.sceneName));
        }

        /// <summary>
        /// Trial starts fill the traveler here, because no LevelPanel is involved.
        /// </summary>
        public void OnStartSpecial(Level level)
        {
            DataManager.LevelData data = DataManager.GetLevelData(level.levelId);
            LevelProgressionSceneTraveler.Set(level, data);
            _NbRestart = 0;
            StartCoroutine(Load(level.sceneName, true));
        }

        public void OnBackButton()
        {
            levelPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Waits for the clip length in scaled time, so it needs Time.timeScale above 0. It then
        /// hides the animator object.
        /// </summary>
        private IEnumerator BlackScreenIn()
        {
            blackScreenAnimator.gameObject.SetActive(true);
            blackScreenAnimator.Play("FadeIn");
            yield return new WaitForSeconds(blackScreenFadeIn.length);

            blackScreenAnimator.gameObject.SetActive(false);
        }

        private IEnumerator BlackScreenOut()
        {
            blackScreenAnimator.gameObject.SetActive(true);
            blackScreenAnimator.Play("FadeOut");
            yield return new WaitForSeconds(blackScreenFadeOut.length);

            blackScreenAnimator.gameObject.SetActive(false);
        }

        private IEnumerator Load(string sceneName, bool isTrial = false)
        {
            // Ignores a start within one second of the previous one: a start at 10.0 s blocks
            // calls until 11.0 s, so a call at 10.5 exits here.
            if (_lastTimeStartLevel + 1f > Time.time)
            {
                yield break;
            }
            _lastTimeStartLevel = Time.time;
            _IsCurrentLevelTrial = isTrial;

            yield return StartCoroutine(BlackScreenIn());

            _loadSceneAsync = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            _currentLevel = SceneManager.GetSceneByName(sceneName);
            // With activation held, the load stops at progress 0.9 and waits for
            // StartLevelActivationCo.
            _loadSceneAsync.allowSceneActivation = false;

            levelPanel.gameObject.SetActive(false);
            mainMenu.SetActive(false);
            transitionScreen.gameObject.SetActive(true);

            yield return StartCoroutine(BlackScreenOut());

            transitionScreen.Setup(OnStartLevelLoadingButtonClicked, isTrial);

            while (!_loadSceneAsync.isDone)
            {
                // Maps the loading range 0–0.9 onto 0–1 for the bar, so 0.45 shows as half.
                float progress = Mathf.Clamp01(_loadSceneAsync.progress / .9f);
                transitionScreen.UpdateProgress(progress);
                // Progress stands at exactly 0.9 while activation is held, so the start button is
                // shown from then on. Pressing it calls OnStartLevelLoadingButtonClicked.
                if (_loadSceneAsync.progress == .9f)
                {
                    transitionScreen.ShowStartButton();
                }
                yield return null;
            }

            yield break;
        }

        /// <summary>
        /// Loads the first level for a new game without the one-second guard or an initial fade.
        /// The screen starts black, and activation starts itself once the load reaches 0.9, with no
        /// start button.
        /// </summary>
        private IEnumerator LoadFirstLevelForNewGame(Level firstLevel)
        {
            DataManager.LevelData data = DataManager.GetLevelData(1);
            LevelProgressionSceneTraveler.Set(firstLevel, data);

            blackScreenAnimator.gameObject.SetActive(true);

            _loadSceneAsync = SceneManager.LoadSceneAsync(firstLevel.sceneName, LoadSceneMode.Additive);
            _currentLevel = SceneManager.GetSceneByName(firstLevel.sceneName);
            _loadSceneAsync.allowSceneActivation = false;

            levelPanel.gameObject.SetActive(false);
            mainMenu.SetActive(false);
            transitionScreen.gameObject.SetActive(true);

            transitionScreen.Setup(OnStartLevelLoadingButtonClicked, false);

            yield return StartCoroutine(BlackScreenOut());

            while (!_loadSceneAsync.isDone)
            {
                float progress = Mathf.Clamp01(_loadSceneAsync.progress / .9f);
                transitionScreen.UpdateProgress(progress);
                if (_loadSceneAsync.progress == .9f)
                {
                    // Waited for, so the activation runs once before the load is checked again.
                    yield return StartCoroutine(StartLevelActivationCo());
                }
                yield return null;
            }

            yield break;
        }

        /// <summary>
        /// Passed to transitionScreen.Setup as the start-button callback.
        /// </summary>
        private void OnStartLevelLoadingButtonClicked()
        {
            StartCoroutine(StartLevelActivationCo());
        }

        /// <summary>
        /// Fades in first, so the scene switch happens under the black screen. Allowing activation
        /// then lets the load finish, which ends the waiting loop in Load.
        /// </summary>
        private IEnumerator StartLevelActivationCo()
        {
            yield return StartCoroutine(BlackScreenIn());

            transitionScreen.Hide();
            _loadSceneAsync.allowSceneActivation = true;
        }

        /// <summary>
        /// Shows entries with id up to _levelMax + 1; with a max of 3, ids 1–4 are visible. The
        /// medal checks are strict and each later one overrides the sprite. With targets of 60, 45
        /// and 30 s, a best time of 40 shows silver and 25 shows gold. With a current level and a
        /// better medal, that level's medal is hidden so the burst animation can reveal it.
        /// </summary>
        private void UpdateLevels(Level current = null, bool betterMedal = false)
        {
            for (int i = 1; i < levels.Count; i++)
            {
                Level level = levels[i];
                if (level.levelId <= _levelMax + 1)
                {
                    level.gameObject.SetActive(true);
                    DataManager.LevelData data = DataManager.GetLevelData(level.levelId);
                    level.medal.sprite = bronzeMedal;
                    level.medal.gameObject.SetActive(false);
                    // Every visible entry's diamond is reset to transparent.
                    level.diamond.color = new Color(1, 1, 1, 0);
                    if (data.BestTime < level.timeOneStar)
                    {
                        level.medal.gameObject.SetActive(true);
                        level.medal.sprite = bronzeMedal;
                    }
                    if (data.BestTime < level.timeTwoStar)
                    {
                        level.medal.sprite = silverMedal;
                    }
                    if (data.BestTime < level.timeThreeStar)
                    {
                        level.medal.sprite = goldMedal;
                    }
                }
                else
                {
                    level.gameObject.SetActive(false);
                }
            }

            if (current != null && betterMedal)
            {
                current.medal.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the unlocked entry, then plays the medal burst on the finished level if the medal
        /// improved. It then pops the new entry. The waits use real time, so they run even when
        /// Time.timeScale is 0. The pop comes after 3.89 s with a better medal and after 0.5 s
        /// without.
        /// </summary>
        private IEnumerator BurstMedalPopNewLevel(Level currentLevel, Level unlockedLevel, bool betterMedal)
        {
            unlockedLevel.gameObject.SetActive(false);
            unlockedLevel.medal.gameObject.SetActive(false);
            unlockedLevel.diamond.color = new Color(1, 1, 1, 0);

            if (betterMedal)
            {
                currentLevel.transform.GetChild(2).gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(0.5f);
                currentLevel.GetComponent<Animator>().SetTrigger("burst");
                niveauValideAudio.PlayDelayed(niveauValideDelay);
                yield return new WaitForSecondsRealtime(1.25f);
                currentLevel.transform.GetChild(2).gameObject.SetActive(true);
                currentLevel.transform.GetChild(2).GetComponent<Animator>().SetTrigger("start");
                yield return new WaitForSecondsRealtime(1.14f);
                burstStarsParticleSystem.transform.position = currentLevel.gameObject.transform.position;
                burstStarsParticleSystem.Play();
                yield return new WaitForSecondsRealtime(0.5f);
            }
            yield return new WaitForSecondsRealtime(0.5f);
            unlockedLevel.gameObject.SetActive(true);
            unlockedLevel.GetComponent<Animator>().SetTrigger("pop");
            nouveauNiveauAudio.PlayDelayed(nouveauNiveauDelay);
        }

        /// <summary>
        /// Runs the same burst sequence as BurstMedalPopNewLevel, with no unlock, and ends with the
        /// star particles at 2.89 s.
        /// </summary>
        private IEnumerator Burst(Level level)
        {
            level.transform.GetChild(2).gameObject.SetActive(false);
            yield return new WaitForSecondsRealtime(0.5f);
            level.GetComponent<Animator>().SetTrigger("burst");
            niveauValideAudio.PlayDelayed(niveauValideDelay);
            yield return new WaitForSecondsRealtime(1.25f);
            level.transform.GetChild(2).gameObject.SetActive(true);
            level.transform.GetChild(2).GetComponent<Animator>().SetTrigger("start");
            yield return new WaitForSecondsRealtime(1.14f);
            burstStarsParticleSystem.transform.position = level.gameObject.transform.position;
            burstStarsParticleSystem.Play();
        }
    }
}
