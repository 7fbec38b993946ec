/*
 * Pooled pellet that characters collect for mass. After CollectiblePool hands it out, Initialize
 * (random spot on the field) or InitializeWithMove (a given start plus a push) sets its colour,
 * mass, size and target position. The pool's next FixedUpdate then calls SetPosition to place the
 * rigidbody there. Finalize marks it dead and gives it back to the pool.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D), typeof(SpriteRenderer))]
public class Collectible : MonoBehaviour
{
    Collider2D cCollider;
    SpriteRenderer cSprite;
    Rigidbody2D cRigidbody;
    WaitForEndOfFrame wfef;

    Vector3 one = Vector3.one;

    public Rigidbody2D CRigidbody
    {
        get { return cRigidbody; }
    }
    public Vector2 Velocity
    {
        get { return cRigidbody.velocity; }
        set { cRigidbody.velocity = value; }
    }
    public Vector2 Position
    {
        get { return cRigidbody.position; }
    }

    Color color;
    public Color Color
    {
        get { return color; }
    }

    bool isAlive;
    public bool IsAlive
    {
        get { return isAlive; }
    }

    int mass;
    public int Mass
    {
        get { return mass; }
    }
    public virtual void Awake()
    {
        cCollider = GetComponent<Collider2D>();
        cSprite = GetComponent<SpriteRenderer>();
        cRigidbody = GetComponent<Rigidbody2D>();
        // Base scale is half size; size adds to it on each axis.
        initialScale = one / 2f;
        wfef = new WaitForEndOfFrame();
    }

    Vector3 initialScale;
    Vector3 initPos;
    public virtual void Initialize(int size, int mass, Color color)
    {
        isAlive = true;
        cSprite.color = this.color = color;
        this.mass = mass;

        // A size of 1 gives a scale of 0.5 + 0.11 = 0.61 on each axis.
        transform.localScale = initialScale + one * size * 0.11f;
        initPos = GameManager.GetRandomPosition(1);
        EnablePhysics();
    }
    public void SetPosition()
    {
        cRigidbody.position = initPos;
    }

    public virtual void InitializeWithMove(int size, int mass, Color color, Vector3 start, Vector2 force)
    {
        isAlive = true;
        cSprite.color = this.color = color;
        this.mass = mass;

        // Thrown pellets grow faster with size, so size 1 gives 0.7. Velocity is cleared first so
        // the force acts from rest; SetPosition moves the body to start later.
        transform.localScale = initialScale + one * size * 0.2f;
        initPos = start;
        cRigidbody.velocity = Vector2.zero;
        EnablePhysics();
        cRigidbody.AddForce(force);
    }

    public virtual void Finalize()
    {
        isAlive = false;
        DisablePhysics();
        CollectiblePool.Instance.ReturnCollectible(this);
    }

    public void EnablePhysics()
    {
        cCollider.enabled = true;
        cRigidbody.simulated = true;
    }

    public void DisablePhysics()
    {
        // Velocity is cleared before simulation stops so a reused pellet carries no old motion.
        cRigidbody.velocity = Vector2.zero;
        cCollider.enabled = false;
        cRigidbody.simulated = false;
    }
}
