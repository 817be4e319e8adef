/*
 * Keeps one static GameManager: a later copy destroys this component in Awake, and the reference
 * clears only when the registered instance is destroyed.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    private void Awake()
    {
        if (instance != null)
        {
            Debug.Log("Detected multiple instances of game manager - destroyed the duplicate.");
            Destroy(this);
            return;
        }
        instance = this;
    }
    
    private void OnDestroy()
    {
        if(instance == this)
        {
            instance = null;
        }
    }

    private void Update()
    {
    }
}
