/*
 * Keeps the player's progress as JSON in PlayerData.data under the persistent data path.
 * SavePlayer and ResetData overwrite the whole file, and LoadPlayer reads it back.
 */
using UnityEngine;
using System.IO;

public class DataSaver
{
    public void SavePlayer(int health, int sword, string scene, float x, float y, bool loaded, bool start)
    {
        string path = Application.persistentDataPath + "/PlayerData.data";

        PlayerData data = new PlayerData(health, sword, scene, x, y, loaded, start);

        // WriteAllText replaces any earlier save rather than adding to it.
        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public PlayerData LoadPlayer()
    {
        string path = Application.persistentDataPath + "/PlayerData.data";
        if(File.Exists(path))
        {
            string json = File.ReadAllText(path);

            return JsonUtility.FromJson<PlayerData>(json);
        }
        else
        {
            Debug.LogError("Save file not found in " + path);
            // Null tells callers that no save exists; Menu.PlayGame checks for it before reading
            // any fields.
            return null;
        }
    }

    public void ResetData()
    {
        string path = Application.persistentDataPath + "/PlayerData.data";
        PlayerData data = new PlayerData(300, 0, "Forest", -105.25f, -9.28f, false, false);

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }
}
