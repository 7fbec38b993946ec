/*
 * Holds the event names the game reports and passes each event to GameAnalytics as a design event.
 * Callers pass one of these fields, or a composed name such as the ad events built in AdManager,
 * to one of the two SendEvent overloads.
 */
using GameAnalyticsSDK;
using UnityEngine;

public static class AnalyticManager
{
    /// <summary>
    /// Button names use the UI_ prefix; the Skins variants report the same buttons pressed from the
    /// skins screen under separate names.
    /// </summary>
    public static readonly string PlayButtonClicked = "UI_Button_Play";
    public static readonly string StartBiggerButtonClicked = "UI_Button_StartBigger";
    public static readonly string PlayButtonClickedFromSkins = "UI_Skins_Button_Play";
    public static readonly string StartBiggerButtonClickedFromSkins = "UI_Skins_Button_StartBigger";
    public static readonly string SkinScreenButton = "UI_Button_Skins";

    /// <summary>
    /// The Life1 names come in Revived and NoRevive sets and the Life2 names in total and only
    /// sets; each set covers play time, mass, survival time and kill count.
    /// </summary>
    public static readonly string PlayTimeLife1Revived = "GD_PlayTime_Life1_Revived";
    public static readonly string LastMassLife1Revived = "GD_Last_Mass_Life1_Revived";
    public static readonly string LastSurvivalTimeLife1Revived = "GD_Last_SurvivalTime_Life1_Revived";
    public static readonly string LastKillCountLife1Revived = "GD_Last_KillCount_Life1_Revived";
    public static readonly string PlayTimeLife1NoRevived = "GD_PlayTime_Life1_NoRevive";
    public static readonly string LastMassLife1NoRevived = "GD_Last_Mass_Life1_NoRevive";
    public static readonly string LastSurvivalTimeLife1NoRevived = "GD_Last_SurvivalTime_Life1_NoRevive";
    public static readonly string LastKillCountLife1NoRevived = "GD_Last_KillCount_Life1_NoRevive";
    public static readonly string PlayTimeLife2total = "GD_PlayTime_Life2total";
    public static readonly string LastMassLife2total = "GD_Last_Mass_Life2total";
    public static readonly string LastSurvivalTimeLife2total = "GD_Last_Life2total";
    public static readonly string LastKillCountLife2total = "GD_Last_KillCount_Life2total";
    public static readonly string PlayTimeLife2only = "GD_PlayTime_Life2only";
    public static readonly string LastMassLife2only = "GD_Last_Mass_Life2only";
    public static readonly string LastSurvivalTimeLife2only = "GD_Last_Life2only";
    public static readonly string LastKillCountLife2only = "GD_Last_KillCount_Life2only";
    /// <summary>
    /// These gameplay names carry no life qualifier, and the Best ones sit alongside the Last ones.
    /// </summary>
    public static readonly string PlayTime = "GD_PlayTime";
    public static readonly string LastMass = "GD_Last_Mass";
    public static readonly string LastSurvivalTime = "GD_Last_SurvivalTime";
    public static readonly string LastKillCount = "GD_Last_KillCount";
    public static readonly string BestMass = "GD_Best_Mass";
    public static readonly string BestSurvivalTime = "GD_Best_SurvivalTime";
    public static readonly string BestKillCount = "GD_Best_KillCount";

    /// <summary>
    /// Strings are sent exactly as written, so editing a value changes the event name that gets
    /// recorded.
    /// </summary>
    public static readonly string BackButtonPressed = "UI_BackPressed";
    public static readonly string ExitFromGame = "UI_ExitFromGame";
    public static readonly string WatchAdButton = "UI_Button_AdWatch";
    public static readonly string ReviveWatchAdButton = "UI_Button_PopupRevive_WatchNow";
    public static readonly string ReviveCloseButton = "UI_Button_PopupRevive_Close";

    public static readonly string WatchAdPopup = "UI_Popup_AdWatch";
    public static readonly string RevivePopup = "UI_Popup_Revive";
    public static readonly string TrySkinPopup = "UI_Popup_Try";

    /// <summary>
    /// Names with the AD_ prefix label ad-related choices: trying skins for free or through ads,
    /// and reviving.
    /// </summary>
    public static readonly string AdTrySkinFree = "AD_TrySkinsFree";
    public static readonly string AdTrySkinAds = "AD_TrySkinsAds";
    public static readonly string AdRevive = "AD_Revive";

    public static readonly string OpenFacebookPage = "UI_Button_OpenFacebookPage";
    public static readonly string OpenTwitterPage = "UI_Button_OpenTwitterPage";
    public static readonly string OpenYoutubePage = "UI_Button_OpenYoutubePage";
    public static readonly string OpenInstagramPage = "UI_Button_OpenInstagramPage";

    /// <summary>
    /// The ForSkin variants report the same social buttons pressed from the skin screen.
    /// </summary>
    public static readonly string OpenFacebookPageForSkin = "UI_Skin_Button_OpenFacebookPage";
    public static readonly string OpenTwitterPageForSkin = "UI_Skin_Button_OpenTwitterPage";
    public static readonly string OpenYoutubePageForSkin = "UI_Skin_Button_OpenYoutubePage";
    public static readonly string OpenInstagramPageForSkin = "UI_Skin_Button_OpenInstagramPage";

    public static readonly string ShareSkinOnFacebook = "UI_Button_ShareSkinOnFacebook";
    public static readonly string ShareSkinOnTwitter = "UI_Button_ShareSkinOnTwitter";

    public static readonly string OpenRatePage = "UI_Button_OpenRatePage";
    public static readonly string ShareGame = "UI_Button_ShareGame";
    public static readonly string ShareScreenshot = "UI_Button_ShareScreenshot";
    public static readonly string ShowLeaderboard = "UI_Button_ShowLeaderboard";

    /// <summary>
    /// Sends the name with a float value attached, for example SendEvent(AnalyticManager.PlayTime,
    /// 125f).
    /// </summary>
    public static void SendEvent(string eventName, float value)
    {
        GameAnalytics.NewDesignEvent(eventName, value);
    }
    /// <summary>
    /// Sends the name alone; AdManager uses this overload for its composed ad event names.
    /// </summary>
    public static void SendEvent(string eventName)
    {
        GameAnalytics.NewDesignEvent(eventName);
    }
}
