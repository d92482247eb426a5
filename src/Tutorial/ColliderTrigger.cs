using System;
using UnityEngine;

namespace Tutorial
{
    public class ColliderTrigger : MonoBehaviour
    {

        public event Action onTriggerEnter;
        /// <summary>
        /// Fires only for colliders tagged Player, only when there is a subscriber, and once.
        /// </summary>
        public void OnTriggerEnter(Collider other)
        {
            // OnTriggerEnter still reaches a disabled component, so the check is made here.
            if (enabled && other.CompareTag("Player"))
            {
                if (onTriggerEnter != null)
                {
                    onTriggerEnter();
                    enabled = false;
                }
            }
        }   
    }
}
