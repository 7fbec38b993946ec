using System.Collections.Generic;
using UnityEngine;

public enum SkinType { Basic, Multiple, Condition, Shareable }

public enum SkinCondition { None, Kill, Speed, Survive, TotalKill, ComeBackTomorrow, DailyPlay, WatchAd, ReviveXTimes, PlayXTimes }

public enum SkinPlatform { None, Facebook, Twitter, Youtube, Instagram }

/// <summary>
/// One skin of the catalogue.
/// </summary>
[System.Serializable]
public class FidgetType
{
    public string name;
    /// <summary>
    /// One sprite per level, seven in all.
    /// </summary>
    public Sprite[] fidgetLevels;
    /// <summary>
    /// Image shown and shared on the congratulations screen.
    /// </summary>
    public Texture2D shareableFidget;
    public SkinCondition skinCondition;
    public int limit;
    public SkinPlatform skinPlatform;
    /// <summary>
    /// Cooldown of a watch-ad skin, in days.
    /// </summary>
    public double WatchAgainTimeLimit;
}

/// <summary>
/// The skin catalogue, indexed by skin index (a character's Type).
/// </summary>
[System.Serializable]
public class FidgetStore
{
    public List<FidgetType> fidgetTypes = new List<FidgetType>();
}
