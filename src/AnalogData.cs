using UnityEngine;

/// <summary>
/// State of an analog stick. A class, since AnalogController changes its fields in place.
/// </summary>
public class AnalogData
{
    public Vector2 axes;
    public Vector2 deltaPosition;
    public bool isActive;

    public AnalogData(Vector2 axes, Vector2 deltaPosition, bool isActive)
    {
        this.axes = axes;
        this.deltaPosition = deltaPosition;
        this.isActive = isActive;
    }
}
