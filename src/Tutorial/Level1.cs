/*
 * Runs the first level's tutorial. When the tutorial is active, three ColliderTriggers start the
 * move, roll and punch hints. Each hint slows time to 0.025 at high priority, blocks animator
 * reset and shows a filter. The matching action (the skip button, a roll or a punch) hides the
 * hint and restores time. Roll stays locked from Start until its trigger is entered, and the punch
 * button stays hidden until the punch hint appears. When the tutorial is off, no handlers are
 * attached and the punch button is shown at once.
 */
using UnityEngine;

namespace Tutorial
{
    public class Level1 : MonoBehaviour
    {
        public FilterDisplayer filterDisplayer;
        public Transform golemTransform;

        [Header("Buttons")]
        public GameObject punchButton;
        [Header("UserControl")]
        public CharacterUserControl userControl;
        public CharacterAttackUserControl attackUserControl;
        public CharacterControlAnimatorSettings controlAnimatorSettings;


        [Header("Roll")]
        public GameObject rollInstruction;
        public ColliderTrigger colliderRollInstruction;

        [Header("Punch")]
        public GameObject punchInstruction;
        public ColliderTrigger colliderPunchInstruction;
        public Transform targetForPunch;
        
        [Header("Joystick")]
        public GameObject joytickInstruction;
        public GameObject joytickLineAfter;
        public ColliderTrigger colliderMoveInstruction;
        public  SpriteRenderer joystickUnderGolem;

        public void Awake()
        {
            if (IsTutorialActive())
            {
                attackUserControl.onNewAttack.AddListener(OnAttack);
                colliderRollInstruction.onTriggerEnter += OnTriggerRollInstruction;
                colliderPunchInstruction.onTriggerEnter += OnTriggerPunchInstruction;
                colliderMoveInstruction.onTriggerEnter += OnTriggerMoveInstruction;
                punchButton.SetActive(false);
            }
            else
            {
                punchButton.SetActive(true);
            }
        }

        private void Start()
        {
            if (IsTutorialActive())
            {
                // Runs after Awake; rollUnlocked stays false until OnTriggerRollInstruction sets
                // it back to true.
                Player.Current.GolemConfig.rollUnlocked = false;
            }
        }

        private bool IsTutorialActive()
        {
            var level = LevelProgressionSceneTraveler.LevelData;
            // True when tutorials are enabled globally, when no level data is present, or when the
            // first run is done and Attempts is exactly 1.
            return DataManager.IsTutorialsEnabled() || level == null || (level.FirstDone && level.Attempts == 1);
        }

        /// <summary>
        /// Not subscribed anywhere in this class. It is the only exit from the slowdown started by
        /// OnTriggerMoveInstruction.
        /// </summary>
        public void OnSkipJoystickClicked()
        {
            filterDisplayer.Hide();
            joytickInstruction.SetActive(false);
            joytickLineAfter.SetActive(true);
            joystickUnderGolem.enabled = false;
            ResetTimeScale();
            controlAnimatorSettings.resetBlocked = false;
        }

        public void OnTriggerRollInstruction()
        {
            Player.Current.GolemConfig.rollUnlocked = true;
            // Added here and removed in OnRoll, so only the first roll after the hint ends it.
            userControl.onRoll += OnRoll;
            rollInstruction.SetActive(true);
            SlowdownTime();
            controlAnimatorSettings.resetBlocked = true;
            filterDisplayer.ShowRollFilter(golemTransform);      
        }

        private void OnTriggerMoveInstruction()
        {
            SlowdownTime();
            controlAnimatorSettings.resetBlocked = true;
            joytickInstruction.SetActive(true);
            joystickUnderGolem.enabled = true;
            filterDisplayer.ShowJoystickFilter();
        }

        private void OnTriggerPunchInstruction()
        {
            filterDisplayer.ShowPunchFilter(golemTransform, targetForPunch);
            SlowdownTime();
            controlAnimatorSettings.resetBlocked = true;
            punchButton.SetActive(true);
            punchInstruction.SetActive(true);
        }

        private void OnAttack(CharacterAttackUserControl.AttackInfo attack)
        {
            // The hint's activeInHierarchy serves as the showing flag, so punches before the
            // trigger, or after the punch that closes the hint, are ignored.
            if (attack.attackData.inputName == "Punch" && punchInstruction.activeInHierarchy)
            {
                filterDisplayer.Hide();
                punchInstruction.SetActive(false);             
                ResetTimeScale();
                controlAnimatorSettings.resetBlocked = false;
            }
        }
        private void OnRoll()
        {
            rollInstruction.SetActive(false);
            ResetTimeScale();
            controlAnimatorSettings.resetBlocked = false;
            userControl.onRoll -= OnRoll;
            filterDisplayer.Hide();
        }


        private void SlowdownTime()
        {
            // At 0.025 the game runs at 1/40 speed; ResetTimeScale is called with the same High
            // priority.
            TimeManager.instance.SetTimeScale(0.025f, TimeManager.AccessPriority.High);
        }

        private void ResetTimeScale()
        {
            TimeManager.instance.ResetTimeScale(TimeManager.AccessPriority.High);
        }
    }
}
