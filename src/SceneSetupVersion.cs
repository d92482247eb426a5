/*
 * Holds a version string and a logo in serialized fields, exposes both read-only, and overwrites
 * both from a SceneSetup when SetVersion is called.
 */
using UnityEngine;

public class SceneSetupVersion : MonoBehaviour
{
    [SerializeField] Sprite versionLogo;
    [SerializeField] string version = "???";

    public string Version { get { return version; } }
    public Sprite VersionLogo { get { return versionLogo; } }

    public void SetVersion(SceneSetup sceneSetup)
    {
        version = sceneSetup.version;
        versionLogo = sceneSetup.versionLogo;
    }
}
