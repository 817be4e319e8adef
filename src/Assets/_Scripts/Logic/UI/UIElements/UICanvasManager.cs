/*
 * Routes InputManager key presses to the shared static canvas list, toggling every canvas whose
 * keybind matches, so duplicates all toggle.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICanvasManager : MonoBehaviour
{
    public static List<UICanvas> globalCanvaslist = new List<UICanvas>();

    void Start()
    {
        // Unsubscribed in OnDestroy so the static event keeps no destroyed handler.
        InputManager.OnKeyDown += OnKeyDown;
    }
    void OnDestroy()
    {
        InputManager.OnKeyDown -= OnKeyDown;
    }

    void OnKeyDown(KeyCode key, float _time)
    {
        foreach(UICanvas _canvas in globalCanvaslist)
        {
            if (_canvas.GetKeybind() == key)
            {
                _canvas.ToggleCanvas();
            }
        }
    }
}
