/*
 * Runs a two-stage intro. Start hides the listed UI, freezes time and plays the newAttack sequence
 * parented under the golem. When that sequence ends, NewAttackEnd restores the UI and plays
 * a321GO, whose end unfreezes time and re-enables the pause button and animator reset.
 */
using System.Collections.Generic;
using UnityEngine;


public class SceneStartLevel10 : MonoBehaviour
{
    public a321GO a321GO;
    public a321GO newAttack;
    public GameObject golem;
    public CharacterControlAnimatorSettings characterControlAnimatorSettings;
    public List<GameObject> elementsToHide;
    public GameObject pauseButton;

    public void Start()
    {
        foreach (var elementToHide in elementsToHide)
        {
            elementToHide.gameObject.SetActive(false);
        }

        pauseButton.gameObject.SetActive(false);
        characterControlAnimatorSettings.resetBlocked = true;
        // With timeScale at 0, scaled waits stop; a321GO waits with WaitForSecondsRealtime, so
        // both sequences still advance.
        Time.timeScale = 0;
        newAttack.gameObject.SetActive(true);
        // Passing false keeps the local transform, so the object is placed relative to the golem.
        newAttack.transform.SetParent(golem.transform, false);

        newAttack.OnEnd.AddListener(() =>
       {      
            NewAttackEnd();     
       });
    }

    private void NewAttackEnd()
    {
        newAttack.gameObject.SetActive(false);

        foreach (var elementToHide in elementsToHide)
        {
            elementToHide.gameObject.SetActive(true);
        }

        a321GO.gameObject.SetActive(true);
        // This listener is the only place that undoes the freeze set in Start.
        a321GO.OnEnd.AddListener(()=> 
        {
            a321GO.gameObject.SetActive(false);
            pauseButton.gameObject.SetActive(true);
            Time.timeScale = 1;
            characterControlAnimatorSettings.resetBlocked = false;
        });   
    }
}
