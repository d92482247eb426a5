/*
 * Moves the main-menu camera between an ordered list of zones in response to one-finger swipes. On
 * Start it restores the zone index saved in DataManager, and it writes the index back on each
 * swipe transition. A zone change only swaps the target zone; LateUpdate eases the camera toward
 * that target every frame, or snaps it to the target plus the shake offset while the shake
 * animation plays. Each zone's position is blended between its two aspect-ratio points using the
 * camera's aspect ratio. Zone changes also refresh the medal counter and the ambient sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MainMenu
{
    [RequireComponent(typeof(Camera))]
    public class MainMenuCamera : MonoBehaviour
    {
        /// <summary>
        /// Ordered zones; a swipe moves only one index up or down. CurrentZoneId reports the zone's
        /// zoneId, not this index.
        /// </summary>
        public List<Zone> zonesPoints;
	    public Vector3 offset;
        /// <summary>
        /// Largest angle, in degrees, between the swipe and the direction to a neighbour zone that
        /// still selects that neighbour.
        /// </summary>
        public float maxAngle;
        public float transitionSpeed;
        /// <summary>
        /// Minimum swipe length in screen pixels; shorter releases do nothing.
        /// </summary>
        public float requiredDeltaDistance;

        public LevelManager levelManager;
        public GameObject settingsPanel;
        public MainMenuCameraShake shake;

        public MedalCountDisplay medalCountDisplay;

	    public AudioSource ambientSoundPlayer;

        public int CurrentZoneId
        {
            get
            {
                return _currentZonePoint.zoneId;
            }
        }

        private int _currentZoneIndex;
        private Zone _currentZonePoint;

        /// <summary>
        /// -1 means no finger is tracked, so only one swipe is followed at a time.
        /// </summary>
        private int m_CurrentFingerId = -1;
        private Vector2 _startSwipePosition;
        private Vector3 _velocity;

        /// <summary>
        /// Aspect ratios at which a zone's fourThree point or its sixteenNine point is used in
        /// full.
        /// </summary>
        const float sixteenNine = 2.1653f;
        const float fourThree = 1.333333f;

        private Camera _camera;

        public void Awake()
        {
            _camera = Camera.main;
        }

        public void Start()
        {
            SetCurrentZone(DataManager.GetActiveZone());
        }

        /// <summary>
        /// Places the camera on a zone at once, without easing, without checking levelRequired and
        /// without saving the index; Start uses it to restore the saved zone.
        /// </summary>
        public void SetCurrentZone(int zone)
        {
            _currentZoneIndex = zone;
            _currentZonePoint = zonesPoints[_currentZoneIndex];

            transform.position = CalculateZonePosition(_currentZonePoint) + offset;

            medalCountDisplay.UpdateCount(_currentZonePoint.zoneId, true);

            RefreshAmbientSound();
        }

	    private void RefreshAmbientSound()
	    {
		    // Leaves the source alone when the new zone's clip has the same name, so zones that
		    // share an ambience don't restart it; otherwise the new clip, even a null one, is
		    // assigned and played.
		    if (ambientSoundPlayer.clip != null &&
			    zonesPoints[_currentZoneIndex].ambientSound != null &&
                ambientSoundPlayer.clip.name == zonesPoints[_currentZoneIndex].ambientSound.name)
		    {
			    return;
		    }

		    ambientSoundPlayer.clip = zonesPoints[_currentZoneIndex].ambientSound;
		    ambientSoundPlayer.Play();
	    }

        private Vector3 CalculateZonePosition(Zone zone)
        {
            const float k_thresholdRange = sixteenNine - fourThree;
            // Example: an aspect of 1.333333 gives 0, and an aspect near 1.749 gives about 0.5;
            // Vector3.Lerp clamps, so wider or narrower screens use the end points.
            float aspectBlend = (_camera.aspect - fourThree) / k_thresholdRange;

            Vector3 zonePoint = Vector3.Lerp(zone.fourThree, zone.sixteenNine, aspectBlend);
            // fourThreeOffset applies in full at blend 0 and fades to nothing at blend 1.
            Vector3 zoneOffset = Vector3.Lerp(zone.fourThreeOffset, Vector3.zero, aspectBlend);

            return zonePoint + zoneOffset;
        }

        public void Update()
        {
            if(Input.touchCount == 0)
            {
                return;
            }

            Touch touch = Input.GetTouch(0);

            // A touch over UI is skipped entirely, so a swipe that starts on a button is never
            // tracked.
            bool isPointerOverUI = EventSystem.current.IsPointerOverGameObject(touch.fingerId);
            if (isPointerOverUI)
            {
                return;
            }

            if (touch.phase == TouchPhase.Began)
            {
                if (m_CurrentFingerId == -1)
                {
                    m_CurrentFingerId = touch.fingerId;
                    _startSwipePosition = touch.position;
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (touch.fingerId == m_CurrentFingerId)
                {
                    // The tracked finger is released on Ended and Canceled, so the next swipe
                    // starts where its finger lands.
                    m_CurrentFingerId = -1;

                    var currentPosition = CalculateZonePosition(_currentZonePoint);
                    // The swipe counts only once the camera sits within 8 units of its target and
                    // neither the level panel nor the settings panel is open, so swipes can't
                    // chain mid-transition.
                    if(Vector3.Distance(transform.position, currentPosition + offset) > 8 || levelManager.levelPanel.gameObject.activeInHierarchy || settingsPanel.activeInHierarchy)
                    {
                        return;
                    }

                    float swipeDistance = (touch.position - _startSwipePosition).magnitude;
                    if(swipeDistance < requiredDeltaDistance)
                    {
                        return;
                    }

                    // swipeDir runs from the release point back to the start, opposite to the
                    // finger's motion.
                    float y = _startSwipePosition.y - touch.position.y;
                    float x = _startSwipePosition.x - touch.position.x;
                    Vector2 swipeDir = new Vector2(x, y);

                    // float.MaxValue marks a missing neighbour, so that side can never fall under
                    // maxAngle.
                    float angleNext = float.MaxValue;
                    if (_currentZoneIndex != zonesPoints.Count - 1)
                    {
                        var targetPositionNext = CalculateZonePosition(zonesPoints[_currentZoneIndex + 1]);

                        Vector3 deltaVecNext = targetPositionNext - currentPosition;
                        // Only the x and y of the world-space delta count; Vector2.Angle returns 0
                        // to 180 degrees.
                        angleNext = Vector2.Angle(deltaVecNext, swipeDir);
                    }

                    float anglePrevious = float.MaxValue;
                    if (_currentZoneIndex != 1)
                    {
                        var targetPositionPrevious = CalculateZonePosition(zonesPoints[_currentZoneIndex - 1]);

                        Vector3 deltaVecPrevious = targetPositionPrevious - currentPosition;
                        anglePrevious = Vector2.Angle(deltaVecPrevious, swipeDir);
                    }

                    float minAngle = Mathf.Min(angleNext, anglePrevious);
                    if(minAngle < maxAngle)
                    {
                        // Example: angleNext 20, anglePrevious 150 and maxAngle 45 select the next
                        // zone; on a tie the next zone wins because it is tested first.
                        if(minAngle == angleNext)
                        {
                            StartTransitionNext();
                        }
                        else if (minAngle == anglePrevious)
                        {
                            StartTransitionPrevious();
                        }
                    }
                }
            }
        }

        public void LateUpdate()
        {
            var currentPosition = CalculateZonePosition(_currentZonePoint);
            if (shake.IsPlaying)
            {
                // While the shake plays, the shake object's local x and z offset the target and
                // the camera snaps there with no easing.
                currentPosition.x += shake.transform.localPosition.x;
                currentPosition.z += shake.transform.localPosition.z;
                transform.position = currentPosition + offset;
            }
            else
            {
                if (transform.position != currentPosition + offset)
                {
                    transform.position = Vector3.SmoothDamp(transform.position, currentPosition + offset, ref _velocity, transitionSpeed * Time.deltaTime);
                }
            }
        }

        void OnDisable()
        {
            // Persists DataManager's state whenever this component is disabled or destroyed.
            DataManager.Save();
        }

        void StartTransitionNext()
        {
            var nextZone = zonesPoints[_currentZoneIndex + 1];
            // A forward move needs the highest reached level to meet the next zone's
            // levelRequired; otherwise the swipe is dropped. After a move, LateUpdate eases the
            // camera over.
            if (levelManager.LevelMax >= nextZone.levelRequired)
            {
                _currentZoneIndex++;
                _currentZonePoint = zonesPoints[_currentZoneIndex];

                DataManager.SetActiveZone(_currentZoneIndex);

                medalCountDisplay.UpdateCount(_currentZonePoint.zoneId, true);

                RefreshAmbientSound();
            }
        }

        void StartTransitionPrevious()
        {
            // A backward move has no level requirement.
            _currentZoneIndex--;
            _currentZonePoint = zonesPoints[_currentZoneIndex];
            DataManager.SetActiveZone(_currentZoneIndex);

            medalCountDisplay.UpdateCount(_currentZonePoint.zoneId, true);

            RefreshAmbientSound();
        }
    }
}
