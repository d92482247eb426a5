/*
 * Inspector data for one main-menu level: ids, gold medal requirement, name key, scene, three star
 * time thresholds and UI references.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace MainMenu
{
    public class Level : MonoBehaviour
    {
        public int levelId;
        public int zoneId;
        /// <summary>
        /// FormerlySerializedAs keeps values that scenes and prefabs saved under the old field
        /// name.
        /// </summary>
        [FormerlySerializedAs("requiredSilverMedalCount")] public int requiredGoldMedalCount;
        public string levelNameKey;
        public string sceneName;

        public float timeOneStar;
        public float timeTwoStar;
        public float timeThreeStar;

        public Image medal;
        public Image diamond;
        public WalkingGolemPath walkingGolemPath;

        public bool rateUs;
    }
}
