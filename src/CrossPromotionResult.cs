/*
 * Plain data holder for one promoted app: display name, URL, bundle id and icon texture, all set
 * by the constructor.
 */
using UnityEngine;

public class CrossPromotionResult {
    public string appName;
    public string appUrl;
    public string appBundleId;
    public Texture2D texture;

    public CrossPromotionResult (string appName, string appUrl, string appBundleId, Texture2D texture) {
        this.appName = appName;
        this.appUrl = appUrl;
        this.appBundleId = appBundleId;
        this.texture = texture;
    }
}
