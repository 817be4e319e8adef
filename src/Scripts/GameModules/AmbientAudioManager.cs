/*
 * Mutes or unmutes the ambient audio source whenever the quickbar audio button event fires, and
 * swaps the button image between the default and muted icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmbientAudioManager : MonoBehaviour
{
    [SerializeField] private AudioSource ambientAudioSource;
    [SerializeField] private Sprite defaultIcon, mutedIcon;
    [SerializeField] private Image image;

    private Sprite GetSpriteForMuteState(bool muted)
        {
            return muted switch
            {
                true => mutedIcon,
                _ => defaultIcon
            };
        }

    void Start()
    {
        // Subscribed here and removed in OnDestroy, so a destroyed manager is no longer called by
        // the static event.
        UIQuickbarAudioButton.OnQuickbarAudioClicked += ToggleAmbientAudioMute;
    }

    void OnDestroy()
    {
        UIQuickbarAudioButton.OnQuickbarAudioClicked -= ToggleAmbientAudioMute;
    }

    protected virtual void ToggleAudioMute(AudioSource audioSource, bool state)
    {
        audioSource.mute = state;
    }

    protected virtual void ToggleAmbientAudioMute(bool muted)
    {
        ambientAudioSource.mute = muted;
        // Also disables the source, so unmuting re-enables it as well as clearing mute.
        ambientAudioSource.enabled = !muted;
        image.sprite = GetSpriteForMuteState(muted);
    }
}
