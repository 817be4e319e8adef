/*
 * Exposes the most recently awakened NavigationCenter through the static instance field.
 */
using UnityEngine;

public class NavigationCenter : MonoBehaviour
{
    public static NavigationCenter instance;

    private void Awake()
    {
        instance = this;
    }
}
