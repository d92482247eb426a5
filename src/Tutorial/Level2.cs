/*
 * Teaches the explosion attack in level 2. When the tutorial is active, the first trigger entry
 * slows time, blocks animator reset, hides the punch button, shows the hint and makes both tap
 * gestures bypass the UI. The first Explosion attack reverses all of that and puts back the
 * gestures' saved settings. The punch button is shown in both branches of Awake.
 */
using UnityEngine;

namespace Tutorial
{
    public class Level2 : MonoBehaviour
    {


        public FilterDisplayer filterDisplayer;
        public Transform golemTransform;

        [Header("Buttons")]
        public GameObject punchButton;
        public TapGesture leftTapGesture;
        public TapGesture rightTapGesture;

        [Header("UserControl")]
        public CharacterUserControl userControl;
        public CharacterAttackUserControl attackUserControl;
        public CharacterControlAnimatorSettings controlAnimatorSettings;

        [Header("Explo")]
        public GameObject exploInstruction;
        public ColliderTrigger colliderExploInstruction;
        public Transform targetForExplo;

        private bool _firstExplo = true;


        /// <summary>
        /// Hold the BypassUi values captured by SetupTapGestures and written back by
        /// ResetTapGestures; until SetupTapGestures runs, they keep the default false.
        /// </summary>
        private bool m_OldLeftBypassUi;
        private bool m_OldRightBypassUi;

        public void Awake()
        {
            var level = LevelProgressionSceneTraveler.LevelData;
            if (DataManager.IsTutorialsEnabled() || level == null || (level.FirstDone && level.Attempts == 1))
            {
                attackUserControl.onNewAttack.AddListener(OnAttack);
                colliderExploInstruction.onTriggerEnter += OnTriggerExploInstruction;
                punchButton.SetActive(true);
            }
            else
            {
                punchButton.SetActive(true);
            }
        }

        /// <summary>
        /// Captures the current values before overriding them, so ResetTapGestures restores the
        /// scene's own settings instead of a fixed value.
        /// </summary>
        private void SetupTapGestures()
        {
            m_OldLeftBypassUi = leftTapGesture.BypassUi;
            m_OldRightBypassUi = rightTapGesture.BypassUi;
            leftTapGesture.BypassUi = true;
            rightTapGesture.BypassUi = true;
        }

        private void ResetTapGestures()
        {
            leftTapGesture.BypassUi = m_OldLeftBypassUi;
            rightTapGesture.BypassUi = m_OldRightBypassUi;
        }

        private void OnTriggerExploInstruction()
        {
            if (!_firstExplo)
            {
                return;
            }

            filterDisplayer.ShowExploFilter(golemTransform, targetForExplo);
            SlowdownTime();
            controlAnimatorSettings.resetBlocked = true;
            // Hidden while the hint shows and shown again in OnAttack.
            punchButton.SetActive(false);

            exploInstruction.SetActive(true);

            SetupTapGestures();
        }

        private void OnAttack(CharacterAttackUserControl.AttackInfo attack)
        {
            // _firstExplo is cleared only here, so the trigger handler keeps responding until the
            // first Explosion attack.
            if (attack.attackData.inputName == "Explosion" && _firstExplo)
            {
                filterDisplayer.Hide();
                _firstExplo = false;
                punchButton.SetActive(true);
                exploInstruction.SetActive(false);
                ResetTimeScale();
                controlAnimatorSettings.resetBlocked = false;
                ResetTapGestures();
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
