/*
 * Serializable pair of inspector-set integers, a session count and a minimum game time, exposed
 * read-only.
 */
using UnityEngine;

[System.Serializable]
public class RatePopupValues{

    [SerializeField] private int afterSession;
    [SerializeField] private int minGameTime;

    public int AfterSession
    {
        get { return afterSession; }
    }
    public int MinGameTime
    {
        get { return minGameTime; }
    }
}
