/*
 * Opens a fixed web address when Click is invoked.
 */
using UnityEngine;

public class OpenLinkOnButtonClick : MonoBehaviour
{
    public void Click()
    {
        Application.OpenURL("https://community.example/discussions/10");
    }
}
