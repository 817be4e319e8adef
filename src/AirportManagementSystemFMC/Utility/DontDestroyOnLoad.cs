/*
 * Keeps its object alive across scene loads and tracks each live instance in a static list until
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    private void Awake()
    {
        instances.Add(this);
        
        DontDestroyOnLoad(this);
        
    }
    
    private static List<DontDestroyOnLoad> instances = new List<DontDestroyOnLoad>();
    
    void OnDestroy () {
        instances.Remove(this);
    }
}
