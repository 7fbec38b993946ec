using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that runs the games: spawns the player and the opponents, settles collisions,
/// throws lost mass out as pellets, brings dead opponents back, offers the revive and ends the
/// game. Any later copy destroys its own GameObject.
/// </summary>
public class GameManager : MonoBehaviour
{
    static GameManager instance;
    public static GameManager Instance
    {
        get { return instance; }
    }

    public delegate void GameAction();
    public static event GameAction OnGameStart;
    public static event GameAction OnGameEnd;

    [Header("Skins")]
    public FidgetStore FidgetStore;
    /// <summary>
    /// One color per skin type, used for the ranking names and for the pellets a character loses.
    /// </summary>
    public Color[] colors;

    [Header("Characters")]
    public PlayerCharacter PlayerCharacter;
    /// <summary>
    /// A container whose child holds the AICharacter; the opponents are copies of it.
    /// </summary>
    public GameObject characterPrefab;
    public int opponentCount = 14;
    public int startMass = 10;
    /// <summary>
    /// Start mass after the rewarded "start bigger" ad.
    /// </summary>
    public int bigStartMass = 200;
    public float respawnDelay = 3f;
    public float spawnMargin = 5f;

    [Header("Pellets")]
    public float throwForce = 150f;
    public int maxPelletsPerThrow = 20;

    /// <summary>
    /// The player first, then the opponents, all made in Awake.
    /// </summary>
    [HideInInspector]
    public List<Character> characters;
    [HideInInspector]
    public bool screenshotTaken;

    float lastGameLenght;
    public float LastGameLenght
    {
        get { return lastGameLenght; }
        set { lastGameLenght = value; }
    }

    public int SelectedSkinIndex
    {
        get { return PlayerPrefs.GetInt("SelectedSkinIndex", 0); }
        set { PlayerPrefs.SetInt("SelectedSkinIndex", value); }
    }

    public int SelectedItemIndex
    {
        get { return PlayerPrefs.GetInt("SelectedItemIndex", 0); }
        set { PlayerPrefs.SetInt("SelectedItemIndex", value); }
    }

    int trySkinIndex = -1;
    /// <summary>
    /// The trial skin during a try game, otherwise the selected skin.
    /// </summary>
    public int PlayerSkinIndex
    {
        get { return trySkinIndex >= 0 ? trySkinIndex : SelectedSkinIndex; }
    }

    float gameStartTime;
    float lifeOneLength;
    bool reviveShown;
    bool waitingRevive;
    bool revived;

