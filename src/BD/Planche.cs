using System;
using UnityEngine;

namespace BD
{
    /// <summary>
    /// The comic page shown before a level: its first panel shows when enabled, each tap (touch or
    /// click) shows the next one, and the tap after the last panel raises OnEnd.
    /// </summary>
    public class Planche : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] m_Panels = new GameObject[0];

        public event Action OnEnd;

        private int m_ShownCount;
        private bool m_MouseDown;

        private void OnEnable()
        {
            for (int i = 0; i < m_Panels.Length; i++)
            {
                m_Panels[i].SetActive(false);
            }
            m_ShownCount = 0;
            m_MouseDown = Input.GetMouseButton(0);
            if (m_Panels.Length > 0)
            {
                ShowNext();
            }
        }

        private void Update()
        {
            bool tapped = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    tapped = true;
                }
            }
            bool mouseDown = Input.GetMouseButton(0);
            if (mouseDown && !m_MouseDown)
            {
                tapped = true;
            }
            m_MouseDown = mouseDown;

            if (tapped)
            {
                ShowNext();
            }
        }

        private void ShowNext()
        {
            if (m_ShownCount < m_Panels.Length)
            {
                m_Panels[m_ShownCount].SetActive(true);
                m_ShownCount++;
            }
            else
            {
                // Stops here, so later taps do not end the page again.
                enabled = false;
                if (OnEnd != null)
                {
                    OnEnd();
                }
            }
        }
    }
}
