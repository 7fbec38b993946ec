using UnityEngine;

/// <summary>
/// Marks an arena wall (tag Wall, layer 10). Characters bounce off it and AI perception flees it.
/// </summary>
public class Wall : MonoBehaviour
{
}
