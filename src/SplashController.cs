/*
 * Shows a splash screen whose visible branding follows Util's three publish checks, then loads the
 * GeneratedMenu scene after a short pause.
 */
#region Using Directives
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
#endregion

public class SplashController : MonoBehaviour
{
    void Start()
    {
        string packageName = Application.identifier;
        bool IS_SOCCER_MANAGER = Util.IsSoccerManagerPublished();
        bool IS_GAME_LEVEL_ONE = Util.IsGameLevelOnePublished();
        bool IS_RUSSIA = Util.IsRussiaPublished();

        // Find returns null for missing or inactive objects, so these Canvas children must exist
        // and be active in the scene.
        GameObject.Find("Canvas/GameLevelOne").SetActive(IS_GAME_LEVEL_ONE);
        GameObject.Find("Canvas/SoccerManager").SetActive(IS_SOCCER_MANAGER);
        GameObject.Find("Canvas/ClashFootball").SetActive(IS_RUSSIA);
        // The flash effect appears only with the soccer manager branding.
        GameObject.Find("Canvas/ParticleFlash").SetActive(IS_SOCCER_MANAGER);

        // Started by name, so renaming LoadMainScene stops the scene change without a compile
        // error.
        StartCoroutine("LoadMainScene");
    }

    IEnumerator LoadMainScene()
    {
        // Waits 1.5 seconds of scaled time.
        yield return new WaitForSeconds(1.5f);

        SceneManager.LoadScene("GeneratedMenu");
    }
}
