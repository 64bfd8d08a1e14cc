/*
 * Waits three seconds and then opens the DeathScreen scene; a MonoBehaviour must run it as a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Death
{
    public bool dead;

    public IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(3);

        SceneManager.LoadScene("DeathScreen");
    }
}
