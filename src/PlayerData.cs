using UnityEngine;

[System.Serializable]
public class PlayerData
{
    /// <summary>
    /// The initializer is always overwritten by the constructor; JsonUtility fills the fields from
    /// the file.
    /// </summary>
    public int health = 300;
    public int sword;
    public string scene;
    public float x;
    public float y;
    /// <summary>
    /// loaded marks that the saved position was already applied, so later scene loads do not
    /// teleport the player back.
    /// </summary>
    public bool loaded;
    public bool start;

    public PlayerData(int h, int s, string sc, float X, float Y, bool l, bool st)
    {
        health = h;
        sword = s;
        scene = sc;
        x = X;
        y = Y;
        loaded = l;
        start = st;
    }
}
