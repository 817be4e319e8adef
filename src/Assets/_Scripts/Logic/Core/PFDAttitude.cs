using UnityEngine;

/// <summary>
/// Unity adds a RectTransform when this is attached and blocks removing it.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class PFDAttitude : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        
    }
}
