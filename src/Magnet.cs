using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character's pull range. Live pellets that enter its trigger are listed for the character to
/// pull in; the character drops them again when they die or get away.
/// </summary>
public class Magnet : MonoBehaviour
{
    public CircleCollider2D cCollider;
    public Rigidbody2D cRigidbody;
    public List<Collectible> Collectibles;

    void Awake()
    {
        // Made here rather than by a field initializer, so a copy of a prefab gets a list of its own.
        Collectibles = new List<Collectible>();
    }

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

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag(Values.Instance.CollectibleTag))
        {
            Collectible collectible = col.GetComponent<Collectible>();
            if (collectible != null && collectible.IsAlive && !Collectibles.Contains(collectible))
            {
                Collectibles.Add(collectible);
            }
        }
    }
}
