/*
 * Holds the engine loop, roar and ambience clips as an asset made from the editor's Create menu.
 * The getters return the serialized references, so every caller shares the same ambience array.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Engine Audio Profile", menuName = "Aircraft/Engine Audio Profile")]
public class AircraftEngineAudioProfile : ScriptableObject
{
    [SerializeField] private AudioClip engine_loop;
    [SerializeField] private AudioClip engine_roar;
    [SerializeField] private AudioClip[] engine_ambience;

    public AudioClip GetEngineLoop()
    {
        return this.engine_loop;
    }

    public AudioClip GetEngineRoar()
    {
        return this.engine_roar;
    }

    public AudioClip[] GetEngineAmbience()
    {
        return this.engine_ambience;
    }
}
