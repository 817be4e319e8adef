/*
 * Plays FMC key clicks: a down click when any FMCUIButton raises its static pressed event, and an
 * up click on every left mouse release. Each click has its own AudioSource and a random pitch that
 * is never below normal.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class FMCInputAudio : MonoBehaviour
{
    [SerializeField]
    private AudioMixerGroup FMCAudioMixer;
    [SerializeField]
    private AudioClip _buttonDownClip;
    [SerializeField]
    private AudioClip _buttonUpClip;
    [SerializeField]
    private AudioSource _inputAudioSource_dn;
    [SerializeField]
    private AudioSource _inputAudioSource_up;
    [SerializeField]
    private float maxPitchVariation01 = 0.25f;

    /// <summary>
    /// Adds two new AudioSources to the mixer group, replacing any set in the inspector. With
    /// separate sources, an up click does not cut off a down click that is still playing.
    /// </summary>
    private void Awake()
    {
        _inputAudioSource_dn = gameObject.AddComponent<AudioSource>();
        _inputAudioSource_up = gameObject.AddComponent<AudioSource>();
        _inputAudioSource_dn.outputAudioMixerGroup = FMCAudioMixer;
        _inputAudioSource_up.outputAudioMixerGroup = FMCAudioMixer;
    }

    private void Start()
    {
        FMCUIButton.OnFMCUIButtonPressed += PlayClickAudioOnFMCUIPress;
    }
    private void OnDestroy() { FMCUIButton.OnFMCUIButtonPressed -= PlayClickAudioOnFMCUIPress; }

    private void Update()
    {
        // Runs on any left mouse release, on a UI button or not.
        if (Input.GetMouseButtonUp(0))
        {
            PlayButtonMouseUp();
        }
    }
    protected virtual void PlayButtonMouseDown()
    {
        RandomizeClickPitch(_inputAudioSource_dn);
        _inputAudioSource_dn.clip = _buttonDownClip;
        _inputAudioSource_dn.Play();
    }

    protected virtual void PlayButtonMouseUp()
    {
        RandomizeClickPitch(_inputAudioSource_up);
        _inputAudioSource_up.clip = _buttonUpClip;
        _inputAudioSource_up.Play();
    }
    protected virtual void PlayClickAudioOnFMCUIPress(FMCUIButton _btn)
    {
        PlayButtonMouseDown();
    }

    protected virtual void RandomizeClickPitch(AudioSource src)
    {
        // Pitch is drawn from 1 up to 1 plus the absolute variation, so 0.25 gives 1.0 to 1.25,
        // and a negative setting still only raises pitch.
        src.pitch = UnityEngine.Random.Range(1f, 1f + Mathf.Abs(maxPitchVariation01));
    }
}
