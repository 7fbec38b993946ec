/*
 * Enabling a screen's object calls ShowScreen and disabling calls HideScreen; both default to
 * nothing.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{
    protected virtual void OnEnable()
    {
        ShowScreen();
    }

    protected virtual void OnDisable()
    {
        HideScreen();
    }

    public virtual void ShowScreen() { }

    public virtual void HideScreen() { }
}
