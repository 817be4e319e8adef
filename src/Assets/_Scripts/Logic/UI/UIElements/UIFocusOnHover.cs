/*
 * Declares a component whose Start and Update run no code.
 */
using UnityEngine;

public class UIFocusOnHover : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
