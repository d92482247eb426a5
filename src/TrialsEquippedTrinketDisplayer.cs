/*
 * Keeps the trinket panel hidden until a hide-equipped-trinket event arrives; then, if a trinket
 * is equipped, it shows the panel with that trinket's sprite and, when the level has not been
 * restarted, plays an animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrialsEquippedTrinketDisplayer : MonoBehaviour
{
    [SerializeField]
    private GameObject m_TrinketPanel;

    [SerializeField]
    private Image m_TrinketSlot;

    [SerializeField]
    private Image m_TrinketIcon;

    [SerializeField]
    private Animator m_Animator;

    private void Awake()
    {
        // Listening from Awake until OnDestroy keeps the subscription for the object's whole life,
        // including while it is inactive.
        EventManager.StartListening(GameEventId.HideEquippedTrinket, OnHideEquippedTrinketEvent);
    }

    private void Start()
    { 
        m_TrinketPanel.SetActive(false);
    }

    void OnHideEquippedTrinketEvent()
    {
        if(InventoryManager.instance.EquippedItem != null)
        {
            m_TrinketPanel.SetActive(true);
            m_TrinketIcon.sprite = InventoryManager.instance.EquippedItem.Sprite;

            if (MainMenu.LevelManager.Instance.NbRestart == 0)
            {
                m_Animator.SetTrigger("NoTrinketAllowed");
            }
        }
    }

    private void OnDestroy()
    {
        EventManager.StopListening(GameEventId.HideEquippedTrinket, OnHideEquippedTrinketEvent);
    }
}
