/*
 * Lets the player restart from the last save by pressing Enter on the death screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathScene : MonoBehaviour
{
    DataSaver data = new DataSaver();

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Return))
        {
            SceneManager.LoadScene(data.LoadPlayer().scene);
            // Clearing loaded makes PlayerMovement.Start put the player at the saved x and y.
            data.SavePlayer(data.LoadPlayer().health, data.LoadPlayer().sword, data.LoadPlayer().scene, data.LoadPlayer().x, data.LoadPlayer().y, false, data.LoadPlayer().start);
        }
    }
}
