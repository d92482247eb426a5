/*
 * Runs two hints. The roll trigger hides the punch button, slows time, blocks animator reset and
 * aims the punch filter at targetForRoll until the player rolls. The punch trigger shows the punch
 * button and the punch hint until a Punch attack arrives. Unlike Level1, Awake leaves the punch
 * button alone when the tutorial is off, and roll is never locked here.
 */
using UnityEngine;

namespace Tutorial
{
    public class RollIntoEnemies : MonoBehaviour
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
        public Transform targetForRoll;

        [Header("Punch")]
        public GameObject punchInstruction;
        public ColliderTrigger colliderPunchInstruction;
        public Transform targetForPunch;

        public void Awake()
        {
            if (IsTutorialActive())
            {
                attackUserControl.onNewAttack.AddListener(OnAttack);
                colliderRollInstruction.onTriggerEnter += OnTriggerRollInstruction;
                colliderPunchInstruction.onTriggerEnter += OnTriggerPunchInstruction;
            }
        }

        private bool IsTutorialActive()
        {
            var level = LevelProgressionSceneTraveler.LevelData;
            return DataManager.IsTutorialsEnabled() || level == null || (level.FirstDone && level.Attempts == 1);
        }

        public void OnTriggerRollInstruction()
        {          
            // Removed in OnRoll; since a ColliderTrigger fires once, the handler is added once.
            userControl.onRoll += OnRoll;
            rollInstruction.SetActive(true);
            // Stays hidden after the roll; only OnTriggerPunchInstruction shows it again.
            punchButton.SetActive(false);
            SlowdownTime();
            controlAnimatorSettings.resetBlocked = true;
            // Uses the punch filter, with targetForRoll as its target.
            filterDisplayer.ShowPunchFilter(golemTransform, targetForRoll);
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
            // Gated by the hint being active, so only a punch made while the hint shows closes it.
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
            // Without this removal, every later roll would call ResetTimeScale, even while another
            // hint has time slowed.
            userControl.onRoll -= OnRoll;
            filterDisplayer.Hide();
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
