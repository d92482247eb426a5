/*
 * Inspector data only, with no behavior: a logo sprite, a root object, a version string, and
 * prefabs paired with a name and directory path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneSetup : MonoBehaviour
{
    [Serializable]
    public class PrefabItem
    {
        public GameObject prefab;
        public string name = string.Empty;
        public string dirPath = string.Empty;
    }

    public Sprite versionLogo;
    public GameObject rootHierarchy;
    public string version = "1.0";
    public List<PrefabItem> prefabItems = new List<PrefabItem>();
}
