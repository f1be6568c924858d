/*
 * Buttons load scenes by build index 0, 1 or 2 or open the cross-promotion window, and when
 * crossBtn is assigned it stays hidden until the promotion has loaded.
 */
using UnityEngine;
using System.Collections;
using Velnotia;
using Velnotia.CrossPromo;
using System.Collections.Generic;

public class AdsTest : MonoBehaviour {


    public GameObject crossBtn;

    void Start()
    {
        if (crossBtn != null)
        {
            StartCoroutine(UpdateCrossBtn());
        }
    }



    public void TestScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }

    public void AdsScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(2);

    }

    public void Back()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }


    public void Clear()
    {

    }

    public void ShowPromoWindow(int hour = 0)
    {
        CrossPromoController.Instance.ShowPromoWindow();
    }

    /// <summary>
    /// Checks once per second and ends as soon as crossBtn is active, whether this loop or
    /// something else activated it; if the promotion never loads it keeps polling.
    /// </summary>
    IEnumerator UpdateCrossBtn()
    {
        while (!crossBtn.activeSelf)
        {
            if (CrossPromoController.Instance.CrossPromoLoaded())
            {
                crossBtn.SetActive(true);
            }
            yield return new WaitForSeconds(1);
        }

    }
    
}
