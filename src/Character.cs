/*
 * Player or bot body that moves at a set speed, spins faster as it gains mass, and pulls in nearby
 * pellets through its magnet. Mass drives the displayed number, a sprite level from 0 to 6 and the
 * magnet's radius; boosting raises speed to the maximum while burning mass each physics step.
 * Collisions are handed to GameManager, and GiveForce starts a knock-back window during which
 * steering and the magnet pause. Initialize must run before use: it resets counters and speeds and
 * flags a first frame that teleports the body to its spawn point.
 */
using System.Collections;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(Rigidbody2D), typeof(CircleCollider2D))]
public class Character : MonoBehaviour
{
    #region MAIN

    [SerializeField]
    Rigidbody2D cRigidbody;
    [SerializeField]
    Collider2D cCollider;
    [SerializeField]
    SpriteRenderer cSprite;

    public Vector2 Position
    {
        get { return cRigidbody.position; }
        private set { cRigidbody.position = value; }
    }

    public Magnet magnet;
    public ParticleSystem boostParticle;
    public Perception perception;
    #endregion
    #region VARIABLES

    protected Vector2 moveDirection;
    public Vector2 MoveDirection
    {
        get { return moveDirection; }
    }
    protected float moveAngle;
    protected int index;
    public int Index
    {
        get { return index; }
    }
    bool isAlive;
    public bool IsAlive
    {
        get { return isAlive; }
    }
    int level;
    protected int type;
    public int Type
    {
        get { return type; }
    }
    protected int killCount;
    public virtual int KillCount
    {
        get { return killCount; }
        set { killCount = value; }
    }
    protected int rank;
    public virtual int Rank
    {
        get { return rank; }
        set { rank = value; }
    }
    protected int mass;
    public int Mass 
    { 
        get { return mass; }    
        set 
        {
            SetMass(value);
        } 
    }
    /// <summary>
    /// Values below 1 become 0. Mass maps to a level by fixed thresholds; for example, 400 falls in
    /// the 323 to 631 band and gives level 2. The sprite and magnet radius change only when the
    /// level does.
    /// </summary>
    protected virtual void SetMass(int value)
    {
        if (value >= 1)
        {
            mass = value;
        }
        else
        {
            mass = 0;
        }
        massText.text = mass.ToString();

        int newLevel = 0;

        if (mass <= 187)
        {
            newLevel = 0;
        }
        else if (mass <= 322)
        {
            newLevel = 1;
        }
        else if(mass <= 631)
        {
            newLevel = 2;
        }
        else if(mass <= 973)
        {
            newLevel = 3;
        }
        else if(mass <= 1453)
        {
            newLevel = 4;
        }
        else if(mass <= 1914)
        {
            newLevel = 5;
        }
        else
        {
            newLevel = 6;
        }
        if (level != newLevel)
        {
            // gorunusunu degistir.
            level = newLevel;
            cSprite.sprite = GameManager.Instance.FidgetStore.fidgetTypes[type].fidgetLevels[level];
            // Radius grows linearly, so level 2 adds twice MagnetGrowAmount to MagnetRange.
            magnet.cCollider.radius = Values.Instance.MagnetRange + level * Values.Instance.MagnetGrowAmount;
        }
    }
    #region UI
    public Transform uiTransform;
    public TextMeshPro nameText;
    public TextMeshPro massText;
    #endregion
    #region SPEEDS
    [SerializeField]
    protected float speed;
    public float Speed
    {
        get { return speed; }
    }
    protected float cSpeed;
    float maxSpeed;
    #endregion
    #region AND
    public Animator anim;
    float hitTime;
    /// <summary>
    /// True for DieAnimDuration seconds of unscaled time after the last hit recorded by GiveForce.
    /// </summary>
    protected bool IsHitted
    {
        get { return hitTime + Values.Instance.DieAnimDuration > Time.unscaledTime; }
    }
    protected bool boostEnabled;
    public bool BoostEnabled
    {
        get
        {
            return boostEnabled;
        }
        // Emission is touched only on a real change: 15 particles per second while boosting, none
        // otherwise.
        protected set 
        { 
            if(value != boostEnabled)
            {
                ParticleSystem.EmissionModule e = boostParticle.emission;
                if (value)
                {
                    e.rateOverTime = 15;
                }
                else
                {
                    e.rateOverTime = 0;
                }
            }
            boostEnabled = value; 
        }
    }
    #endregion

    bool initFrame;
    Vector3 initPos;
    float tempDist;
    float angle;
    Collectible tempColl;
    #endregion

    /// <summary>
    /// Physics stays off until Initialize turns it on.
    /// </summary>
    protected virtual void Awake()
    {
        DisablePhysics();
    }

    public virtual void Initialize(int index, Vector3 position, int mass)
    {
        anim.Play("IdleAnim");
        transform.parent.gameObject.SetActive(true);
        this.index = index;

        KillCount = 0;
        Rank = 0;

        cSpeed = Values.Instance.CharacterInitialSpeed;
        speed = Values.Instance.CharacterInitialSpeed;
        maxSpeed = Values.Instance.CharacterMaxSpeed;
        // No real level is -1, so the next Mass assignment always sets the sprite and magnet
        // radius.
        level = -1;


        moveDirection = GameManager.GetRandomDirection();
        initPos = position;
        // The teleport to the spawn point waits for FixedUpdate so that it happens inside the
        // physics step.
        initFrame = true;
        isAlive = true;
        BoostEnabled = false;

        magnet.cCollider.radius = Values.Instance.MagnetRange;
        EnablePhysics();
    }

