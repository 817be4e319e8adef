/*
 * Declares a MonoBehaviour whose Start does nothing, so it adds no behaviour.
 */
using UnityEngine;

public class FMCInputOverride : MonoBehaviour
{
    private void Start()
    {
        
    }
}
