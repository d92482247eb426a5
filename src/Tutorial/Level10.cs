/*
 * Shows a one-time hold-punch hint in level 10 when the tutorial condition holds. Entering the
 * trigger slows time, blocks animator reset and aims the punch filter at targetForHoldPunch. The
 * first held Punch attack closes the hint and restores time. The punch button is enabled whether
 * or not the tutorial runs.
 */
using UnityEngine;

namespace Tutorial
{
    public class Level10 : MonoBehaviour
    {


        public FilterDisplayer filterDisplayer;
        public Transform golemTransform;

        [Header("Buttons")]
        public GameObject punchButton;

        [Header("UserControl")]
        public CharacterUserControl userControl;
        public CharacterAttackUserControl attackUserControl;
        public CharacterControlAnimatorSettings controlAnimatorSettings;

        [Header("HoldPunch")]
        public GameObject holdPunchInstruction;
        public ColliderTrigger colliderHoldPunchInstruction;
        public Transform targetForHoldPunch;

        /// <summary>
        /// Cleared by the first held punch; after that, both handlers ignore further calls.
        /// </summary>
        private bool _firstHoldPunch = true;

        public void Awake()
        {
            var level = LevelProgressionSceneTraveler.LevelData;
            // Same tutorial test as the other tutorial scripts: tutorials enabled globally, no
            // level data, or first run done with exactly one attempt.
            if (DataManager.IsTutorialsEnabled() || level == null || (level.FirstDone && level.Attempts == 1))
            {
                attackUserControl.onNewAttack.AddListener(OnAttack);
                colliderHoldPunchInstruction.onTriggerEnter += OnTriggerHoldGrabInstruction;
            }

            punchButton.SetActive(true);
        }


        private void OnTriggerHoldGrabInstruction()
        {
            if (!_firstHoldPunch)
            {
                return;
            }
            filterDisplayer.ShowPunchFilter(golemTransform, targetForHoldPunch);
            SlowdownTime();
            controlAnimatorSettings.resetBlocked = true; 
            punchButton.SetActive(true);
            holdPunchInstruction.SetActive(true);
        }

        private void OnAttack(CharacterAttackUserControl.AttackInfo attack)
        {
            // Requires attack.hold, so a tapped punch leaves the hint and the slowdown in place.
            if (attack.attackData.inputName == "Punch" && attack.hold && _firstHoldPunch)
            {
                filterDisplayer.Hide();
                _firstHoldPunch = false;
                holdPunchInstruction.SetActive(false);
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
