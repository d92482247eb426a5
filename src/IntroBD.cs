/*
 * On Awake, hides the Level object and shows the Bd object, then swaps them back when the Planche
 * raises OnEnd.
 */
using UnityEngine;

public class IntroBD : MonoBehaviour
{
    public GameObject Level;
    public GameObject Bd;

    public BD.Planche Planche;

    public void Awake()
    {
        Level.SetActive(false);
        Bd.SetActive(true);

        Planche.OnEnd += Planche_OnEnd;
    }

    public void Planche_OnEnd()
    {
        Level.SetActive(true);
        Bd.SetActive(false);
    }
}
