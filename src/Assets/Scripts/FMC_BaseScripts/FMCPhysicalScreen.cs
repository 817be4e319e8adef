/*
 * Publishes the last-woken screen as the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class FMCPhysicalScreen : MonoBehaviour
{
    public static FMCPhysicalScreen Instance;

    private void Awake()
    {
        Instance = this;
    }
}
