/*
 * Runs one tutorial step when the player enters a trigger. It shows the tutorial canvas and a skip
 * button, slows time almost to a stop, blocks control animator resets and highlights the golem and
 * target through the filter displayer. The step ends after duration real seconds or on skip, and
 * Reset then undoes each change and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    public class TutorialTrigger : MonoBehaviour
    {
        public GameObject tutorialCanvas;
        public ColliderTrigger colliderTrigger;
        public Button skipButton;
        public CharacterControlAnimatorSettings controlAnimatorSettings;
        public float duration;
        public FilterDisplayer filterDisplayer;
        public Image enemyReverseMask;
        public Vector3 offset;
        public Image buttonReverseMask;
        public Transform target;
        public Transform golem;
        private bool _triggered;
        private float _startTime;

        public void Awake()
        {
            var levelData = LevelProgressionSceneTraveler.LevelData;
            // If none of these conditions holds, the trigger is never subscribed and the step
            // never runs, though the object stays in the scene.
            if (DataManager.IsTutorialsEnabled() || levelData == null || (levelData.FirstDone && levelData.Attempts == 1))
            {
                colliderTrigger.onTriggerEnter += OnTriggerTutorial;
            }
        }

        public void OnTriggerTutorial()
        {
            _triggered = true;
            tutorialCanvas.gameObject.SetActive(true);
            SlowdownTime();
            controlAnimatorSettings.resetBlocked = true;
            _startTime = Time.unscaledTime;
            filterDisplayer.ShowCustom(golem, target, enemyReverseMask, offset, buttonReverseMask);
            skipButton.gameObject.SetActive(true);
            // Clearing listeners first stops a repeated trigger from stacking up extra Reset
            // calls.
            skipButton.onClick.RemoveAllListeners();
            skipButton.onClick.AddListener(() => Reset());
        }

        public void Update()
        {
            // This uses unscaled time because scaled time runs 40 times slower at a scale of
            // 0.025.
            if (_triggered && _startTime + duration < Time.unscaledTime)
            {
                Reset();
            }
        }

        private void Reset()
        {
            skipButton.gameObject.SetActive(false);
            filterDisplayer.Hide();
            ResetTimeScale();
            controlAnimatorSettings.resetBlocked = false;
            Destroy(gameObject);
        }

        void SlowdownTime()
        {
            // High priority; the matching reset below uses the same priority so it can release the
            // slowdown.
            TimeManager.instance.SetTimeScale(0.025f, TimeManager.AccessPriority.High);
        }

        void ResetTimeScale()
        {
            TimeManager.instance.ResetTimeScale(TimeManager.AccessPriority.High);
        }
    }
}
