using System;
using System.Collections;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Asks the studio's cross-promotion server for an app to promote, loads its icon and raises
/// OnCrossPromotionSuccess. Clicks on the promotion are reported back to the same server. Any
/// failure is logged and nothing is shown.
/// </summary>
public class CrossPromotionHandler : MonoBehaviour
{
    public static event Action<CrossPromotionResult> OnCrossPromotionSuccess;
    public static bool CrosspromoLoaded;
    public static CrossPromotionResult Result;

    /// <summary>
    /// The server's address, such as http://127.0.0.1:PORT.
    /// </summary>
    public string serverUrl;
    public int timeout = 10;

    static string server;

    [Serializable]
    class Promotion
    {
        public string appName;
        public string appUrl;
        public string appBundleId;
        public string icon;
    }

    void Awake()
    {
        // A new scene starts without a promotion.
        CrosspromoLoaded = false;
        Result = null;
    }

    void OnEnable()
    {
        Utils.OnSessionCountChanged += Utils_OnSessionCountChanged;
    }

    void OnDisable()
    {
        Utils.OnSessionCountChanged -= Utils_OnSessionCountChanged;
    }

    /// <summary>
    /// A promotion is asked for at launch and again at each new session, which pushes the button out.
    /// </summary>
    void Utils_OnSessionCountChanged()
    {
        if (string.IsNullOrEmpty(serverUrl))
        {
            Debug.Log("CrossPromotion: no server address");
            return;
        }
        server = serverUrl.TrimEnd('/');
        StartCoroutine(RequestPromotion());
    }

    IEnumerator RequestPromotion()
    {
        UnityWebRequest request = UnityWebRequest.Get(server + "/promotion");
        request.timeout = timeout;
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log("CrossPromotion: promotion request failed");
            yield break;
        }

        Promotion promotion = Parse(request.downloadHandler.text);
        if (promotion == null || string.IsNullOrEmpty(promotion.icon))
        {
            Debug.Log("CrossPromotion: bad promotion data");
            yield break;
        }

        // The icon may be given as a path on the same server.
        string iconUrl = promotion.icon.StartsWith("http") ? promotion.icon : server + "/" + promotion.icon.TrimStart('/');
        UnityWebRequest iconRequest = UnityWebRequestTexture.GetTexture(iconUrl);
        iconRequest.timeout = timeout;
        yield return iconRequest.SendWebRequest();
        Texture2D texture = null;
        if (!iconRequest.isNetworkError && !iconRequest.isHttpError)
        {
            try { texture = DownloadHandlerTexture.GetContent(iconRequest); }
            catch (Exception e) { Debug.Log("CrossPromotion: " + e.Message); }
        }
        if (texture == null)
        {
            Debug.Log("CrossPromotion: icon request failed");
            yield break;
        }

        Result = new CrossPromotionResult(promotion.appName, promotion.appUrl, promotion.appBundleId, texture);
        CrosspromoLoaded = true;
        if (OnCrossPromotionSuccess != null)
            OnCrossPromotionSuccess(Result);
    }

    static Promotion Parse(string json)
    {
        try
        {
            return JsonSerializer.Deserialize<Promotion>(json, new JsonSerializerOptions { IncludeFields = true });
        }
        catch (Exception e)
        {
            Debug.Log("CrossPromotion: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Reports the click to the server, waiting at most timeout seconds, then opens the app's page.
    /// </summary>
    public static IEnumerator SendClickToServer(string appUrl, string bundleId, float timeout)
    {
        if (!string.IsNullOrEmpty(server))
        {
            UnityWebRequest request = UnityWebRequest.Get(server + "/click?bundleId=" + Uri.EscapeDataString(bundleId ?? "")
                + "&appUrl=" + Uri.EscapeDataString(appUrl ?? ""));
            request.timeout = Mathf.CeilToInt(timeout);
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
                Debug.Log("CrossPromotion: click report failed");
        }
        Application.OpenURL(appUrl);
    }
}
