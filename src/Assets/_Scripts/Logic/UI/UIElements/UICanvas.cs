/*
 * Wraps a Canvas that registers itself in UICanvasManager.globalCanvaslist for its lifetime and
 * can be shown, hidden or flipped, and exposes a configured key binding.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class UICanvas : MonoBehaviour
{
    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private KeyCode keybind = KeyCode.None;
    public Canvas GetCanvas()
    {
        return _canvas;
    }
    public KeyCode GetKeybind()
    {
        return keybind;
    }
    void Awake()
    {
        // Awake both caches the canvas and registers, so the list holds this component from Awake
        // until OnDestroy removes it.
        _canvas = GetComponent<Canvas>();
        UICanvasManager.globalCanvaslist.Add(this);
    }
    void OnDestroy()
    {
        UICanvasManager.globalCanvaslist.Remove(this);
    }

    protected virtual void Update()
    {
        
    }

    public void ToggleCanvas()
    {
        _canvas.enabled = !_canvas.enabled;
    }

    public void ToggleCanvas(bool visible)
    {
        _canvas.enabled = visible;
    }
}
