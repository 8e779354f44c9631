/*
 * Plays an AudioClip from a new GameObject with its own AudioSource. One-shot playback destroys
 * that object once the clip ends. Looping playback returns the source, and the caller must stop or
 * destroy it.
 */
using UnityEngine;

public class Aud : MonoBehaviour
{
    public static void Play2D(AudioClip clip, float volume)
    {
        Play2D(clip, volume, 1);
    }

    public static void Play2D(AudioClip clip, float volume, float pitch)
    {
        GameObject temporaryAudioHost = new GameObject("OneTimeSount");
        AudioSource audioSource = temporaryAudioHost.AddComponent<AudioSource>();

        audioSource.clip = clip;
        audioSource.volume = volume;
        audioSource.pitch = pitch;
        audioSource.Play();

        // Zero pitch is replaced only for the timer so the division stays finite; a 2-second clip
        // at pitch 2 is destroyed after 1 second.
        if (pitch == 0) pitch = 1;
        Destroy(temporaryAudioHost, clip.length/ pitch);
    }

    public static AudioSource CreateSource2D(AudioClip clip, float volume)
    {
        GameObject temporaryAudioHost = new GameObject("LoopAudio");//создаёт игровой объект.
        AudioSource audioSource = temporaryAudioHost.AddComponent<AudioSource>();//прикрепляет к нему звуковой источник.
        audioSource.clip = clip;
        audioSource.volume = volume;
        audioSource.loop = true;
        audioSource.Play();//запускает воспроизведение звуков.
         
        return audioSource;//возвращает этот источник.
    }
}
