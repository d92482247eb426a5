/*
 * Holds the data the menu camera reads per zone: two aspect-ratio points, an offset, an ambient
 * clip and a level requirement.
 */
using UnityEngine;

namespace MainMenu
{
    public class Zone : MonoBehaviour
    {
        public int levelRequired;
        public int zoneId;
        public Vector3 sixteenNine;
        public Vector3 fourThree;
        public Vector3 fourThreeOffset;

        public AudioClip ambientSound;
    }
}
