/*
 * In Awake, resets this object's scale to one and instantiates each listed prefab under
 * targetParent.
 */
using UnityEngine;

public class SpawnOnAwake : MonoBehaviour
{
    #region Inspector
    [SerializeField]
    private Transform targetParent;
    [SerializeField]
    private GameObject[] objects;
    #endregion

    #region Unity methods
    private void Awake()
    {
        transform.localScale = Vector3.one;

        for (int i = 0; i < objects.Length; i++)
        {
            Spawn(objects[i]);
        }
    }
    #endregion

    public void Spawn(GameObject aObject)
    {
        // Passing false keeps the prefab's local values; the local position is then zeroed, so
        // each clone sits at the parent's origin.
        GameObject clone = Instantiate(aObject, targetParent, false);
        Transform cloneTransform = clone.transform;
        cloneTransform.localPosition = Vector3.zero;
    }
}
