/*
 * Builds the per-step steering vector for an AI character from what lies within 2.5 units: it
 * sorts nearby colliders into enemies, walls and collectibles, then sums flee, seek and wander
 * forces from Steering and scales the total by 0.14 for AICharacter.FixedUpdate. Between calls it
 * keeps the current target and a tracking deadline, so a chase lasts a random 2 to 6 seconds
 * before wandering takes over. Hunters skip the enemy scan and chase the player while the player
 * is alive and ranks first.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIPerception : Perception
{
    private List<Perception> enemies;     // Enemies within my vision.
    private List<Wall> walls;             // Walls within my vision.
    private List<Collectible> collectibles;        // Collectibles within my vision
    private Vector2 displacement = new Vector2();
    private Character curTarget = null;
    private Character nextTarget = null;
    private AICharacter aiCharacter;

    private float trackUntil = 0;

    void Awake()
    {
        // Initialize my lists.
        this.enemies = new List<Perception>();
        this.walls = new List<Wall>();
        this.collectibles = new List<Collectible>();
        aiCharacter = character.GetComponent<AICharacter>();
    }

    /// <summary>
    /// Awake runs before OnEnable, so the lists exist; clearing them here lets a re-enabled object
    /// start without stale perceptions or targets.
    /// </summary>
    void OnEnable()
    {
        // Detach every perception.
        this.enemies.Clear();
        this.walls.Clear();
        this.collectibles.Clear();
        curTarget = null;
        nextTarget = null;
    }

    Collider2D[] cols = new Collider2D[0];

    public Vector2 GetDirection()
    {
        // The lists are rebuilt from scratch on each call, using layer mask 9728 and the
        // Perception, Wall and Collectible tags.
        cols = Physics2D.OverlapCircleAll(base.character.Position, 2.5f, 9728, 0f, 0f);

        if (cols != null)
        {
            this.enemies.Clear();
            this.walls.Clear();
            this.collectibles.Clear();

            // Store every collider's component.
            for (int i = 0; i < cols.Length; i++)
            {
                if (cols[i].CompareTag(Values.Instance.PerceptionTag))
                    enemies.Add(cols[i].GetComponent<Perception>());
                else if (cols[i].CompareTag(Values.Instance.WallTag))
                    walls.Add(cols[i].GetComponent<Wall>());
                else if (cols[i].CompareTag(Values.Instance.CollectibleTag))
                    collectibles.Add(cols[i].GetComponent<Collectible>());
            }
        }

        // Calculate my flocking forces.
        Vector2 steering = Vector2.zero;


        bool steered = false;
        bool given = false;
        bool hunting = aiCharacter.IsHunter && GameManager.Instance.PlayerCharacter.IsAlive && GameManager.Instance.PlayerCharacter.Rank == 1;

        if (!hunting)
        {
            // The target is picked afresh among the enemies in vision.
            nextTarget = null;
            // Each enemy is fled at weight 1.1 when this mass is 12 or less, or when the enemy's
            // mass times 0.3 exceeds it. Smaller enemies are candidate targets, the player only
            // above mass 200, and the lightest wins. At mass 300, an enemy of 1200 is fled (360 >
            // 300), one of 900 is ignored and one of 100 becomes the target.
            for (int i = 0; i < enemies.Count; i++)
            {
                if (character.Mass <= 12)
                {
                    steering += Steering.Flee(
                    this.character.MoveDirection,
                    enemies[i].character.Position,
                    this.character.Position,
                    this.character.Speed) * 1.1f;
                    steered = true;
                }
                else if (enemies[i].character.Mass * 0.3f > character.Mass)
                {
                    steering += Steering.Flee(
                    this.character.MoveDirection,
                    enemies[i].character.Position,
                    this.character.Position,
                    this.character.Speed) * 1.1f;
                    steered = true;
                }
                else if (enemies[i].character.Mass < character.Mass)
                {
                    if (enemies[i].character != GameManager.Instance.PlayerCharacter || (enemies[i].character == GameManager.Instance.PlayerCharacter && enemies[i].character.Mass > 200))
                    {
                        given = true;
                        if (nextTarget != null)
                        {
                            if (nextTarget.Mass > enemies[i].character.Mass)
                            {
                                nextTarget = enemies[i].character;
                            }
                        }
                        else
                        {
                            nextTarget = enemies[i].character;
                        }
                    }
                }
            }
        }
        else
        {
            given = true;
            nextTarget = GameManager.Instance.PlayerCharacter;
        }

        if (given)
        {
            // A new target restarts tracking with a 2 to 6 second deadline; with more than 4.5
            // seconds left it opens a boost unless one is already running.
            if (curTarget != nextTarget)
            {
                curTarget = nextTarget;
                trackUntil = Time.time + Random.Range(2f, 6f);
                steering += Steering.Seek(
                this.character.MoveDirection,
                curTarget.Position,
                this.character.Position,
                this.character.Speed);

                if (!aiCharacter.BoostEnabled && trackUntil - Time.time > 4.5f)
                {
                    aiCharacter.OpenBoost();
                }
            }
            else
            {
                // The same target is sought until the deadline, then wander replaces seek while it
                // stays the pick; a hunter's target never changes, so it wanders after one window.
                if (Time.time < trackUntil)
                {
                    steering += Steering.Seek(
                this.character.MoveDirection,
                curTarget.Position,
                this.character.Position,
                this.character.Speed);
                }
                else
                {
                    steering += Steering.Wander(
                 this.character.MoveDirection,
                 this.character.Position,
                 this.character.Speed,
                 1.0f,
                 1.0f,
                 90.0f,
                 ref displacement) * 1f;
                }
            }
        }
        else
        {
            // With no target both fields are cleared, so the next candidate counts as new and gets
            // a fresh tracking window.
            curTarget = null;
            nextTarget = null;
        }

        // Every wall pushes away at weight 0.45 and marks the step as steered, which blocks the
        // border and collectible forces below.
        for (int i = 0; i < walls.Count; i++)
        {
            steering += Steering.Flee(
                this.character.MoveDirection,
                walls[i].transform.position,
                this.character.Position,
                this.character.Speed) * 0.45f;
            steered = true;
        }

        if (!steered)
        {
            steering += Steering.RunAwayFromBorder(
                this.character.MoveDirection,
                this.character.Position,
                this.character.Speed) * 3;
        }

        // Head for the mass center of nearby collectibles.
        if (!steered && collectibles.Count > 4)
        {
            // Collectibles farther than 2.5 from this transform are dropped, stepping i back after
            // RemoveAt so none is skipped; the rest give a mass-weighted centre, sought at half
            // weight if more than four remain.
            Vector2 massCenter = Vector2.zero;
            int totalMass = 0;

            for (int i = 0; i < collectibles.Count; i++)
            {
                float distance = GetDistance(collectibles[i].Position, transform.position);
                if (distance > 2.5f)
                {
                    collectibles.RemoveAt(i);
                    i--;
                }
                else
                {
                    massCenter += collectibles[i].Mass * collectibles[i].Position;
                    totalMass += collectibles[i].Mass;
                }
            }

            if (collectibles.Count > 4)
            {
                given = true;
                massCenter /= totalMass;
                steering += Steering.Seek(
                    this.character.MoveDirection,
                    massCenter,
                    this.character.Position,
                    this.character.Speed) * 0.5f;
            }
        }

        // Wander is added whenever nothing was fled, or no target or collectible cluster was
        // chosen.
        if (!steered || !given)
        {
            steering += Steering.Wander(
                    this.character.MoveDirection,
                    this.character.Position,
                    this.character.Speed,
                    1.0f,
                    1.0f,
                    90.0f,
                    ref displacement);
        }

        steering *= 0.14f;


        return steering;
    }

    /// <summary>
    /// The Vector3 arguments convert to Vector2, so z is ignored.
    /// </summary>
    float GetDistance(Vector3 p1, Vector3 p2)
    {
        return Vector2.Distance(p1, p2);
    }
}
