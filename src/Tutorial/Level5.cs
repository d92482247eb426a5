/*
 * Teaches the held grab in level 5. The first trigger entry slows time, blocks animator reset,
 * hides the punch button, shows the hold-grab hint and starts a 15-second real-time timeout.
 * Whichever comes first, a held Grab attack or the timeout, closes the hint and restores
 * everything. Awake shows the punch button whatever the tutorial test returns.
 */
using System.Collections;
using UnityEngine;

namespace Tutorial
{
    public class Level5 : MonoBehaviour
    {

        public FilterDisplayer filterDisplayer;
        public Transform golemTransform;

        [Header("Buttons")]
        public GameObject punchButton;

        [Header("UserControl")]
        public CharacterUserControl userControl;
        public CharacterAttackUserControl attackUserControl;
        public CharacterControlAnimatorSettings controlAnimatorSettings;

        [Header("HoldGrab")]
        public GameObject holdGrabInstruction;
        public ColliderTrigger colliderHoldGrabInstruction;
        public Transform targetForHoldGrab;

        private bool _firstHoldGrab = true;

        public void Awake()
        {
            var level = LevelProgressionSceneTraveler.LevelData;
            if (DataManager.IsTutorialsEnabled() || level == null || (level.FirstDone && level.Attempts == 1))
            {
                attackUserControl.onNewAttack.AddListener(OnAttack);
                colliderHoldGrabInstruction.onTriggerEnter += OnTriggerHoldGrabInstruction;
            }

            punchButton.SetActive(true);
        }


        private void OnTriggerHoldGrabInstruction()
        {
            if (!_firstHoldGrab)
            {
                return;
            }
            filterDisplayer.ShowGrabFilter(golemTransform, targetForHoldGrab);
            SlowdownTime();
            controlAnimatorSettings.resetBlocked = true;
            punchButton.SetActive(false);
            holdGrabInstruction.SetActive(true);
            // The timer uses WaitForSecondsRealtime; at a time scale of 0.025, 15 scaled seconds
            // would take 600 real seconds.
            StartCoroutine(HideHoldGrabInstruction());
        }


        IEnumerator HideHoldGrabInstruction()
        {
            yield return new WaitForSecondsRealtime(15);
            // If the hint is no longer active, for example because a held grab closed it, the
            // timeout does nothing and the restore is not repeated.
            if (!holdGrabInstruction.gameObject.activeInHierarchy)
                yield break;        
            filterDisplayer.Hide();
            _firstHoldGrab = false;
            punchButton.SetActive(true);
            holdGrabInstruction.SetActive(false);
            ResetTimeScale();
            controlAnimatorSettings.resetBlocked = false;
        }

        private void OnAttack(CharacterAttackUserControl.AttackInfo attack)
        {
            // attack.hold separates a held grab from a tap; a tap leaves the hint up until the
            // timeout.
            if (attack.attackData.inputName == "Grab" && attack.hold && _firstHoldGrab)
            {
                filterDisplayer.Hide();
                _firstHoldGrab = false;
                punchButton.SetActive(true);
                holdGrabInstruction.SetActive(false);
                ResetTimeScale();
                controlAnimatorSettings.resetBlocked = false;
            }
        }

        private void SlowdownTime()
        {
            TimeManager.instance.SetTimeScale(0.025f, TimeManager.AccessPriority.High);
        }

        private void ResetTimeScale()
        {
            TimeManager.instance.ResetTimeScale(TimeManager.AccessPriority.High);
        }
    }
}
