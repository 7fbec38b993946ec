using UnityEngine;

/// <summary>
/// A character's sensing circle (tag Perception, layer 13). It follows the character, which moves
/// its body each physics step, and lets others see who it belongs to.
/// </summary>
public class Perception : MonoBehaviour
{
    public Character character;
    public Rigidbody2D cRigidbody;
    public Collider2D cCollider;

    public void EnablePhysics()
    {
        cCollider.enabled = true;
        cRigidbody.simulated = true;
    }

    public void DisablePhysics()
    {
        cCollider.enabled = false;
        cRigidbody.simulated = false;
    }
}
