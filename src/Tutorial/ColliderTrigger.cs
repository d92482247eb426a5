using System;
using UnityEngine;

namespace Tutorial
{
    public class ColliderTrigger : MonoBehaviour
    {

        public event Action onTriggerEnter;
        /// <summary>
        /// Fires only for colliders tagged Player and only when there is a subscriber.
        /// </summary>
        public void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                if (onTriggerEnter != null)
                {
                    onTriggerEnter();
                    // Disabling the component does not stop OnTriggerEnter from being called, so
                    // repeat entries can still raise the event. Handlers guard with their own
                    // flags.
                    enabled = false;
                }
            }
        }   
    }
}
