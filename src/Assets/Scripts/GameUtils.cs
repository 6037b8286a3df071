/*
 * Restarts an audio source on a new clip from the beginning, cutting off any sound already
 * playing.
 */
using UnityEngine;

public class GameUtils : MonoBehaviour
{
    public static void playSound(AudioClip clip, AudioSource audioPlayer) {
        audioPlayer.Stop();
        audioPlayer.clip = clip;
        audioPlayer.loop = false;
        audioPlayer.time = 0;
        audioPlayer.Play();
    }
}
