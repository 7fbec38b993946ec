// Play a game, steer and boost, pellets and bubbles, collisions, opponents, the ranking and the
// game's end; and the rules they rest on (mass levels, collision outcome by ratio, boost drain, opponents' tiers).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static GameManager Game { get { return GameManager.Instance; } }
    static PlayerCharacter Player { get { return Game.PlayerCharacter; } }
    /// <summary>
    /// The first entry of characters is the player, so the opponents are the rest. Each access
    /// builds a new list in the same order, so an index always names the same opponent.
    /// </summary>
    static List<Character> Opponents { get { return Game.characters.Skip(1).ToList(); } }
    /// <summary>
    /// Pellets are collected as children of the pool and filtered to live ones, so pellets that
    /// have been finalized are not counted.
    /// </summary>
    static IEnumerable<Collectible> Pellets { get { return CollectiblePool.Instance.GetComponentsInChildren<Collectible>().Where(c => c.IsAlive); } }

    /// <summary>A new start with no ad loaded, the name typed and play tapped on the first screen (after a second:
    /// a character counts as hit for the first DieAnimDuration seconds of the clock).</summary>
    static string Play(params string[] more)
    {
        Scene.Fresh();
        // "ad nofill" comes first so no ad is loaded for the game; the steps passed in are
        // appended after the play tap.
        return Scene.Run(new[] { "ad nofill", "wait 1", "type FirstScreen/NameInput Ace", "tap FirstScreen/PlayButton" }.Concat(more).ToArray());
    }

    /// <summary>Takes the opponents out of the field, for rules that a passing opponent would disturb.</summary>
    static void Alone()
    {
        // It deactivates each opponent's parent object; Back reactivates one of them by index.
        foreach (Character c in Opponents) c.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>Gives a character a mass and a place (taken at its next physics step) cleared of pellets.</summary>
    static void Put(Character c, Vector2 at, int mass)
    {
        c.SetPosition(at);
        c.Mass = mass;
        // ToList copies the matches before any are finalized, since Finalize changes IsAlive,
        // which the Pellets query filters on. Clearing pellets within 5 units stops the character
        // gaining mass on arrival, which would upset exact mass checks.
        foreach (Collectible p in Pellets.Where(p => Vector2.Distance(p.Position, at) < 5).ToList()) p.Finalize();
    }

    /// <summary>Ends the knock-back of an earlier hit, so the next hit pushes again.</summary>
    static void Unhit(Character c)
    {
        // Setting the private hitTime to -10 puts the last hit far in the past.
        typeof(Character).GetField("hitTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, -10f);
    }

    static Character Back(int index)
    {
        Character c = Opponents[index];
        c.transform.parent.gameObject.SetActive(true);
        return c;
    }

    static void Kill(Character c)
    {
        // Runs 1.1 s after Finalize so the steps that follow a death have run before the caller
        // checks the screen.
        c.Finalize();
        Scene.Run("wait 1.1");
    }

    [Fact]
    public void PlayStartsFromTheFirstScreenTheMenuAndTheSkinsScreen()
    {
        string screen = Play("wait 0.05", "screen");
        Assert.Contains("[GameScreen]", screen);
        Assert.DoesNotContain("[FirstScreen]", screen);
        Assert.Equal("Ace", Player.name);
        Assert.True(Player.IsAlive);
        Assert.Contains(Values.Instance.PlayerSpawnPositions, s => Vector2.Distance(s, Player.Position) < 0.5f);
        // All 14 opponents start alive, active and at or above 12, the lowest tier's floor.
        Assert.Equal(14, Opponents.Count(c => c.IsAlive && c.gameObject.activeInHierarchy && c.Mass >= 12));
        Assert.All(Opponents, c => Assert.Contains(c.name, Values.Instance.names));
        Assert.True(Pellets.Count() > 900);

        Kill(Player);
        Assert.Contains("[MenuScreen]", Scene.Run("screen"));
        Assert.Contains("[GameScreen]", Scene.Run("tap MenuScreen/PlayButton", "screen"));
        Assert.True(Player.IsAlive);

        Kill(Player);
        Assert.Contains("[SkinsScreen]", Scene.Run("tap SkinsButton", "screen"));
        screen = Scene.Run("tap SkinsScreen/PlayButton", "screen");
        Assert.Contains("[GameScreen]", screen);
        Assert.DoesNotContain("[SkinsScreen]", screen);
        Assert.True(Player.IsAlive);
        // Three games were started, from the first screen, the menu and the skins screen.
        Assert.Equal(3, ScoreManager.PlayTimes);
    }

    [Fact]
    public void TheStickTurnsThePlayerAndBoostRaisesItsSpeedAndDrainsItsMass()
    {
        Play("stick 1 0", "wait 0.2");
        Assert.Equal(new Vector2(1, 0), Player.MoveDirection);
        Vector2 before = Player.Position;
        Scene.Run("stick 0 -1", "wait 0.2");
        Assert.Equal(new Vector2(0, -1), Player.MoveDirection);
        Assert.True(Player.Position.y < before.y);
        Scene.Run("release", "wait 0.2");
        // Releasing the stick keeps the last direction instead of stopping.
        Assert.Equal(new Vector2(0, -1), Player.MoveDirection);

        // 500 is far above the 13 that boosting needs, so the drain can show.
        Player.Mass = 500;
        Scene.Run("boost on", "wait 0.2");
        Assert.Equal(Values.Instance.CharacterMaxSpeed, Player.Speed);
        Assert.True(Player.Mass < 500);
        Scene.Run("boost off", "wait 0.1");
        Assert.Equal(Values.Instance.CharacterInitialSpeed, Player.Speed);
        Scene.Run("boost on");
        // Deactivating the boost button ends its touch, even though boost was switched on just
        // before.
        Player.boostButton.gameObject.SetActive(false);
        Assert.False(Player.boostButton.IsTouching);

        // Two fingers down, the first lifts: the other one (finger 1, now the only touch) takes the stick.
        AnalogController stick = Object.FindAnyObjectByType<AnalogController>();
        // The fake touch and the pointer both use id 1, so the stick takes the drag from the
        // finger that remains.
        Input.touchList.Add(new Touch { fingerId = 1, position = stick.transform.parent.position });
        var pointer = new UnityEngine.EventSystems.PointerEventData(null) { pointerId = 1 };
        stick.OnBeginDrag(pointer);
        Assert.Equal(stick.gameObject, pointer.pointerDrag);
        Assert.True(stick.analogData.isActive);
    }

    [Fact]
    public void BoostDrainsConsumptionPerStartedThousandEachStepAndNeedsMoreThan13()
    {
        Play();
        Alone();
        Put(Player, new Vector2(40, 40), 1500);
        Scene.Run("boost on", "wait 0.1");
        // At 1500 each step drains 2, one per started thousand, so the steps in 0.1 s are half the
        // loss. At 1000 the drain is 1, so the same number of steps takes off that many. For
        // example, 1500 to 1490 means 5 steps, and 1000 then falls to 995.
        int steps = (1500 - Player.Mass) / 2;
        Assert.True(steps > 0);
        Assert.Equal(1500 - 2 * steps, Player.Mass);
        Put(Player, new Vector2(40, 40), 1000);
        Scene.Run("wait 0.1");
        Assert.Equal(1000 - steps, Player.Mass);
        Put(Player, new Vector2(40, 40), 13);
        Scene.Run("wait 0.1");
        // At 13 boost switches off and no mass is drained.
        Assert.False(Player.BoostEnabled);
        Assert.Equal(13, Player.Mass);
    }

    [Fact]
    public void PelletsArePulledAndSwallowedPoolsRefillAndBubblesSpawnAndBouncePellets()
    {
        Play();
        Alone();
        // 187 is the last mass of level 1 (level 2 starts at 188), so a pellet that adds 5 lifts
        // the player to 192 and level 2.
        Put(Player, new Vector2(40, 40), 187);
        Scene.Run("wait 0.05");
        Collectible pellet = CollectiblePool.Instance.GetCollectible();
        // The pellet lies 1.2 units to the right with no velocity, so only the magnet can bring it
        // in.
        pellet.InitializeWithMove(1, 5, Color.red, Player.Position + new Vector2(1.2f, 0), Vector2.zero);
        Scene.Run("wait 0.3");
        Assert.False(pellet.IsAlive);
        Assert.Equal(192, Player.Mass);
        Assert.Equal("Basic Red level 2", Player.transform.parent.GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.Equal(Values.Instance.MagnetRange + Values.Instance.MagnetGrowAmount, Player.magnet.cCollider.radius);

        // The field keeps 1000 pellets in reserve: what is over that goes back on the field.
        foreach (Collectible c in Pellets.Take(260).ToList()) c.Finalize();
        Scene.Run("wait 1");
        Assert.InRange(Pellets.Count(), 748, 750);

        Scene.Run("wait 1");
        // Single also checks that exactly one bubble is active by now.
        Bubble bubble = BubblePool.Instance.GetComponentsInChildren<Bubble>().Single(b => b.CCollider.enabled);
        Assert.InRange(bubble.Mass, 70, 130);
        pellet = CollectiblePool.Instance.GetCollectible();
        // The pellet starts 0.4 outside the bubble's right edge, heading left at 200. A positive x
        // velocity 0.05 s later shows it bounced.
        pellet.InitializeWithMove(1, 1, Color.red, bubble.transform.position + new Vector3(bubble.transform.localScale.x / 2 + 0.4f, 0), new Vector2(-200, 0));
        Scene.Run("wait 0.05");
        Assert.True(pellet.Velocity.x > 0);

        // With no free spot on the field the spawn round passes and the bubble stays in the pool.
        GameObject cover = new GameObject("Cover") { layer = MainScene.BubbleLayer };
        cover.AddComponent<CircleCollider2D>().radius = 200;
        cover.GetComponent<CircleCollider2D>().isTrigger = true;
        int spawned = BubblePool.Instance.GetComponentsInChildren<Bubble>().Count(b => b.CCollider.enabled);
        // The spawn round runs on a background thread, and the 20 s Join turns a round that never
        // finishes into a failed assert instead of a hung test.
        var spawnRound = new System.Threading.Thread(() => Scene.Run("wait 3.1")) { IsBackground = true };
        spawnRound.Start();
        Assert.True(spawnRound.Join(20000));
        Assert.Equal(spawned, BubblePool.Instance.GetComponentsInChildren<Bubble>().Count(b => b.CCollider.enabled));
        Object.Destroy(cover);

        // A top of the last level still pulls the field's pellets it passes.
        Put(Player, new Vector2(20, 40), 2000);
        // Moving right for 3 s across the field at the highest level, it must still pull in
        // pellets.
        Scene.Run("stick 1 0", "wait 3");
        Assert.True(Player.Mass > 2000);
    }

    [Fact]
    public void SevenLevelsByMassSetTheSpriteAndTheMagnetRadius()
    {
        Play();
        // The first mass of each of the seven levels. Each step of the loop checks the boundary
        // from both sides: mass 323 gives level 3, and 322 gives level 2.
        int[] firsts = { 1, 188, 323, 632, 974, 1454, 1915 };
        SpriteRenderer sprite = Player.transform.parent.GetComponentInChildren<SpriteRenderer>();
        for (int level = 0; level < 7; level++)
        {
            Player.Mass = firsts[level];
            Assert.Equal("Basic Red level " + (level + 1), sprite.sprite.name);
            Assert.Equal(Values.Instance.MagnetRange + level * Values.Instance.MagnetGrowAmount, Player.magnet.cCollider.radius);
            Player.Mass = firsts[level] - 1;
            // Level 1 has no level below it, so one under its first mass (0) still shows level 1,
            // hence Max.
            Assert.Equal("Basic Red level " + System.Math.Max(level, 1), sprite.sprite.name);
        }
        // A negative mass is clamped to 0.
        Player.Mass = -5;
        Assert.Equal(0, Player.Mass);
    }

    [Fact]
    public void CollisionsKillOrHurtWallsAndBubblesPushBackAndTheCameraZooms()
    {
        Play();
        Alone();
        Scene.Run("wait 2.1");
        Character prey = Back(10), peer = Back(11);
        Put(Player, new Vector2(40, 40), 100);
        // The prey sits 0.5 away with half the player's mass, light enough to be killed outright.
        Put(prey, new Vector2(40.5f, 40), 50);
        Scene.Run("wait 0.05");
        Assert.False(prey.IsAlive);
        Assert.Equal(1, Player.KillCount);
        Assert.True(FollowingCamera.instance.Cam.orthographicSize > Values.Instance.InitialCameraSize);

        Put(Player, new Vector2(0.3f, 40), 150); // on the seam of two wall pieces: one hit
        Scene.Run("wait 0.1");
        // Only one WallDamage is taken, so touching two wall pieces at once counts as a single
        // hit.
        Assert.Equal(150 - Values.Instance.WallDamage, Player.Mass);
        // The wall pushes the player back inside, to the right of x = 0.5.
        Assert.True(Player.Position.x > 0.5f);

        // Without clearing the earlier wall hit, the bubble hit would not push.
        Unhit(Player);
        Bubble bubble = BubblePool.Instance.GetComponentsInChildren<Bubble>().Single(b => b.CCollider.enabled);
        Vector2 at = bubble.transform.position;
        // The player is placed 0.2 outside the bubble's right edge. The bubble then pops (its
        // collider is disabled), adds pellets to the field and pushes the player more than 1 unit
        // to the right.
        Put(Player, at + new Vector2(bubble.transform.localScale.x / 2 + 0.2f, 0), 100);
        int pellets = Pellets.Count();
        Scene.Run("wait 0.05");
        Assert.False(bubble.CCollider.enabled);
        Assert.True(Pellets.Count() > pellets);
        Assert.True(Player.Position.x > at.x + 1);

        Unhit(Player);
        Put(Player, new Vector2(40, 40), 100);
        Put(peer, new Vector2(40.5f, 40), 90);
        Scene.Run("wait 0.05");
        // Both survive and each loses a fifth: 100 becomes 80 and 90 becomes 72.
        Assert.Equal(80, Player.Mass);
        Assert.Equal(72, peer.Mass);
        Scene.Run("wait 0.2");
        Assert.True(Vector2.Distance(Player.Position, peer.Position) > 1.5f);
        Assert.True(Player.IsAlive && peer.IsAlive);

        // A knock-back into a wall stops at the wall.
        Unhit(Player);
        Put(Player, new Vector2(2, 40), 150);
        // From x = 2 the push toward the left wall stops at about the wall's edge, the same x >
        // 0.5 that the wall hit left.
        Player.GiveForce(new Vector2(-1, 0), Values.Instance.HitForce);
        Scene.Run("wait 0.8");
        Assert.InRange(Player.Position.x, 0.49f, 0.6f);
    }

    [Fact]
    public void TheHeavierKillsAtTheBigDamageRatioElseBothLoseTheLightShareOnce()
    {
        Play();
        Character a = Opponents[10], b = Opponents[11], c = Opponents[12], d = Opponents[13];
        // Opponents may already have kills, so the count is compared with its starting value.
        int kills = a.KillCount;
        a.Mass = 100;
        b.Mass = 70;
        Game.CharacterCollision(a, b);
        // 70 is 70% of 100, which is light enough to be killed.
        Assert.False(b.IsAlive);
        Assert.Equal(kills + 1, a.KillCount);

        c.Mass = 100;
        d.Mass = 71;
        Game.CharacterCollision(c, d);
        // At 71 both survive and each loses a fifth: 100 becomes 80, and 71 becomes 56.8, rounded
        // to 57.
        Assert.Equal(80, c.Mass);
        Assert.Equal(57, d.Mass);

        c.Mass = d.Mass = 50;
        Game.CharacterCollision(c, d);
        // The reversed second call takes nothing more, so each of the two 50s ends at 40.
        Game.CharacterCollision(d, c);
        Assert.Equal(40, c.Mass);
        Assert.Equal(40, d.Mass);
        Assert.True(c.IsAlive && d.IsAlive);
    }

    [Fact]
    public void OpponentsMarkChaseFleeHuntWanderBoostAndComeBack()
    {
        Play();
        Alone();
        // Indexes are chosen by tier: 12 is in the light tier, while 4 and 0 are among the first
        // six, the hunters.
        AICharacter small = (AICharacter)Back(12), big = (AICharacter)Back(4), hunter = (AICharacter)Back(0), loner = (AICharacter)Back(13);
        Put(Player, new Vector2(40, 40), 100);
        Put(small, new Vector2(44, 40), 30);
        Put(big, new Vector2(36, 40), 1000);
        Put(hunter, new Vector2(70, 10), 10000);
        Put(loner, new Vector2(10, 70), 100);
        Scene.Run("wait 0.1");
        // The light one near the player shows the target mark, the heavy one shows the danger
        // mark, and a hunter far away shows no mark.
        Assert.Equal(small.targetSprite, small.markSpriteRenderer.sprite);
        Assert.True(small.markSpriteRenderer.gameObject.activeSelf);
        Assert.Equal(big.dangerSprite, big.markSpriteRenderer.sprite);
        Assert.False(hunter.markSpriteRenderer.gameObject.activeSelf);

        // curTarget is private, so it is read by reflection.
        FieldInfo target = typeof(AIPerception).GetField("curTarget", BindingFlags.NonPublic | BindingFlags.Instance);
        Vector2 wandering = loner.MoveDirection;
        Put(Player, new Vector2(40, 20), 100);
        Put(small, new Vector2(42, 60), 30);
        Put(big, new Vector2(40, 60), 1000);
        Scene.Run("wait 0.05");
        Assert.Equal(small, target.GetValue(big.perception));
        Scene.Run("wait 0.25");
        // A positive dot product means the small one is moving away from the big one that chose it
        // as its target.
        Assert.True(Vector2.Dot(small.MoveDirection, small.Position - big.Position) > 0);
        Assert.NotEqual(wandering, loner.MoveDirection);
        // The hunter has no target until the player is ranked first. At 20000 mass, after 0.6 s,
        // it targets the player.
        Assert.Null(target.GetValue(hunter.perception));

        Player.Mass = 20000;
        Scene.Run("wait 0.6");
        Assert.Equal(1, Player.Rank);
        Assert.Equal(Player, target.GetValue(hunter.perception));

        big.OpenBoost();
        Scene.Run("wait 0.05");
        Assert.True(big.BoostEnabled);
        Assert.Equal(Values.Instance.CharacterMaxSpeed, big.Speed);

        // At the border, inside an obstacle and wandering on a circle of radius 2, the forces stay finite and inward.
        Vector2 outward = new Vector2(1, 0);
        // Half a unit inside the east border and heading east, the border force points west.
        Assert.True(Steering.RunAwayFromBorder(outward, new Vector2(Values.Instance.AreaSize - 0.5f, 40), 1).x < 0);
        Assert.True(float.IsFinite(Steering.AvoidCollision(Player.GetComponent<Collider2D>(), outward, 1, Player.Position).magnitude));
        Vector2 displacement = Vector2.zero;
        // After 50 wander steps on a circle of radius 2, the displacement stays on or within that
        // radius; 2.001 allows for float error.
        for (int i = 0; i < 50; i++) Steering.Wander(outward, Vector2.zero, 1, 1, 2, 60, ref displacement);
        Assert.InRange(displacement.magnitude, 0, 2.001f);

        // Near a wall it sees the wall pieces beside it and turns away from them.
        Put(loner, new Vector2(2, 70), 100);
        Scene.Run("wait 0.05");
        Assert.NotEmpty((List<Wall>)typeof(AIPerception).GetField("walls", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loner.perception));
        Scene.Run("wait 0.25");
        Assert.True(loner.MoveDirection.x > 0.5f);
        Assert.Equal(100, loner.Mass);

        Game.respawnDelay = 0.5f;
        Kill(loner);
        // Right after death the parent object is off, and it is back, alive and renamed from the
        // name list, once the 0.5 s delay has passed.
        Assert.False(loner.transform.parent.gameObject.activeSelf);
        Scene.Run("wait 0.6");
        Assert.True(loner.IsAlive && loner.gameObject.activeInHierarchy);
        Assert.Contains(loner.name, Values.Instance.names);
    }

    [Fact]
    public void OpponentsTakeTheirMassByTierAndFollowAVeryHeavyPlayer()
    {
        Play();
        for (int i = 0; i < 14; i++)
        {
            // The mass range depends on the index: 0–2 get 5000–13000, 3–5 get 1000–6500, 6–9 get
            // 333–2600 and 10–13 get 12–867. Only the first six are hunters.
            var (low, high) = i < 3 ? (5000, 13000) : i < 6 ? (1000, 6500) : i < 10 ? (333, 2600) : (12, 867);
            Assert.InRange(Opponents[i].Mass, low, high);
            Assert.Equal(i < 6, ((AICharacter)Opponents[i]).IsHunter);
        }
        Player.Mass = 20000;
        Opponents[0].Initialize(0, new Vector2(10, 10), 0);
        // Against a 20000 player, a re-initialized top opponent takes 75% to 97.5% of that mass:
        // 15000 to 19500.
        Assert.InRange(Opponents[0].Mass, 15000, 19500);
    }

    [Fact]
    public void TheRankingShowsTheTopMassesAndThePlayersStats()
    {
        Play();
        Alone();
        string screen = Scene.Run("wait 0.6", "screen");
        Character top = Game.characters.OrderByDescending(c => c.Mass).First();
        Assert.Contains("Name1: " + top.name, screen);
        int[] scores = Enumerable.Range(1, 5).Select(i => int.Parse(Line(screen, "Score" + i))).ToArray();
        // The five ranking scores must be in descending order.
        Assert.Equal(scores.OrderByDescending(s => s), scores);

        Player.Mass = 20000;
        screen = Scene.Run("wait 0.5", "screen");
        Assert.Contains("Name1: Ace", screen);
        // Once the player leads, the top score is the player's own mass.
        Assert.Equal(Line(screen, "Score1"), Line(screen, "PlayerMass"));
        Assert.Equal(Player.KillCount.ToString(), Line(screen, "PlayerKills"));
        // The shown survival time is an integer, so it is allowed to differ from the exact time by
        // up to 0.6 s.
        Assert.Equal(Player.SurvivalTime, int.Parse(Line(screen, "PlayerSurvival")), 0.6);
    }

    static string Line(string screen, string name)
    {
        // Finds the first line whose trimmed text starts with the name plus ": " and returns the
        // trimmed part after it. Including ": " in the match keeps Score1 from matching a longer
        // name such as Score10.
        return screen.Split('\n').First(l => l.Trim().StartsWith(name + ": ")).Split(": ")[1].Trim();
    }

    [Fact]
    public void WhenThePlayerDiesWithNoAdLoadedTheGameEndsWithScoresAndMenuStats()
    {
        Play();
        Alone();
        // A stored best mass of 5000 is above what this game reaches, so it must remain; the
        // stored 4 total kills should become 5.
        PlayerPrefs.SetInt("BestMass", 5000);
        PlayerPrefs.SetInt("TotalKillCount", 4);
        Character prey = Back(10), killer = Back(0);
        Put(Player, new Vector2(40, 40), 300);
        Put(prey, new Vector2(40.5f, 40), 50);
        Scene.Run("wait 0.3");
        // The player first eats the prey for one kill, then a 5000 killer is placed 0.5 away.
        Put(killer, Player.Position + new Vector2(0.5f, 0), 5000);
        string output = Scene.Run("wait 1.2", "screen");

        Assert.False(Player.IsAlive);
        Assert.DoesNotContain("[RevivePopup]", output);
        Assert.Contains("[MenuScreen]", output);
        int mass = Player.MaxMass;
        // The maximum is at least the 300 the player started with, since it also ate the prey.
        Assert.True(mass >= 300);
        Assert.Equal(mass, ScoreManager.LastMass);
        Assert.Equal(5000, ScoreManager.BestMass);
        Assert.Equal(1, ScoreManager.LastKill);
        Assert.Equal(1, ScoreManager.BestKill);
        Assert.Equal(5, ScoreManager.TotalKillCount);
        Assert.Equal(Player.SurvivalTime, ScoreManager.LastSurviveTime);
        // This game's survival time has also become the best.
        Assert.Equal(ScoreManager.LastSurviveTime, ScoreManager.BestSurviveTime);
        Assert.Contains("[Analytics] GD_Last_Mass_Life1_NoRevive = " + mass, output);
        Assert.Contains("[Analytics] GD_Last_KillCount = 1", output);
        Assert.Contains("[Analytics] GD_Best_Mass = 5000", output);
        Assert.Contains("LastMass: " + mass, output);
        Assert.Contains("BestMass: 5000", output);
        Assert.Contains("LastKill: 1", output);
        Assert.Contains("BestKill: 1", output);
        Assert.Contains("LastSurvival: " + ScoreManager.LastSurviveTime.ToString("0"), output);
    }
}
