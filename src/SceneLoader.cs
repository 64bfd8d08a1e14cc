/*
 * Trigger zone that saves the player's state under the active scene name and then loads the scene
 * set in the inspector.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public string scene;
    DataSaver data = new DataSaver();

    public void OnTriggerEnter2D(Collider2D other)
    {
        // !other.isTrigger keeps the player's trigger colliders from starting a load.
        if (other.CompareTag("Player") && !other.isTrigger)
        {
            //  Save player position
            data.SavePlayer(FindObjectOfType<PlayerMovement>().currentHealth, FindObjectOfType<PlayerMovement>().sword, SceneManager.GetActiveScene().name ,FindObjectOfType<PlayerMovement>().transform.position.x, FindObjectOfType<PlayerMovement>().transform.position.y, data.LoadPlayer().loaded, data.LoadPlayer().start) ;

            SceneManager.LoadScene(scene);
        }
    }
}
