using UnityEngine;

public class AircraftEngineSounds : MonoBehaviour
{
    [SerializeField] private AudioClip _engineLoop;
    [SerializeField] private AudioSource _LEFT_ENG_SRC;
    [SerializeField] private AudioSource _RIGHT_ENG_SRC;
    // pitch is what will change the engine sound's revving up, rising the pitch increses the playback speed and thus, the sound becomes "higher type".
    [SerializeField] private float _idlePitch = 1f;
    [SerializeField] private float _togaPitch = 3f;
    
    void Awake()
    {
        _LEFT_ENG_SRC.clip = _engineLoop;
        _RIGHT_ENG_SRC.clip = _engineLoop;
    }

    void Start()
    {
        _LEFT_ENG_SRC.Play();
        _RIGHT_ENG_SRC.Play();
    }

    public void UpdateEnginesPitch(float target_percentage01)
    {
        float pitchDelta = (_togaPitch - _idlePitch) * target_percentage01;
        float finalPitch = _idlePitch + pitchDelta;

        _LEFT_ENG_SRC.pitch = finalPitch;
        _RIGHT_ENG_SRC.pitch = finalPitch;
    }
}
