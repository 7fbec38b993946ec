/*
 * Pooled obstacle bubble whose size follows its mass and which bounces pellets off its trigger.
 * BubblePool hands it out and calls Initialize, which stores the spawn point and turns physics on.
 * The pool's next FixedUpdate then calls SetPosition to move the rigidbody there. Finalize turns
 * physics off and gives the bubble back to the pool.
 */
using System.Collections;
using UnityEngine;

public class Bubble : MonoBehaviour
{
    CircleCollider2D cCollider;
    SpriteRenderer cSprite;
    Rigidbody2D cRigidbody;

    public CircleCollider2D CCollider
    {
        get { return cCollider; }
    }

    Vector3 one = Vector3.one;
    float targetSize;

    int mass;
    /// <summary>
    /// Any value of 1 or more is kept and anything lower becomes 0. Scale is then (average/2 +
    /// mass)/average, so with an average of 100 a mass of 100 gives 1.5 and a mass of 0 gives 0.5.
    /// </summary>
    public int Mass
    {
        get { return mass; }
        set
        {
            if (value > 0.1f)
            {
                mass = value;
            }
            else
            {
                mass = 0;
            }
            targetSize = (Values.Instance.BubbleAverageMass / 2f + mass) / Values.Instance.BubbleAverageMass;
            transform.localScale = targetSize * one;
        }
    }
    Vector3 initPos;
    public virtual void Awake()
    {
        cCollider = GetComponent<CircleCollider2D>();
        cSprite = GetComponent<SpriteRenderer>();
        cRigidbody = GetComponent<Rigidbody2D>();
        // Unit scale holds until the first Mass assignment resizes it.
        transform.localScale = Vector3.one;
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

    public void Initialize(int mass, Vector3 position)
    {
        Mass = mass;
        initPos = position;

        EnablePhysics();
    }
    public void SetPosition()
    {
        cRigidbody.position = initPos;
    }

    public virtual void Finalize()
    {
        DisablePhysics();
        BubblePool.Instance.ReturnBubble(this);
    }
    /// <summary>
    /// A moving collectible that enters is sent back the way it came. A still one is pushed in a
    /// random direction at a speed below 2.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag(Values.Instance.CollectibleTag))
        {
            if (col.attachedRigidbody.velocity != Vector2.zero)
            {
                col.attachedRigidbody.velocity *= -1f;
            }
            else
            {
                col.attachedRigidbody.velocity = Random.insideUnitCircle * 2;
            }
        }
    }
    /// <summary>
    /// Not started anywhere; the Mass setter assigns the scale directly.
    /// </summary>
    IEnumerator ChangeSize()
    {
        while (true)
        {
            if (transform.localScale.x != targetSize)
            {
                transform.localScale = Vector3.Lerp(transform.localScale,
                    targetSize * one, 8 * Time.unscaledDeltaTime);
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
