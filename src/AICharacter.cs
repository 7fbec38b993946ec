/*
 * Runs a computer-controlled Character: Initialize picks a type, a mass tier by spawn index and a
 * name, and each FixedUpdate blends AIPerception's steering into moveDirection, advances a timed
 * boost cycle and updates a marker comparing this mass with the player's before the base update
 * runs. The boost cycle rests on two timestamps, waitForBoost and boostUntil. FixedUpdate writes
 * both, and OpenBoost writes boostUntil when AIPerception calls it on locking a new target.
 */
using UnityEngine;
using System.Collections;

public class AICharacter : Character
{
    public SpriteRenderer markSpriteRenderer;
    public Sprite targetSprite;
    public Sprite dangerSprite;
    Vector2 displacement = new Vector2();

    AIPerception aiPerception;

    float waitForBoost = 0;
    float boostUntil = 0;

    private Mark currentMark = Mark.None;
    private Mark nextMark = Mark.None;

    private bool isHunter = false;
    public bool IsHunter
    {
        get { return isHunter; }
    }
    /// <summary>
    /// While the player ranks first or second, a mass below the player's is padded by 0 to 29 if
    /// this AI ranks 3 or better, or by 0 to 14 at ranks 4 and 5; integer Random.Range excludes its
    /// upper bound.
    /// </summary>
    protected override void SetMass(int value)
    {
        if (GameManager.Instance.PlayerCharacter.Rank <= 2 && value < GameManager.Instance.PlayerCharacter.Mass)
        {
            if (rank <= 3)
                value += Random.Range(0, 30);
            else if (rank < 6)
                value += Random.Range(0, 15);
        }
        base.SetMass(value);
    }

    WaitForSeconds _delay = new WaitForSeconds(1f);
    private IEnumerator SetMassDelay(int massRate, System.Action<int> onComplete)
    {
        yield return _delay;
        onComplete(massRate);
    }

    protected override void Awake()
    {
        base.Awake();
        aiPerception = perception as AIPerception;
    }

    public override void Initialize(int index, Vector3 position, int mass)
    {
        base.Initialize(index, position, mass);

        currentMark = Mark.None;
        nextMark = Mark.None;
        markSpriteRenderer.gameObject.SetActive(false);


        type = index % GameManager.Instance.FidgetStore.fidgetTypes.Count;
        // MaxSpeed draws anew on each read, so it is read once and all tier bounds share one draw.
        int mxSpeed = MaxSpeed;

        // With mxSpeed 9000, indices 0 to 2 get 9000 and hunt, 3 to 5 get 1800 to 4499 and hunt, 6
        // to 9 get 600 to 1799, and later ones get 12 to 599.
        if (index < 3)
        {
            Mass = mxSpeed;
            isHunter = true;
        }
        else if (index < 6)
        {
            Mass = Random.Range(mxSpeed / 5, mxSpeed / 2);
            isHunter = true;
        }
        else if(index < 10)
        {
            Mass = Random.Range(mxSpeed / 15, mxSpeed / 5);
        }
        else
        {
            Mass = Random.Range(12, mxSpeed / 15);
        }
        name = Values.Instance.names[Random.Range(0, Values.Instance.names.Count)];

        nameText.text = name;
        waitForBoost = Time.time + Random.Range(20, 40);
    }

    private int MaxSpeed
    {
        // Above 13000 player mass the result sits 501 to 5000 below the player's mass; otherwise
        // it is 5000 to 12999.
        get
        {
            return GameManager.Instance.PlayerCharacter.IsAlive && GameManager.Instance.PlayerCharacter.Mass > 13000 ? GameManager.Instance.PlayerCharacter.Mass + Random.Range(-5000, -500) : Random.Range(5000, 13000);
        }
    }

    protected override void FixedUpdate()
    {
        if (IsAlive)
        {
            if (!IsHitted)
            {
                // Half-way blend toward the perception-adjusted direction, left alone while
                // IsHitted is set.
                moveDirection = Vector3.Slerp(moveDirection, moveDirection + aiPerception.GetDirection(), 0.5f);
                moveDirection.Normalize();
            }

            // Boost runs only inside the boostUntil window and above mass 13. When the window
            // closes and the wait has passed, a new 15 to 40 second wait is scheduled, and the
            // block below opens a fresh 3 to 6 second window once that wait expires.
            if (!BoostEnabled && Mass > 13 && Time.time < boostUntil)
            {
                BoostEnabled = true;
            }
            else if (Time.time > boostUntil && BoostEnabled)
            {
                BoostEnabled = false;

                if (waitForBoost < Time.time)
                {
                    waitForBoost = Time.time + Random.Range(15f, 40f);
                }
            }

            if (Mass > 13)
            {
                if (!BoostEnabled)
                {
                    if (Time.time > waitForBoost)
                    {
                        boostUntil = Time.time + Random.Range(3f, 6f);
                    }
                }
            }
            else
            {
                BoostEnabled = false;
            }

            // Target when this mass is at most the player's times BigDamageRatio, Killer when the
            // player's is at most ours times it; e.g. a ratio of 0.8 and player mass 1000 marks
            // any mass up to 800 as Target.
            if (GameManager.Instance.PlayerCharacter.IsAlive && FollowingCamera.instance.IsInsideOfCamera2D(Position))
            {
                if (GameManager.Instance.PlayerCharacter.Mass * Values.Instance.BigDamageRatio >= Mass)
                    nextMark = Mark.Target;
                else if (Mass * Values.Instance.BigDamageRatio >= GameManager.Instance.PlayerCharacter.Mass)
                    nextMark = Mark.Killer;
                else
                    nextMark = Mark.None;
            }
            else
            {
                nextMark = Mark.None;
            }

            // The renderer is toggled only on changes to or from None; going from Killer to Target
            // only swaps the sprite.
            if (currentMark != nextMark)
            {
                if (currentMark == Mark.None && nextMark != Mark.None)
                    markSpriteRenderer.gameObject.SetActive(true);
                else if (nextMark == Mark.None)
                    markSpriteRenderer.gameObject.SetActive(false);

                currentMark = nextMark;
                switch (currentMark)
                {
                    case Mark.Killer:
                        markSpriteRenderer.sprite = dangerSprite;
                        break;
                    case Mark.Target:
                        markSpriteRenderer.sprite = targetSprite;
                        break;
                    default:
                        markSpriteRenderer.sprite = null;
                        break;
                }

            }
        }

        base.FixedUpdate();
    }

    void Steer()
    {

        Vector2 steering = Vector2.zero;

        steering += Steering.Wander(
         this.moveDirection,
         this.Position,
         this.speed,
         1,
         1,
         60,
         ref displacement);

        steering += Steering.RunAwayFromBorder(this.moveDirection, this.Position, this.speed);

        steering *= 0.14f;

        this.moveDirection = this.moveDirection + steering;
        this.moveDirection.Normalize();
    }

    private enum Mark
    {
        None,
        Killer,
        Target
    }

    /// <summary>
    /// Death is reported to GameManager only after the animation, then the object is parked off
    /// screen and its parent deactivated.
    /// </summary>
    protected override IEnumerator KillRoutine()
    {
        DisablePhysics();

        anim.Play("DieAnim");
        yield return new WaitForSeconds(Values.Instance.DieAnimDuration);

        GameManager.Instance.AddDeadCharacter(this);

        transform.position = new Vector3(1000f, -1000);
        transform.parent.gameObject.SetActive(false);
    }

    public void OpenBoost()
    {
        boostUntil = Time.time + Random.Range(3f, 6f);
    }
}
