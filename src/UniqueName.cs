/*
 * In Awake, appends "_" and the instance ID to the object's name, so copies of one prefab get
 * distinct names.
 */
using UnityEngine;

public class UniqueName : MonoBehaviour
{
    private void Awake()
    {
        name = name + '_' + GetInstanceID();
    }
}
