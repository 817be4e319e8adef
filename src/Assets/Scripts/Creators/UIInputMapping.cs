/*
 * Flips the assigned Behaviour's enabled state when any of the configured keys is pressed.
 */
using UnityEngine;

public class UIInputMapping : MonoBehaviour
{
    [SerializeField] KeyCode[] keys;
    [SerializeField] Behaviour component;
    

    void Start()
    {
        
    }
    void Update()
    {
        if(Input.anyKeyDown)
        {
            // Check if the key is the one we're looking for
            foreach(KeyCode keyCode in keys) {
                if (Input.GetKeyDown(keyCode))
                {
                    component.enabled = !component.enabled;
                    // Stopping at the first match means several listed keys pressed together
                    // toggle once, not repeatedly.
                    break;
                }
            }
            
        }
    }
}
