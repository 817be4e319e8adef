/*
 * Shows the app version followed by a serialized text block when the object wakes. When the
 * intro's closing animation event calls in, it loads the configured scene in single mode, which
 * unloads all other scenes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIIntroScreenController : MonoBehaviour
{
    [SerializeField] private string _targetScene = "";

    [TextArea(16, 16)]
    [SerializeField] private string _introVersionString = "";

    [SerializeField] private TextMeshProUGUI introVersionText;

    public void OnCreditsScreenEndAnimEvent()
    {
        Debug.Log($"Intro scene sequence finished.");
        SceneManager.LoadScene(_targetScene, LoadSceneMode.Single);
    }

    private void Awake()
    {
        // Assigning here discards any text set in the editor. The blank lines separate the version
        // from the appended block.
        introVersionText.text = "SOLNETIA v" + Application.version + " \n \n"; 
        introVersionText.text += _introVersionString;
    }
}
