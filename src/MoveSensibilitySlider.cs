/*
 * Mirrors a slider and the "Sensibility" player preference: Awake loads the stored value,
 * defaulting to 0.5, and each later slider change saves it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveSensibilitySlider : MonoBehaviour
{
    [SerializeField]
    private Slider m_Slider;

    [Header("Debug")]
    [SerializeField]
    private Text m_ValueText;

    [SerializeField]
    private Text m_PlatformType;

    [SerializeField]
    private bool m_ShowDebug;

    public void Awake()
    {
        m_Slider.value = PlayerPrefs.GetFloat("Sensibility", 0.5f);
        // Listening only after the load keeps that first assignment from being saved back.
        m_Slider.onValueChanged.AddListener(OnValueChanged);

        if (m_ShowDebug)
        {
            m_PlatformType.text = DeviceUtil.IsTablet() ? "Tablet" : "Mobile";
        }
    }

    public void OnValueChanged(float value)
    {
        PlayerPrefs.SetFloat("Sensibility", value);

        if (m_ShowDebug)
        {
            m_ValueText.text = value.ToString();
        }
    }
}
