/*
 * Teaches the grab in level 1.5. When the tutorial is active, grab is locked at Start. The first
 * of several ColliderTriggers entered unlocks grab, slows time, blocks animator reset and shows
 * the grab hint. The next Grab attack closes the hint and restores time. Both branches of Awake
 * show the punch button.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
    public class Level1Dot5 : MonoBehaviour
    {
        public FilterDisplayer filterDisplayer;
        public Transform golemTransform;

        [Header("Buttons")]
        public GameObject punchButton;
      
        [Header("UserControl")]
        public CharacterAttackUserControl attackUserControl;
        public CharacterControlAnimatorSettings controlAnimatorSettings;
        
        [Header("Grab")]
        public GameObject grabInstruction;
        /// <summary>
        /// Several triggers share one handler; each ColliderTrigger disables itself after firing,
        /// and the two flags stop any other trigger from reopening the hint.
        /// </summary>
        public List<ColliderTrigger> colliderGrabInstruction;
        public Transform targetForGrab;

        /// <summary>
        /// True only while the hint is on screen; OnAttack acts only while it is set.
        /// </summary>
        private bool _isInTutorial;
        private bool _firstGrab = true;

        public void Awake()
        {
            if (IsTutorialActive())
            {
                attackUserControl.onNewAttack.AddListener(OnAttack);
                foreach (var item in colliderGrabInstruction)
                {
                    item.onTriggerEnter += OnTriggerGrabInstruction;
                }
                
                punchButton.SetActive(true);
            }
            else
            {
                punchButton.SetActive(true);
            }           
        }

        public void Start()
        {
            if (IsTutorialActive())
            {
                // Runs after Awake; this lock holds until OnTriggerGrabInstruction, the only place
                // in this class that unlocks grab.
                Player.Current.GolemConfig.grabAttack.unlocked = false;
            }
        }

        private bool IsTutorialActive()
        {
            var level = LevelProgressionSceneTraveler.LevelData;
            return DataManager.IsTutorialsEnabled() || level == null || (level.FirstDone && level.Attempts == 1);
        }

        private void OnTriggerGrabInstruction()
        {
            // The hint shows for the first grab trigger entered only.
            if (_isInTutorial || !_firstGrab)
            {
                return;
            }
            Player.Current.GolemConfig.grabAttack.unlocked = true;
            _isInTutorial = true;
            _firstGrab = false;
            filterDisplayer.ShowGrabFilter(golemTransform, targetForGrab);
            SlowdownTime();
            controlAnimatorSettings.resetBlocked = true;         
         
            grabInstruction.SetActive(true);
        }

        private void OnAttack(CharacterAttackUserControl.AttackInfo attack)
        {
            // A Grab attack outside the hint window is ignored because _isInTutorial is false.
            if (attack.attackData.inputName == "Grab" && _isInTutorial)
            {
                filterDisplayer.Hide();
                _isInTutorial = false;
                grabInstruction.SetActive(false);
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
