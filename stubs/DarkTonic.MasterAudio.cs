// Stands in for Dark Tonic's MasterAudio: plays nothing; each sound the game plays is written to the log.
using System;
using UnityEngine;

namespace DarkTonic.MasterAudio;

public class MasterAudio : MonoBehaviour
{
    static MasterAudio live;
    public static bool IsWarming; // the plugin warms up inside its Awake, so this is never seen true
    public static float MasterVolumeLevel = 1, PlaylistMasterVolume = 1;

    public static MasterAudio SafeInstance => live;

    // The game loads the musicsfx scene once, so the audio object persists between scenes.
    void Awake()
    {
        live = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void PlaySound(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0) => Console.WriteLine("sound " + sType);

    // Nothing plays, so there is nothing to stop.
    public static void StopAllOfSound(string sType) { }

    public static void StopAllPlaylists() { }
}
