using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CutScene
{
    public IEnumerator InitCutScene()
    {
        // LoadScene unloads the current scene, which would stop a coroutine started by an object
        // in it.
        SceneManager.LoadScene("InitCutScene");

        // The opening cutscene is held for a fixed 76 seconds before the first level loads.
        yield return new WaitForSeconds(76);

        SceneManager.LoadScene("Forest");
    }
}