    Character lastHitA, lastHitB;
    float lastHitTime = -1;
    Character lastWallHit;
    float lastWallHitTime = -1;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        characters = new List<Character>();
        characters.Add(PlayerCharacter);
        for (int i = 0; i < opponentCount; i++)
        {
            // Kept inactive until StartGame; Initialize activates the container.
            GameObject container = Instantiate(characterPrefab);
            container.SetActive(false);
            characters.Add(container.GetComponentInChildren<AICharacter>(true));
        }
    }

    void OnEnable()
    {
        RevivePopup.OnRevive += RevivePopup_OnRevive;
        RevivePopup.OnReviveClose += RevivePopup_OnReviveClose;
    }

    void OnDisable()
    {
        RevivePopup.OnRevive -= RevivePopup_OnRevive;
        RevivePopup.OnReviveClose -= RevivePopup_OnReviveClose;
    }

    public static Vector2 GetRandomDirection()
    {
        float angle = Random.Range(0f, 2f * Mathf.PI);
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }

    public static Vector2 GetRandomPosition(float margin)
    {
        float size = Values.Instance.AreaSize;
        return new Vector2(Random.Range(margin, size - margin), Random.Range(margin, size - margin));
    }

    public Color RandomColor()
    {
        return colors[Random.Range(0, colors.Length)];
    }

    /// <summary>
    /// The player takes a random spawn point and the opponents the others, in turn after it.
    /// </summary>
    public void StartGame(bool bigger)
    {
        Vector3[] spawns = Values.Instance.PlayerSpawnPositions;
        int playerSpawn = Random.Range(0, spawns.Length);
        PlayerCharacter.Initialize(0, spawns[playerSpawn], bigger ? bigStartMass : startMass);

        for (int i = 1; i < characters.Count; i++)
        {
            Vector3 position = i < spawns.Length ? spawns[(playerSpawn + i) % spawns.Length] : (Vector3)GetRandomPosition(spawnMargin);
            characters[i].Initialize(i - 1, position, 0);
        }

        reviveShown = false;
        waitingRevive = false;
        revived = false;
        gameStartTime = Time.time;

        UIScreenController.instance.OpenGame();
        SkinCollection.Instance.DailyPlayCalculation();
        if (OnGameStart != null)
            OnGameStart();
    }

    /// <summary>
    /// One game with the given skin; the selected skin is back when the game ends.
    /// </summary>
    public void StartGameWithTrySkin(int skinIndex)
    {
        trySkinIndex = skinIndex;
        StartGame(false);
    }

    /// <summary>
    /// a is the heavier or equal one. If it outweighs b enough it kills b, and b's mass is thrown
    /// out where it was for a to collect; otherwise both lose a share of their mass and bounce apart.
    /// </summary>
    public void CharacterCollision(Character a, Character b)
    {
        // Equal masses are reported from both sides in the same step; the second report is dropped.
        if (a == lastHitB && b == lastHitA && Time.time == lastHitTime)
            return;
        lastHitA = a;
        lastHitB = b;
        lastHitTime = Time.time;

        if (!a.IsAlive || !b.IsAlive)
            return;

        if (a == PlayerCharacter || b == PlayerCharacter)
            FollowingCamera.instance.PlayCollisionAnim();

        if (a.Mass * Values.Instance.BigDamageRatio >= b.Mass)
        {
            Vector2 at = b.Position;
            b.Finalize();
            a.KillCount++;
            ThrowMass(b.Mass, at, colors[b.Type], Vector2.zero);
        }
        else
        {
            Vector2 away = a.Position - b.Position;
            away = away == Vector2.zero ? GetRandomDirection() : away.normalized;
            a.GiveForce(away, Values.Instance.HitForce);
            b.GiveForce(-away, Values.Instance.HitForce);

            LoseMass(a, (int)(a.Mass * Values.Instance.LightDamageRatio), Vector2.zero);
            LoseMass(b, (int)(b.Mass * Values.Instance.LightDamageRatio), Vector2.zero);
        }
    }

    /// <summary>
    /// A wall hit costs WallDamage mass, thrown away from the wall, and pushes the character off it.
    /// </summary>
    public void CharacterCollision(Character c, ContactPoint2D contact)
    {
        // A character that touches two wall pieces in the same step is hit once.
        if (c == lastWallHit && Time.time == lastWallHitTime)
            return;
        lastWallHit = c;
        lastWallHitTime = Time.time;

        c.GiveForce(contact.normal, Values.Instance.HitForce);
        LoseMass(c, Values.Instance.WallDamage, contact.normal);
    }

    /// <summary>
    /// The bubble pops: its mass spills out as pellets and the character bounces off.
    /// </summary>
    public void CharacterCollisionWithBouble(Bubble bubble, Character c, ContactPoint2D contact)
    {
        // Two characters may touch the same bubble in one step; only the first pops it.
        if (!bubble.CCollider.enabled)
            return;

        c.GiveForce(contact.normal, Values.Instance.HitForce);
        ThrowMass(bubble.Mass, bubble.transform.position, RandomColor(), Vector2.zero);
        bubble.Finalize();
    }

    void LoseMass(Character c, int amount, Vector2 away)
    {
        amount = Mathf.Min(amount, c.Mass);
        c.Mass -= amount;
        ThrowMass(amount, c.Position, colors[c.Type], away);
    }

    /// <summary>
    /// Throws the amount out as pellets, about one per 10 mass, in random directions leaning towards
    /// away. They stop after ExplosionDuration; if the pool runs dry the rest is lost.
    /// </summary>
    void ThrowMass(int amount, Vector2 center, Color color, Vector2 away)
    {
        if (amount <= 0)
            return;

        int count = Mathf.Clamp(amount / 10, 1, maxPelletsPerThrow);
        Explosion explosion = new Explosion(Values.Instance.ExplosionDuration);
        for (int i = 0; i < count; i++)
        {
            Collectible pellet = CollectiblePool.Instance.GetCollectible();
            if (pellet == null)
                break;

            // The first pellet also carries the remainder, so the whole amount is thrown.
            int pelletMass = amount / count + (i == 0 ? amount % count : 0);
            Vector2 direction = (GetRandomDirection() + away).normalized;
            pellet.InitializeWithMove(Mathf.Clamp(pelletMass / 10, 1, 5), pelletMass, color,
                center + direction * 0.5f, direction * throwForce * Random.Range(0.5f, 1f));
            explosion.collectibles.Add(pellet);
        }
        StartCoroutine(StopExplosion(explosion));
    }

    IEnumerator StopExplosion(Explosion explosion)
    {
        yield return new WaitForSeconds(explosion.duration);
        for (int i = 0; i < explosion.collectibles.Count; i++)
        {
            if (explosion.collectibles[i].IsAlive)
                explosion.collectibles[i].Velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// A dead opponent comes back after respawnDelay at a random position, with a new mass and name.
    /// </summary>
    public void AddDeadCharacter(Character c)
    {
        StartCoroutine(RespawnRoutine(c));
    }

    IEnumerator RespawnRoutine(Character c)
    {
        yield return new WaitForSeconds(respawnDelay);
        // A new game may have brought it back already.
        if (!c.IsAlive || !c.gameObject.activeInHierarchy)
            c.Initialize(c.Index, GetRandomPosition(spawnMargin), 0);
    }

    /// <summary>
    /// Called by the player when its death animation ends. Once a game, while a rewarded ad is
    /// loaded, the revive popup is offered; otherwise the game ends.
    /// </summary>
    public void PlayerDied()
    {
        if (!reviveShown && AdManager.Instance.IsRewardedAdLoaded())
        {
            reviveShown = true;
            waitingRevive = true;
            lifeOneLength = Time.time - gameStartTime;

            // The popup shows LastMass, the mass the player goes on with.
            ScoreManager.LastMass = PlayerCharacter.MaxMass;
            ScoreManager.LastMassB4Revive = PlayerCharacter.MaxMass;
            ScoreManager.LastKillB4Revive = PlayerCharacter.KillCount;
            ScoreManager.LastSurviveTimeB4Revive = PlayerCharacter.SurvivalTime;

            UIScreenController.instance.OpenRevivePopup();
        }
        else
        {
            EndGame();
        }
    }

    void RevivePopup_OnRevive()
    {
        if (!waitingRevive)
            return;
        waitingRevive = false;
        revived = true;
        ScoreManager.ReviveGame++;

        Vector3[] spawns = Values.Instance.PlayerSpawnPositions;
        PlayerCharacter.Revive(spawns[Random.Range(0, spawns.Length)], ScoreManager.LastMass);
        UIScreenController.instance.OpenGame();
    }

    void RevivePopup_OnReviveClose()
    {
        if (!waitingRevive)
            return;
        waitingRevive = false;
        EndGame();
    }

    void EndGame()
    {
        int mass = PlayerCharacter.MaxMass;
        int kills = PlayerCharacter.KillCount;
        float survive = PlayerCharacter.SurvivalTime;
        LastGameLenght = Time.time - gameStartTime;

        if (!revived)
        {
            // Without a revive the first life is the whole game.
            ScoreManager.LastMassB4Revive = mass;
            ScoreManager.LastKillB4Revive = kills;
            ScoreManager.LastSurviveTimeB4Revive = survive;
        }
        ScoreManager.LastMass = mass;
        ScoreManager.LastKill = kills;
        ScoreManager.LastSurviveTime = survive;
        ScoreManager.LastRank = PlayerCharacter.Rank;
        ScoreManager.TotalKillCount += kills;
        SendGameEvents(mass, kills, survive);

        trySkinIndex = -1;
        if (OnGameEnd != null)
            OnGameEnd();

        SkinCollection.Instance.CheckItems();
        if (SkinCollection.Instance.IndexList.Count > 0)
            UIScreenController.instance.OpenCongrats();
        else if (screenshotTaken)
            UIScreenController.instance.OpenScreenshot();
        else
            UIScreenController.instance.OpenMenu();
    }

    /// <summary>
    /// Life1 is the life before the revive; Life2total the whole revived game and Life2only what
    /// was added after the revive.
    /// </summary>
    void SendGameEvents(int mass, int kills, float survive)
    {
        float length = LastGameLenght;
        if (revived)
        {
            int massB4 = ScoreManager.LastMassB4Revive;
            int killsB4 = ScoreManager.LastKillB4Revive;
            float surviveB4 = ScoreManager.LastSurviveTimeB4Revive;
            SendLifeEvents(AnalyticManager.PlayTimeLife1Revived, AnalyticManager.LastMassLife1Revived, AnalyticManager.LastSurvivalTimeLife1Revived, AnalyticManager.LastKillCountLife1Revived,
                lifeOneLength, massB4, surviveB4, killsB4);
            SendLifeEvents(AnalyticManager.PlayTimeLife2total, AnalyticManager.LastMassLife2total, AnalyticManager.LastSurvivalTimeLife2total, AnalyticManager.LastKillCountLife2total,
                length, mass, survive, kills);
            SendLifeEvents(AnalyticManager.PlayTimeLife2only, AnalyticManager.LastMassLife2only, AnalyticManager.LastSurvivalTimeLife2only, AnalyticManager.LastKillCountLife2only,
                length - lifeOneLength, mass - massB4, survive - surviveB4, kills - killsB4);
        }
        else
        {
            SendLifeEvents(AnalyticManager.PlayTimeLife1NoRevived, AnalyticManager.LastMassLife1NoRevived, AnalyticManager.LastSurvivalTimeLife1NoRevived, AnalyticManager.LastKillCountLife1NoRevived,
                length, mass, survive, kills);
        }
        SendLifeEvents(AnalyticManager.PlayTime, AnalyticManager.LastMass, AnalyticManager.LastSurvivalTime, AnalyticManager.LastKillCount,
            length, mass, survive, kills);
        AnalyticManager.SendEvent(AnalyticManager.BestMass, ScoreManager.BestMass);
        AnalyticManager.SendEvent(AnalyticManager.BestSurvivalTime, ScoreManager.BestSurviveTime);
        AnalyticManager.SendEvent(AnalyticManager.BestKillCount, ScoreManager.BestKill);
    }

    static void SendLifeEvents(string timeId, string massId, string surviveId, string killId, float time, int mass, float survive, int kills)
    {
        AnalyticManager.SendEvent(timeId, time);
        AnalyticManager.SendEvent(massId, mass);
        AnalyticManager.SendEvent(surviveId, survive);
        AnalyticManager.SendEvent(killId, kills);
    }
}
