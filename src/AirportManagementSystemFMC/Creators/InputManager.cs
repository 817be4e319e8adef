/*
 * Checks every KeyCode value each frame while any key is held, then logs and records each newly
 * pressed key and broadcasts it with the current time through a static event; pressing H prints
 * the recorded history.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class InputManager : MonoBehaviour 
{
    public static event Action<KeyCode, float> OnKeyDown;
    public static List<string> inputHistory = new List<string>();

    public bool debugInputs = false;

    private void Update()
    {
        // Check for key press
        if (Input.anyKey)
        {
            // Get the key code
            foreach (KeyCode keyCode in Enum.GetValues(typeof(KeyCode)))
            {
                // If the key is pressed, call the appropriate function
                if (Input.GetKeyDown(keyCode))
                {
                    if(debugInputs) Debug.Log(string.Format("Key Pressed: {0}", keyCode));
                    // The key is recorded before the H check below, so the printed history already
                    // includes that H press.
                    inputHistory.Add(keyCode.ToString());
                    OnKeyDown?.Invoke(keyCode, Time.time);
                }
            }
        }

        if(Input.GetKeyDown(KeyCode.H))
        {
            Debug.Log("Input History: " + string.Join(", ", inputHistory.ToArray()));
        }
    }
}
