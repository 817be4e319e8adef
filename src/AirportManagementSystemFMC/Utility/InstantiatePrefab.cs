/*
 * Empty component: Start and Update have no body.
 */
using UnityEngine;

public class InstantiatePrefab : MonoBehaviour
{
    void Start()
    {
        
    }
    

    void Update()
    {
        
    }
}
