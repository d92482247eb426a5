/*
 * Shows the player's rage as a row of spheres, each standing for an equal share of the maximum
 * rage: full spheres are scaled to 1 and animated, the sphere holding the remainder is scaled by
 * its fraction, and the rest are scaled to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRageDisplayer : MonoBehaviour
{
    [System.Serializable]
    public struct RageItem
    {
        public Image rageSphere;
        public Animator animator;
        public Image flame;
    }

    public bool invisible;
    public RageItem[] rageItems;

    RageHolder _rage;
    float _ragePerItem;

    public void Awake()
    {
        if (invisible)
        {
            gameObject.SetActive(false);
        }
    }

	public void Start()
    {
        _rage = Player.Current.rageHolder;
        _rage.onRageChanged.AddListener(OnRageChanged);

        for (int i = 0; i < rageItems.Length; i++)
        {            
            rageItems[i].animator.SetBool("pulse", true);
        }

        // Example: a maxRage of 100 and four items give 25 per sphere.
        _ragePerItem = _rage.maxRage / rageItems.Length;
    }

    void OnRageChanged(float rage)
    {
        Show(rage);
    }

    void Show(float rage)
    {        
        // With 25 per sphere, a rage of 60 gives 2: spheres 0 and 1 are full, sphere 2 is inside
        // its range with scale (60 - 50) / 25 = 0.4, and sphere 3 is scaled to 0; only the two
        // full spheres get a lit flame and pulse.
        var filled = Mathf.FloorToInt( rage / _ragePerItem);

        for (int i = 0; i < rageItems.Length; i++)
        {
            if(rage >= _ragePerItem * (i + 1))
            {
                rageItems[i].animator.enabled = true;
                rageItems[i].rageSphere.rectTransform.localScale = Vector3.one;
            }
            else if(rage < _ragePerItem * (i + 1) && rage >= _ragePerItem * i)
            {
                rageItems[i].animator.enabled = false;
                float subRage = (rage - (_ragePerItem * i)) / _ragePerItem;
                rageItems[i].rageSphere.rectTransform.localScale = new Vector3(subRage, subRage, subRage);
            }
            else
            {
                rageItems[i].animator.enabled = false;
                rageItems[i].rageSphere.rectTransform.localScale = Vector3.zero;
            }

            var show = i < filled;
            rageItems[i].flame.enabled = show;

            if (rageItems[i].animator.isInitialized)
            {
                rageItems[i].animator.SetBool("pulse", show);
            }
        }
    }

    public void OnDestroy()
    {
        if (_rage != null)
        {
            _rage.onRageChanged.RemoveListener(OnRageChanged);
        }
    }
}
