using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CutScene
{
    public IEnumerator InitCutScene(GameObject menu)
    {
        // LoadScene unloads the current scene and stops the coroutines of its objects, so the menu
        // running this one is kept until the first level has loaded.
        Object.DontDestroyOnLoad(menu);
        SceneManager.LoadScene("InitCutScene");

        // The opening cutscene is held for a fixed 76 seconds before the first level loads.
        yield return new WaitForSeconds(76);

        SceneManager.LoadScene("Forest");
        Object.Destroy(menu);
    }
}
