/*
 * Builds one AudioSource per configured Sound on wake and plays them by name for the other
 * scripts, which find this manager with FindObjectOfType.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public Sound[] soundList;

    void Awake()
    {
        foreach (Sound s in soundList)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.sound;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
        }
    }

    public void Play(string name)
    {
        // Array.Find returns the first Sound whose name matches exactly.
        Sound s = System.Array.Find(soundList, sound => sound.name == name);
        s.source.Play();
    }
}
