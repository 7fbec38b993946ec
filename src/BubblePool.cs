/*
 * Keeps a single pool of bubbles. Start builds five parked far off at (1000, 1000), and every
 * three seconds a coroutine places one at a random free spot with a mass near the configured
 * average. Handing a bubble out queues it so the next FixedUpdate moves its rigidbody to the spawn
 * point, which Initialize must have set by then. Finalized bubbles come back through ReturnBubble
 * and are reused in queue order.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class BubblePool : MonoBehaviour
{
    static BubblePool instance;
    public static BubblePool Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// The first pool to wake becomes the shared instance; any later one destroys its own
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public Bubble boublePrefab;

    Queue<Bubble> boubles;

    Bubble tempBubble;
    Vector3 initialPos;
    int count;
    List<Bubble> initializeList;

    void Start()
    {
        boubles = new Queue<Bubble>();
        initialPos = new Vector3(1000, 1000, 0);

        initializeList = new List<Bubble>();

        for (int i = 0; i < 5; i++)
        {
            boubles.Enqueue(CreateBubble());
        }
        StartCoroutine(SpawnBubbleRoutine());
    }
    /// <summary>
    /// Positions are applied here, inside the physics step, rather than in GetBubble; clearing the
    /// list means each bubble is placed only once.
    /// </summary>
    void FixedUpdate()
    {
        if(initializeList.Count > 0)
        {
            for (int i = 0; i < initializeList.Count; i++)
            {
                initializeList[i].SetPosition();
            }            
            initializeList.Clear();
        }
    }
    public Bubble CreateBubble()
    {
        count++;
        return Instantiate(boublePrefab, initialPos, Quaternion.identity, transform);
    }

    /// <summary>
    /// Only the transform is reset here; the bubble's own Finalize has already turned its physics
    /// off.
    /// </summary>
    public void ReturnBubble(Bubble bouble)
    {
        bouble.transform.position = initialPos;
        bouble.transform.localScale = Vector3.one;
        boubles.Enqueue(bouble);
    }
    /// <summary>
    /// Returns null when every bubble is in play; otherwise the bubble is queued for placement.
    /// </summary>
    public Bubble GetBubble()
    {
        if (boubles.Count > 0)
        {
            tempBubble = boubles.Dequeue();
            initializeList.Add(tempBubble);
            return tempBubble;
        }
        else
        {
            return null;
        }
    }
    IEnumerator SpawnBubbleRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(3f);
            if (boubles.Count > 0)
            {
                SpawnBubble();
            }
        }
    }

    void SpawnBubble()
    {
        Vector3 spawnPos;
        // Tries up to 100 spots for one with no collider on the masked layers within 6 units; if the
        // field has no free spot, no bubble is taken and the next round tries again.
        int tries = 0;
        do
        {
            spawnPos = GameManager.GetRandomPosition(1f);
        } while (Physics2D.OverlapCircle(spawnPos, 6f, 5376) != null && ++tries < 100);
        if (tries == 100)
            return;

        tempBubble = GetBubble();
        if (tempBubble != null)
        {
            // The int overload of Random.Range excludes its upper bound, so masses run from
            // average minus deviation up to average plus deviation minus one.
            tempBubble.Initialize(
                Random.Range(Values.Instance.BubbleAverageMass - Values.Instance.BubbleDeviationAmount, 
                Values.Instance.BubbleAverageMass + Values.Instance.BubbleDeviationAmount),
                spawnPos
            );
        }
    }
}
