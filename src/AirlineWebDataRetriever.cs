/*
 * Looks up an airline's Wikipedia article from the search field and fills the name label and logo
 * image from the returned HTML. One coroutine downloads the page into currentHtml. It then reads
 * that shared string twice: first synchronously for the heading, then in a nested coroutine that
 * downloads the infobox image. A failure at any step is logged and ends that step without touching
 * the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AirlineWebDataRetriever : MonoBehaviour
{
    public static AirlineWebDataRetriever instance;

    [SerializeField] private TextMeshProUGUI searchText;
    [SerializeField] private TextMeshProUGUI airlineNameText;
    
    public Image logoDisplay;

    const string baseWikiUrl = "https://en.wikipedia.org/wiki/";
    /// <summary>
    /// Last downloaded page; both extractors take no arguments and parse this field, so it must be
    /// assigned before either runs.
    /// </summary>
    private string currentHtml;

    private void Awake() => instance = this;

    public void StartDataFetch()
    {
        StartCoroutine(FetchDataCoroutine());
    }

    IEnumerator FetchDataCoroutine()
    {
        string url = baseWikiUrl + FMCStringUtility.CleanString(searchText.text).ToLower();
        using UnityWebRequest pageRequest = UnityWebRequest.Get(url);
        // The using declaration disposes the request when the coroutine finishes, including the
        // early yield break on failure.
        yield return pageRequest.SendWebRequest();
            
        if (pageRequest.result != UnityWebRequest.Result.Success)
        {    
            Debug.LogError($"Page fetch failed: {pageRequest.error}");
            yield break;
        }
            
        currentHtml = pageRequest.downloadHandler.text;
            
        // 2. Extract Airline Name
        FetchAirlineName();
            
        // 3. Extract Logo
        yield return StartCoroutine(FetchLogoCoroutine());
    }
    
    private void FetchAirlineName()
    {
        // The lazy (.*?) stops at the first closing h1, and Singleline lets the heading span
        // several lines.
        Regex nameRegex = new Regex(
            "<h1[^>]*id=\"firstHeading\"[^>]*>(.*?)</h1>",
            RegexOptions.Singleline | RegexOptions.IgnoreCase
        );
        Match nameMatch = nameRegex.Match(currentHtml);
            
        if (!nameMatch.Success)
        {
            Debug.LogWarning("Airline name not found");
            return;
        }
            
        // Inner tags are removed after trimming, e.g. "<i>Name</i>" becomes "Name", which is then
        // shown as "NAME".
        string name = Regex.Replace(nameMatch.Groups[1].Value.Trim(), "<.*?>", string.Empty);
        airlineNameText.text = name.ToUpper();
    }
    
    IEnumerator FetchLogoCoroutine()
    {
        // Captures the earliest upload.wikimedia.org img src found anywhere after an infobox table
        // opens.
        Regex logoRegex = new Regex(
            "<table[^>]*class=\"[^\"]*infobox[^\"]*\"[^>]*>.*?<img[^>]*src=\"(//upload\\.wikimedia\\.org[^\"]+)\"",
            RegexOptions.Singleline | RegexOptions.IgnoreCase
        );
        Match logoMatch = logoRegex.Match(currentHtml);
            
        if (!logoMatch.Success)
        {
            Debug.LogError("Logo not found");
            yield break;
        }
            
        // The captured src starts with // and has no scheme, so https: is prepended to make a
        // fetchable URL.
        string logoUrl = "https:" + logoMatch.Groups[1].Value;
        using UnityWebRequest textureRequest = UnityWebRequestTexture.GetTexture(logoUrl);
        yield return textureRequest.SendWebRequest();
            
        if (textureRequest.result != UnityWebRequest.Result.Success)
        {
            Debug.LogError($"Logo download failed: {textureRequest.error}");
            yield break;
        }
            
        Texture2D texture = DownloadHandlerTexture.GetContent(textureRequest);
        // The previous sprite and its texture are destroyed before replacement, so repeated
        // searches don't leave them allocated.
        if (logoDisplay.sprite != null)
        {
            Destroy(logoDisplay.sprite.texture);
            Destroy(logoDisplay.sprite);
        }
        logoDisplay.sprite = Sprite.Create(
            texture,
            new Rect(0, 0, texture.width, texture.height),
            new Vector2(0.5f, 0.5f)
        );
    }

    public TextMeshProUGUI GetSearchTextField() => searchText;
}
