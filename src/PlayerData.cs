/*
 * Serializable record of one save, which DataSaver writes and reads as JSON. loaded marks that the
 * saved position has already been applied, and start marks that the opening cutscene has been
 * started.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    public int health = 300;
    public int sword;
    public string scene;
    public float x;
    public float y;
    public bool loaded;
    public bool start;

    public PlayerData(int health, int sword, string scene, float x, float y, bool loaded, bool start)
    {
        this.health = health;
        this.sword = sword;
        this.scene = scene;
        this.x = x;
        this.y = y;
        this.loaded = loaded;
        this.start = start;
    }
}
