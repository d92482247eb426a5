/*
 * At start, shows the equipped trinket's icon in a panel, or hides the panel when nothing is
 * equipped, and hides it again whenever the HideEquippedTrinket event fires. The listener is
 * registered in Awake, before Start runs, and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameEquippedTrinketDisplayer : MonoBehaviour
{
	[SerializeField]
	private GameObject m_TrinketPanel;
	[SerializeField]
	private Image m_TrinketIcon;

	private void Awake()
    {
		EventManager.StartListening(GameEventId.HideEquippedTrinket, OnHideEquippedTrinketEvent);
	}

	private void Start()
    {
		if (InventoryManager.instance.EquippedItem != null)
        {
			m_TrinketPanel.SetActive(true);
			m_TrinketIcon.sprite = InventoryManager.instance.EquippedItem.Sprite;
		}
        else
        {
			m_TrinketPanel.SetActive(false);
		}
	}

	private void OnHideEquippedTrinketEvent()
    {
		m_TrinketPanel.SetActive(false);
	}

	private void OnDestroy()
    {
		EventManager.StopListening(GameEventId.HideEquippedTrinket, OnHideEquippedTrinketEvent);
	}
}