    /// <summary>
    /// Physics stays on for DieAnimDuration so the death animation plays before the body stops
    /// colliding.
    /// </summary>
    public virtual void Finalize()
    {
        isAlive = false;
        StartCoroutine(KillRoutine());
    }

    protected void EnablePhysics()
    {
        cRigidbody.simulated = true;
        cCollider.enabled = true;
        magnet.EnablePhysics();
        perception.EnablePhysics();
    }

    protected void DisablePhysics()
    {
        cRigidbody.simulated = false;
        cCollider.enabled = false;
        magnet.DisablePhysics();
        perception.DisablePhysics();
    }

    protected virtual void FixedUpdate()
    {
        // The magnet collider is off while knocked back, so nothing is gathered then. It is
        // written only when it must change.
        if(magnet.cCollider.enabled != !IsHitted)
        {
            magnet.cCollider.enabled = !IsHitted;
        }
        if (isAlive)
        {
            if (initFrame)
            {
                cRigidbody.position = initPos;
                initFrame = false;

                // Pellets gathered before a respawn or teleport are dropped.
                magnet.Collectibles.Clear();
            }

            if (!IsHitted)
            {
                if (BoostEnabled)
                {
                    speed = maxSpeed;
                    // Cost scales with mass in steps of 1000, so a mass of 1500 loses twice
                    // BoostConsumption per step.
                    Mass -= Mathf.CeilToInt(Mass / 1000f) * Values.Instance.BoostConsumption;
                }
                else
                {
                    speed = cSpeed;
                }
                Move();
            }
            // Magnet and perception bodies follow the character every physics step, including
            // during knock-back.
            magnet.cRigidbody.position = cRigidbody.position;
            perception.cRigidbody.position = cRigidbody.position;

            Rotate();

            if (magnet.Collectibles.Count > 0)
            {
                // Alive pellets within 3 units move toward the body by 0.05 times speed per step.
                // Once closer than 0.5, they are absorbed and their mass is added. Anything else
                // is dropped from the list, and i is stepped back so the next entry is not
                // skipped.
                for (int i = 0; i < magnet.Collectibles.Count; i++)
                {
                    tempDist = Vector3.Distance(transform.position, magnet.Collectibles[i].CRigidbody.position);
                    if (magnet.Collectibles[i].IsAlive &&tempDist < 3)
                    {
                        magnet.Collectibles[i].CRigidbody.MovePosition(
                            Vector2.MoveTowards(
                                magnet.Collectibles[i].CRigidbody.position, cRigidbody.position, 0.05f * speed));
                        if (tempDist < 0.5)
                        {
                            Mass += magnet.Collectibles[i].Mass;
                            magnet.Collectibles[i].Finalize();
                        }
                    }
                    else
                    {
                        magnet.Collectibles.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
    }
    /// <summary>
    /// As with Initialize, the move waits for the next FixedUpdate.
    /// </summary>
    public void SetPosition(Vector2 position)
    { 
        initFrame = true;
        initPos = position;
    }
    void LateUpdate()
    {
        uiTransform.position = transform.position;
        cSprite.transform.rotation = transform.rotation;
    }

    protected virtual void Move()
    {
        cRigidbody.velocity = moveDirection * speed;
    }

    protected virtual void Rotate()
    {
        // Rigidbody2D angular velocity is in degrees per second, so a mass of 10 spins at 80.
        cRigidbody.angularVelocity = 6 * Mass + 20;
    }

    /// <summary>
    /// Only the side with equal or greater mass reports a clash between characters. Equal masses
    /// therefore report it twice, and a lighter one never reports it. Walls and bubbles pass on the
    /// first contact point.
    /// </summary>
    protected virtual void OnCollisionEnter2D(Collision2D col)
    {
        if (isAlive)
        {
            if (col.collider.CompareTag(Values.Instance.CharacterTag))
            {
                if (Mass >= col.collider.GetComponent<Character>().Mass)
                {
                    GameManager.Instance.CharacterCollision(this, col.collider.GetComponent<Character>());
                }
            }
            else if (col.collider.CompareTag(Values.Instance.WallTag))
            {
                GameManager.Instance.CharacterCollision(this, col.contacts[0]);
            }
            else if (col.collider.CompareTag(Values.Instance.BubbleTag))
            {
                GameManager.Instance.CharacterCollisionWithBouble(col.collider.GetComponent<Bubble>(), this, col.contacts[0]);
            }
        }
    }

    public void GiveForce(Vector2 direction, float intencity)
    {
        // A hit during an earlier knock-back is ignored. Otherwise the velocity is cleared, the
        // new direction is kept for later movement, and the impulse is applied.
        if (!IsHitted)
        {
            hitTime = Time.unscaledTime;
            cRigidbody.velocity = Vector2.zero;
            moveDirection = direction;
            cRigidbody.AddForce(direction * intencity);
        }
    }

    protected virtual IEnumerator KillRoutine()
    {
        yield return new WaitForSeconds(Values.Instance.DieAnimDuration);
        DisablePhysics();
    }
}
