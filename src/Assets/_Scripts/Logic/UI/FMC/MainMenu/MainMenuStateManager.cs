/*
 * Exposes the main menu's screen state, initially the launch screen, through a static instance set
 * in Awake.
 */
using UnityEngine;

public class MainMenuStateManager : MonoBehaviour
{
    public static MainMenuStateManager Instance;
    private void Awake()
    {
        Instance = this;
    }

    public MenuState State = MenuState.LaunchScreen;
    public enum MenuState { 
        LaunchScreen,
        MenuScreen
    }
}
