/*
 * Handles the main and pause menus. Escape toggles the static GamePaused flag that PlayerMovement
 * reads, and the buttons start, save, quit or reset through DataSaver. PlayGame either plays the
 * opening cutscene for a new game or loads the saved scene. Each data.LoadPlayer call reads the
 * file again, so reads made after a SavePlayer see that save.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    DataSaver data = new DataSaver();
    CutScene cut = new CutScene();

    /// <summary>
    /// Static, so PlayerMovement can read it without a reference to this menu.
    /// </summary>
    public static bool GamePaused = false;
    public GameObject pauseUI;

    void Start()
    {
        //  Quality
        QualitySettings.SetQualityLevel(0);
    }

    void Update()
    {
        //  Pause Game & Resume
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(GamePaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    public void PlayGame()
    {
        //  No save file: LoadPlayer has logged it and the menu stays
        if (data.LoadPlayer() == null) return;

        //  Load initial player data
        data.SavePlayer(data.LoadPlayer().health, data.LoadPlayer().sword, data.LoadPlayer().scene, data.LoadPlayer().x, data.LoadPlayer().y, false, data.LoadPlayer().start);

        //  New game = !start
        if (!data.LoadPlayer().start)
        {
            // Setting start makes the next PlayGame skip the cutscene and load the saved scene.
            data.SavePlayer(data.LoadPlayer().health, data.LoadPlayer().sword, data.LoadPlayer().scene, data.LoadPlayer().x, data.LoadPlayer().y, false, true);
            // The coroutine belongs to this Menu, which the cutscene keeps until Forest loads.
            StartCoroutine(cut.InitCutScene(gameObject));
        }
        else if(data.LoadPlayer().start)
        {
            // Continues a game in the level recorded by the last save.
            SceneManager.LoadScene(data.LoadPlayer().scene);
        }
    }

    public void QuitGame()
    {
        //  Save player position
        data.SavePlayer(FindObjectOfType<PlayerMovement>().currentHealth, FindObjectOfType<PlayerMovement>().sword, SceneManager.GetActiveScene().name, FindObjectOfType<PlayerMovement>().transform.position.x, FindObjectOfType<PlayerMovement>().transform.position.y, false, data.LoadPlayer().start);

        //  Exit
        Application.Quit();
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void SetQuality(int quality)
    {
        QualitySettings.SetQualityLevel(quality);
    }
    
    public void SetFullscreen(bool fullscreen)
    {
        Screen.fullScreen = fullscreen;
    }

    public void Save()
    {
        // Records the current scene, position, health and sword count, and keeps the saved loaded
        // and start flags.
        data.SavePlayer(FindObjectOfType<PlayerMovement>().currentHealth, FindObjectOfType<PlayerMovement>().sword, SceneManager.GetActiveScene().name, FindObjectOfType<PlayerMovement>().transform.position.x, FindObjectOfType<PlayerMovement>().transform.position.y, data.LoadPlayer().loaded, data.LoadPlayer().start);
    }

    void Resume()
    {
        pauseUI.SetActive(false);
        Time.timeScale = 1f;
        AudioListener.volume = 1;
        GamePaused = false;
    }

    void Pause()
    {
        pauseUI.SetActive(true);
        // A timeScale of 0 freezes physics and scaled timers, and a zero AudioListener volume
        // mutes all audio; Resume sets both back to 1.
        Time.timeScale = 0f;
        AudioListener.volume = 0;
        GamePaused = true;
    }

    public void ResetData()
    {
        // Overwrites the save with a fresh game: 300 health, an empty sword bar, the Forest start
        // position, and start false so the cutscene plays.
        data.ResetData();
    }
}
