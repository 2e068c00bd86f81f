/*
 * On start, initializes the audio manager, loads clips from the music and sound-effect folders,
 * then starts the BossFight music.
 */
using UnityEngine;

public class CConfig : MonoBehaviour 
{
    void Start()
    {
        CAudioManager.Init();
        CAudioManager.Instance.LoadAudioClip(
            "Audios/Musics",
            "Audios/SoundFXs"
        );
        CAudioManager.Instance.PlayMusic("BossFight", true);
    }

    void OnApplicationQuit()
    {
    }
}
