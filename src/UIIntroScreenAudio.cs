/*
 * Puts a chosen clip from a serialized list on one audio source and plays it from the start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIIntroScreenAudio : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip[] audioClips;

    public void PlayAudioAtIndex(int index)
    {
        audioSource.clip = audioClips[index];
        audioSource.Play();
    }
}
