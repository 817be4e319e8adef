/*
 * A pause-screen button that, after the base click handling, loads the configured scene by name,
 * replacing loaded scenes by default.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILoadSceneButton : UIPauseScreenButton
{
    [SerializeField] private string targetScene = "Main Menu";
    [SerializeField] private LoadSceneMode loadMode = LoadSceneMode.Single;
    public override void PerformClick()
    {
        base.PerformClick();
        SceneManager.LoadScene(targetScene, loadMode);
    }
}
