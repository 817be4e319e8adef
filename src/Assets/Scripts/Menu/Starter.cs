/*
 * Adds the UI and input managers to its object, then removes itself.
 */
using UnityEngine;

public class Starter : MonoBehaviour
{
    void Awake()
    {
        gameObject.AddComponent<UICanvasManager>();
        gameObject.AddComponent<InputManager>();
        Destroy(this);
    }

}
