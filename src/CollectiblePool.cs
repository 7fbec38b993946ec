/*
 * Pool of pellets that keeps the field stocked and supplies pellets for throws. Start puts 1000
 * pellets on the field and parks 750 more at (-1000, -1000); no more than 1750 are ever created.
 * GetCollectible hands out a parked pellet, creates one while under the cap, or else recycles
 * far-away pellets. Each handed-out pellet is placed by the next FixedUpdate at the position its
 * Initialize call chose. ReturnCollectible takes pellets back, hides them and removes them from
 * the on-field set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pellets thrown out together, which GameManager stops once the duration is over.
/// </summary>
[System.Serializable]
public class Explosion
{
    public float duration;
    public List<Collectible> collectibles;
    public Explosion(float duration)
    {
        this.duration = duration;
        collectibles = new List<Collectible>();
    }
}
public class CollectiblePool : MonoBehaviour
{
    static CollectiblePool instance;
    public static CollectiblePool Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Shared through Instance; a second pool destroys its own GameObject.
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

    public Collectible collectiblePrefab;

    Queue<Collectible> collectibles;
    
    Collectible tempCollectible;
    Vector3 initialPos;
    int colCount;
    List<Collectible> initializeList;
    int spawnCount;
    int explotionCount;
    void Start()
    {
        collectibles = new Queue<Collectible>();
        initialPos = new Vector3(-1000, -1000, 0);
        collectiblesOnField = new HashSet<Collectible>();
        returningTemp = new List<Collectible>();
        
        spawnCount = 1000;
        explotionCount = 750;
        initializeList = new List<Collectible>();

        // The queue is still empty here, so each of these pellets is newly created and placed on
        // the field.
        for (int i = 0; i < spawnCount; i++)
            SpawnCollectible();
        for (int i = 0; i < explotionCount; i++)
        {
            collectibles.Enqueue(CreateCollectible());
        }
        StartCoroutine(SpawnCollectibleRoutine());
    }
    /// <summary>
    /// Placement happens in the physics step, so the caller's Initialize must set the target
    /// position before then.
    /// </summary>
    void FixedUpdate()
    {
        if(initializeList.Count > 0)
        {
            for(int i = 0; i < initializeList.Count; i++)
            {
                initializeList[i].SetPosition();
            }
            initializeList.Clear();
        }
    }
    public Collectible CreateCollectible()
    {
        colCount++;
        return Instantiate(collectiblePrefab, initialPos, Quaternion.identity, transform);
    }
    public void ReturnCollectible(Collectible collectible)
    {
        collectible.transform.position = initialPos;
        // Zero scale hides a parked pellet until Initialize sets its size again.
        collectible.transform.localScale = Vector3.zero;
        collectibles.Enqueue(collectible);
        collectiblesOnField.Remove(collectible);
    }
    HashSet<Collectible> collectiblesOnField;
    public Collectible GetCollectible()
    {
        // New pellets are only created while the total stays under 1750; like the others they
        // join the on-field set.
        if(collectibles.Count == 0 && colCount < spawnCount + explotionCount)
        {
            tempCollectible = CreateCollectible();
            collectiblesOnField.Add(tempCollectible);
            initializeList.Add(tempCollectible);
            return tempCollectible;
        }
        else if (collectibles.Count > 0)
        {
            tempCollectible = collectibles.Dequeue();
            collectiblesOnField.Add(tempCollectible);
            initializeList.Add(tempCollectible);
            return tempCollectible;
        }
        else
        {
            // With the queue empty and the cap reached, up to 300 on-field pellets farther than 15
            // units from the camera are finalized. They are gathered first and finalized
            // afterwards because Finalize removes them from the set being iterated. Returns null
            // if none qualified.
            int count = 0;
            foreach (Collectible c in collectiblesOnField)
            {
                if (Vector2.Distance(c.transform.position, FollowingCamera.instance.transform.position) > 15)
                {
                    returningTemp.Add(c);
                    count++;
                }
                if (count == 300)
                    break;
            }

            for (int i = 0; i < returningTemp.Count; i++)
            {
                returningTemp[i].Finalize();
            }
            returningTemp.Clear();

            if (collectibles.Count > 0)
            {
                tempCollectible = collectibles.Dequeue();
                collectiblesOnField.Add(tempCollectible);
                initializeList.Add(tempCollectible);
                return tempCollectible;
            }
            return null;
        }
    }
    List<Collectible> returningTemp;

    System.Collections.IEnumerator SpawnCollectibleRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.01f);
            // A field pellet is added only while more than 1000 pellets are parked, and at most
            // one per frame.
            if(collectibles.Count > spawnCount)
                SpawnCollectible();
        }
    }

    void SpawnCollectible()
    {
        tempCollectible = GetCollectible();
        if(tempCollectible != null)
            tempCollectible.Initialize(1, 1, GameManager.Instance.RandomColor());
    }
}
