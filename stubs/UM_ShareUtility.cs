// Stand-in for the native sharing plugin (UM_ShareUtility): prints what would be shared, with the image's size, and keeps the last share.
using UnityEngine;

public static class UM_ShareUtility
{
    // The last share, as printed: "where: text [image WxH]".
    public static string LastShare;

    public static void ShareMedia(string caption, string message) { Share("Share sheet", caption + " " + message, null); }
    public static void TwitterShare(string status, Texture2D texture) { Share("Twitter", status, texture); }
    public static void FacebookShare(string message, Texture2D texture) { Share("Facebook", message, texture); }
    public static void InstagramShare(string message, Texture2D texture) { Share("Instagram", message, texture); }

    static void Share(string where, string text, Texture2D image)
    {
        LastShare = where + ": " + text + (image != null ? " [image " + image.width + "x" + image.height + "]" : "");
        Debug.Log("[Share] " + LastShare);
    }
}
