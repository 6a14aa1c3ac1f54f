/*
 * Plays level 1 (or level 2) through the host and checks the player, pickups, hazards, enemies,
 * platforms and the death and game-over flow. Time moves only through "wait" commands, input
 * through "axis" and "press", and collisions are sent by object name. Every timing is bracketed by
 * an assertion just before the expected moment and one just after it. Restart quits, which saves,
 * and starts again on the same data folder, so lives and progress carry over while the level's
 * objects come back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    static Player P { get { return Player.GetComponent<Player>(); } }

    /// <summary>
    /// Counts the spawned copies of a prefab, which Unity names with a "(Clone)" suffix.
    /// </summary>
    static int Count(string name) { return Engine.Objects.Count(o => o.name == name + "(Clone)"); }

    /// <summary>
    /// The revive panel must still be hidden 1.9 s after the killing step and shown 0.2 s later.
    /// This places the death panel between 1.9 and 2.1 s after the hit.
    /// </summary>
    static void AssertKilled(string step)
    {
        Do(step, "wait 1.9");
        Assert.False(Find("RessurectForAdPanel").activeSelf);
        Do("wait 0.2");
        Assert.True(Find("RessurectForAdPanel").activeSelf);
    }

    /// <summary>
    /// charSelected 1 spawns the "Max" prefab at the spawn point. After the 1.2 s load and another
    /// 2.7 s, movement is still locked and the control canvas hidden. Both change within the next
    /// 0.2 s.
    /// </summary>
    [Fact]
    public void StartSpawnsTheSelectedCharacterAndLocksInputFor3Seconds()
    {
        Global.charSelected = 1;
        PassLevelsBefore(2);
        ToLevelSelect();
        Assert.Contains("GameDinamytePanel shown", Do("Town1 OnMouseUpAsButton", "LevelButton2 Clicked", "LevelSelectManager Play", "wait 1.2"));
        Assert.Equal("Level_2", Scene);
        Assert.Equal("Max(Clone)", Player.name);
        Assert.Equal(Find("SpawnPoint").transform.position.x, Player.transform.position.x);
        Assert.True(Find("GameDinamytePanel").activeSelf);
        Do("wait 2.7");
        Assert.True(P.movingIsNotAllowed);
        Assert.False(Find("ControlCanvas").activeSelf);
        Do("wait 0.2");
        Assert.False(P.movingIsNotAllowed);
        Assert.True(Find("ControlCanvas").activeSelf);
    }

    /// <summary>
    /// Holding right for 0.5 s moves the player past x = 1 unflipped. A shot flies right and is
    /// gone within 0.5 s. Facing left flips the sprite and shoots left.
    /// </summary>
    [Fact]
    public void ControlRunsJumpsTwiceLandsShootsAndStopsAtTheWall()
    {
        PlayLevel(1);
        Animator anim = Player.GetComponent<Animator>();
        SpriteRenderer sprite = Player.GetComponent<SpriteRenderer>();
        Do("axis Horizontal 1", "wait 0.5");
        Assert.True(Player.transform.position.x > 1 && !sprite.flipX);
        Do("press Fire1", "wait 0.1");
        Assert.Equal("PlayerMissile", Find("PlayerBullet").tag);
        Assert.True(Find("PlayerBullet").GetComponent<Rigidbody2D>().velocity.x > 0);
        Do("wait 0.4");
        Assert.Null(Find("PlayerBullet"));

        Do("axis Horizontal -1");
        Assert.True(sprite.flipX);
        Do("press Fire1", "wait 0.02");
        Assert.True(Find("PlayerBullet").GetComponent<Rigidbody2D>().velocity.x < 0);
        // Runs left until the animator speed drops to zero or 200 steps of 0.02 s pass. The player
        // then rests against the wall near x = -5 and stays there.
        for (int i = 0; i < 200 && anim.GetFloat("Speed") > 0; i++) Do("wait 0.02");
        Do("wait 0.5");
        float x = Player.transform.position.x, ground = Player.transform.position.y;
        Assert.InRange(x, -5.01f, -4.99f);
        Do("wait 0.5");
        Assert.Equal(0, anim.GetFloat("Speed"));
        Assert.Equal(x, Player.transform.position.x);

        // A second press in the air sets usedSecondJump. Landing spawns a second particle clone
        // and clears both jump flags. All particles are gone within 1 s, and the player is back at
        // ground height.
        Do("axis Horizontal 0", "press Jump", "wait 0.1");
        Assert.True(P.isJumping && Player.transform.position.y > ground);
        Do("wait 0.3", "press Jump");
        Assert.True(P.usedSecondJump);
        Assert.Equal(1, Count("LandAndJumpParticles"));
        for (int i = 0; i < 200 && Count("LandAndJumpParticles") < 2; i++) Do("wait 0.02");
        Assert.False(P.isFalling || P.usedSecondJump);
        Do("wait 1");
        Assert.Equal(0, Count("LandAndJumpParticles"));
        Assert.InRange(Player.transform.position.y, ground - 0.01f, ground + 0.01f);

        // a third press, as the feet pass the Coin on the way down, waits for the ground
        Player.transform.position = Find("Coin").transform.position;
        Do("wait 0.5", "press Jump", "wait 0.4", "press Jump", "wait 0.3");
        for (int i = 0; i < 200 && Player.transform.position.y > 4.2f; i++) Do("wait 0.02");
        float low = Player.transform.position.y;
        Do("press Jump");
        // The loop's iterator does the waiting while the body records the height. The loop stops
        // at the first step where the player rises above the lowest point seen. A lowest point
        // near the ground shows that the third jump began only after landing.
        for (int i = 0; i < 200 && Player.transform.position.y <= low; i++, Do("wait 0.02")) low = Player.transform.position.y;
        Assert.InRange(low, ground - 0.01f, ground + 0.5f);
    }

    /// <summary>
    /// A coin raises the level count, updates the label, plays the coin clip and removes itself. A
    /// diamond adds a gem and shows its panel for between 1.9 and 2.1 s.
    /// </summary>
    [Fact]
    public void PickupsCountCoinsGemsDinamyteAndLives()
    {
        PlayLevel(1);
        Do("Coin OnTriggerEnter2D Player");
        Assert.Equal(1, Game.coinsThisLevel);
        Assert.Equal("1", Get<Text>("CoinsLabel").text);
        Assert.Same(P.coinClip, P.audioSource.clip);
        Assert.Null(Find("Coin"));

        Do("Diamond OnTriggerEnter2D Player");
        Assert.Equal(1, Global.gems);
        Assert.True(Find("DiamondsPanel").activeSelf);
        Do("wait 1.9");
        Assert.True(Find("DiamondsPanel").activeSelf);
        Do("wait 0.2");
        Assert.False(Find("DiamondsPanel").activeSelf);

        Do("Dinamyte1 OnTriggerEnter2D Player");
        Assert.Equal(Color.white, Get<Image>("GameDinamyte1").color);

        // Touching the life box raises 8 lives to 9 and removes it. Restart keeps the saved 9, so
        // shooting the restored box gives 10.
        Global.lives = 8;
        Do("LivePopCollider OnCollisionEnter2D Player");
        Assert.Equal(9, Global.lives);
        Assert.True(Find("LivesPanel").activeSelf);
        Assert.Equal("9/10", Get<Text>("LivesLabel").text);
        Assert.Null(Find("LiveBox"));
        Restart();
        PlayLevel(1);
        Do("press Fire1", "LiveBox OnCollisionEnter2D PlayerMissile");
        Assert.Equal(10, Global.lives);
        Assert.True(Find("LivesPanel").activeSelf);
    }

    /// <summary>
    /// Hitting Box/0 from the player removes the box. Its coin rises above y = 4 and falls back
    /// below within 1.5 s.
    /// </summary>
    [Fact]
    public void BoxesPopCoinsOrADiamondBlocksBreakAndBoxesAreCounted()
    {
        PlayLevel(1);
        Do("Box/0 OnCollisionEnter2D Player", "wait 0.1");
        Assert.Null(Find("Box"));
        Assert.True(Find("BoxCoin").transform.position.y > 4);
        Do("wait 1.4");
        Assert.True(Find("BoxCoin").transform.position.y < 4);
        // The fixed seed makes the special box's drop repeatable. The accepted results are six
        // coins or one coin plus one diamond.
        Random.InitState(7);
        Do("press Fire1", "SpecialBox OnCollisionEnter2D PlayerMissile");
        Assert.Null(Find("SpecialBox"));
        int coins = Count("BoxCoin"), gems = Count("BoxDiamond");
        Assert.True(coins == 6 && gems == 0 || coins == 1 && gems == 1);
        Do("BreakableBlock/0 OnCollisionEnter2D Player");
        Assert.Null(Find("BreakableBlock"));
        Assert.Equal(1, Count("BlockPieces"));
        // After the win, the popped-boxes label reads 2: the plain box and the special box. The
        // breakable block is not counted.
        Do("WinGoal OnTriggerEnter2D Player", "wait 2.1");
        Assert.Equal("2", Get<Text>("BoxesPoppedGWLabel").text);
        Restart();
        PlayLevel(1);
        Do("press Fire1", "Box OnCollisionEnter2D PlayerMissile");
        Assert.Null(Find("Box"));
        Assert.Equal(1, Count("BoxCoin"));
    }

    /// <summary>
    /// Nitro blows up as soon as it is touched. The player has already left its hit box, so no
    /// death panel follows within 2.1 s.
    /// </summary>
    [Fact]
    public void TntWarnsThenBlowsNitroBlowsAtOnceAShotBlowsEitherAndTheBlastKills()
    {
        PlayLevel(1);
        Do("NitroHitBox OnTriggerEnter2D Player", "NitroHitBox OnTriggerExit2D Player", "Nitro OnCollisionEnter2D Player");
        Assert.Null(Find("Nitro"));
        Do("wait 2.1");
        Assert.False(Find("RessurectForAdPanel").activeSelf);
        // TNT starts its warning animation and is still there 2.9 s after the touch. It is gone
        // once the player dies.
        Do("TNTHitBox OnTriggerEnter2D Player", "TNT OnCollisionEnter2D Player");
        Assert.True(Get<Animator>("TNT").GetBool("boutToBlow"));
        Do("wait 2.9");
        Assert.NotNull(Find("TNT"));
        AssertKilled("wait 0.1");
        Assert.Null(Find("TNT"));

        Restart();
        PlayLevel(1);
        // After Restart, a missile destroys both TNT and Nitro at once.
        Do("press Fire1", "TNT OnCollisionEnter2D PlayerMissile", "Nitro OnCollisionEnter2D PlayerMissile");
        Assert.Null(Find("TNT"));
        Assert.Null(Find("Nitro"));
    }

    /// <summary>
    /// 250 steps of 0.02 s cover 5 s. The fire collider being on for 98 to 102 steps means about 2
    /// s of burning. The axe's joint angle swings to about 55 to 60 degrees each way.
    /// </summary>
    [Fact]
    public void HazardsKillFireBurnsTwoSecondsOfFiveTheAxeSwingsAndTorchesAreJuggled()
    {
        PlayLevel(1);
        BoxCollider2D fire = Get<BoxCollider2D>("FireParticles");
        HingeJoint2D axe = Get<HingeJoint2D>("SwingingHazard");
        int burning = 0;
        float min = 0, max = 0;
        for (int i = 0; i < 250; i++)
        {
            Do("wait 0.02");
            if (fire.enabled) burning++;
            min = System.Math.Min(min, axe.jointAngle);
            max = System.Math.Max(max, axe.jointAngle);
        }
        Assert.InRange(burning, 98, 102);
        Assert.InRange(max, 55, 60);
        Assert.InRange(min, -60, -55);

        GameObject torch = Find("Torch");
        // The juggler's trigger destroys the held torch, and a new Torch object takes its place.
        Do("Torch OnTriggerEnter2D Jugler");
        Assert.True(torch == null);
        Assert.NotNull(Find("Torch"));

        // While the fire's collider is off, touching it is ignored. Once it is back on, the same
        // touch kills.
        for (int i = 0; i < 250 && fire.enabled; i++) Do("wait 0.02");
        Assert.StartsWith("(FireParticles's collider is switched off)", Do("FireParticles OnTriggerEnter2D Player"));
        for (int i = 0; i < 250 && !fire.enabled; i++) Do("wait 0.02");
        AssertKilled("FireParticles OnTriggerEnter2D Player");
        // After death the player's collider is off, so further hazards are ignored. Each listed
        // hazard is then checked alone on a fresh restart.
        Assert.StartsWith("(Player's collider is switched off)", Do("Hazard OnTriggerEnter2D Player"));
        foreach (string hit in new[] { "Torch OnTriggerEnter2D", "Hazard OnTriggerEnter2D", "PlaneBullet OnCollisionEnter2D", "SwingingHazard OnTriggerEnter2D", "MovingEnemy OnCollisionEnter2D" })
        {
            Restart();
            PlayLevel(1);
            AssertKilled(hit + " Player");
        }
    }

    [Fact]
    public void EnemiesPatrolDieFromMissilesShootBurstsAndThePlaneBombs()
    {
        // The plane starts near y = 8 with four bomb zones and four plane bullets, and climbs past
        // 9 within 1 s.
        PlayLevel(1);
        GameObject plane = Find("EnemyPlane");
        Assert.InRange(plane.transform.position.y, 7.8f, 8);
        Assert.Equal(4, Find("AirBombZone").transform.childCount);
        Assert.Equal(4, Count("PlaneBullet"));
        Do("wait 1");
        Assert.True(plane.transform.position.y > 9);
        GameObject walker = Find("MovingEnemy"), walkerLeft = Find("MovingEnemyLeft");
        // The array holds the minimum and maximum x of each walker. Entries start at 99 and 0 so
        // the first position replaces them. Over 5.2 s the walkers cover about 50 to 55 and 56 to
        // 60, and the plane is destroyed by the end.
        float[] x = { 99, 0, 99, 0 };
        for (int i = 0; i < 260; i++)
        {
            Do("wait 0.02");
            x[0] = System.Math.Min(x[0], walker.transform.position.x);
            x[1] = System.Math.Max(x[1], walker.transform.position.x);
            x[2] = System.Math.Min(x[2], walkerLeft.transform.position.x);
            x[3] = System.Math.Max(x[3], walkerLeft.transform.position.x);
        }
        Assert.True(plane == null);
        Assert.Equal(new[] { 50f, 55, 56, 60 }, x.Select(v => System.MathF.Round(v)));

        // A missile switches off each walker's collider. A second shot at a dead walker is
        // ignored, so the slain count stays 2. Both bodies vanish between 5.9 and 6.1 s later.
        Do("press Fire1", "MovingEnemy OnCollisionEnter2D PlayerMissile", "MovingEnemyLeft OnCollisionEnter2D PlayerMissile");
        Assert.False(walker.GetComponent<BoxCollider2D>().enabled || walkerLeft.GetComponent<BoxCollider2D>().enabled);
        Do("press Fire1");
        Assert.StartsWith("(MovingEnemy's collider is switched off)", Do("MovingEnemy OnCollisionEnter2D PlayerMissile"));
        Assert.Equal(2, Game.enemiesSlain);
        Do("wait 5.9");
        Assert.True(walker != null);
        Do("wait 0.2");
        Assert.True(walker == null && walkerLeft == null);

        // Entering the shooter's range fires a first bullet leftward within 0.45 s. 4.3 s later,
        // ten bullets exist.
        Do("ShootingEnemy OnTriggerEnter2D Player", "wait 0.45");
        Assert.Equal(1, Count("Bullet"));
        Assert.True(Find("Bullet").GetComponent<Rigidbody2D>().velocity.x < 0);
        Do("wait 4.3");
        Assert.Equal(10, Count("Bullet"));
        AssertKilled("Bullet OnCollisionEnter2D Player");
    }

    [Fact]
    public void PlatformsMoveToTheirTargetsAndBackThinComesBackUnstableHoldsItsTilt()
    {
        // Over 4.2 s the player rides the up platform with its feet on the platform's top edge.
        // The recorded extremes are y 3 to 6 for the vertical platforms and x 78 to 82 and 86 to
        // 90 for the horizontal ones.
        PlayLevel(1);
        string[] names = { "UpMovingPlatform", "DownMovingPlatform", "LeftMovingPlatform", "RightMovingPlatform" };
        float[] lo = { 99, 99, 99, 99 }, hi = new float[4];
        Player.transform.position = Find("UpMovingPlatform").transform.position + new Vector3(0, 2);
        float top = 0;
        for (int f = 0; f < 210; f++)
        {
            Do("wait 0.02");
            if (f > 10) Assert.InRange(Get<Collider2D>("UpMovingPlatform").bounds.max.y - Player.GetComponent<Collider2D>().bounds.min.y, -0.01f, 0.01f);
            top = System.Math.Max(top, Player.transform.position.y);
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = Find(names[i]).transform.position;
                lo[i] = System.Math.Min(lo[i], i < 2 ? p.y : p.x);
                hi[i] = System.Math.Max(hi[i], i < 2 ? p.y : p.x);
            }
        }
        Assert.Equal(new[] { 3f, 3, 78, 86, 6, 6, 82, 90 }, lo.Concat(hi).Select(v => System.MathF.Round(v)));
        Assert.True(top > 7.5f);
        // Standing on the right-moving platform keeps the player's offset from it to three
        // decimals over 1 s. The player can still jump off it.
        Player.transform.position = new Vector2(Find("RightMovingPlatform").transform.position.x, 6);
        Do("wait 0.5");
        float from = Player.transform.position.x - Find("RightMovingPlatform").transform.position.x;
        Do("wait 1");
        Assert.Equal(from, Player.transform.position.x - Find("RightMovingPlatform").transform.position.x, 3);
        Do("press Jump", "wait 0.3");
        Assert.True(Player.transform.position.y > 7);

        // After a touch and a downward push, the thin platform has fallen below y = 4 at 2.9 s. It
        // is back at (94, 4) by 3.1 s.
        Rigidbody2D thin = Get<Rigidbody2D>("ThinPlatform");
        Do("ThinPlatform OnCollisionEnter2D Player");
        thin.velocity = new Vector2(0, -1);
        Do("wait 2.9");
        Assert.True(thin.position.y < 4);
        Do("wait 0.2");
        Assert.Equal(new Vector2(94, 4), thin.position);

        // Any tilt past 20 degrees either way is brought back to exactly ±20 within one 0.02 s
        // step.
        Rigidbody2D unstable = Get<Rigidbody2D>("UnstablePlatform");
        unstable.rotation = 35;
        Do("wait 0.02");
        Assert.Equal(20, unstable.rotation);
        unstable.rotation = -35;
        Do("wait 0.02");
        Assert.Equal(-20, unstable.rotation);
    }

    /// <summary>
    /// The first death shows no revives and a disabled revive button, and reviving is refused. An
    /// ad grants three revives. Reviving puts the player at the touched checkpoint and unlocks
    /// movement.
    /// </summary>
    [Fact]
    public void DeathOffersRevivesForAnAdReviveAtTheCheckPointOrDecline()
    {
        PlayLevel(1);
        Do("CheckPoint OnTriggerEnter2D Player");
        AssertKilled("Hazard OnTriggerEnter2D Player");
        Assert.Equal("No revives left", Get<Text>("ResAvailableLabel").text);
        Assert.False(Get<Button>("RessurectButton").interactable);
        Assert.StartsWith("(", Do("GameManager RessurectViaGamesButtonClicked"));
        Do("GameManager GetMoreRes", "wait 1.1");
        Assert.Equal("3 revives left", Get<Text>("ResAvailableLabel").text);
        Assert.True(Get<Button>("RessurectButton").interactable);
        Do("GameManager RessurectViaGamesButtonClicked");
        Assert.Equal(Find("CheckPoint").transform.position.x, Player.transform.position.x);
        Assert.False(P.movingIsNotAllowed || Find("RessurectForAdPanel").activeSelf);

        // The next death shows one revive fewer. Declining ends the game and removes the player.
        AssertKilled("Hazard OnTriggerEnter2D Player");
        Assert.Equal("2 revives left", Get<Text>("ResAvailableLabel").text);
        Do("GameManager GameOverAfterRessurectionDeclined");
        Assert.True(Game.gameIsOver && Player == null);
        Assert.False(Find("RessurectForAdPanel").activeSelf);
    }

    /// <summary>
    /// Declining costs a life, 10 to 9. The game-over panel appears between 1.4 and 1.6 s later.
    /// </summary>
    [Fact]
    public void GameOverSpendsALifeAndAtNoLivesRestartWaitsForAnAd()
    {
        PlayLevel(1);
        AssertKilled("Hazard OnTriggerEnter2D Player");
        Do("GameManager GameOverAfterRessurectionDeclined", "wait 1.4");
        Assert.Equal(9, Global.lives);
        Assert.False(Find("GameOverPanel").activeSelf);
        Do("wait 0.2");
        Assert.True(Find("GameOverPanel").activeSelf);
        Assert.Equal("9/10", Get<Text>("GOLivesLabel").text);

        // Losing the last life shows 0/10 in red and the offer panel, and restart is refused. The
        // ad brings lives to 3 and enables restart, which reloads Level_1 with a player.
        Global.lives = 1;
        Do("GameManager RestartLvel", "wait 5.2");
        Assert.False(Find("GameOverPanel").activeSelf);
        AssertKilled("Hazard OnTriggerEnter2D Player");
        Do("GameManager GameOverAfterRessurectionDeclined", "wait 1.6");
        Assert.Equal("0/10", Get<Text>("GOLivesLabel").text);
        Assert.Equal(Color.red, Get<Text>("GOLivesLabel").color);
        Assert.True(Find("GOGetMoreResPanel").activeSelf);
        Assert.StartsWith("(", Do("GameManager RestartLvel"));
        Do("GameManager GOGetMoreRes", "wait 1.1");
        Assert.Equal("3/10", Get<Text>("GOLivesLabel").text);
        Assert.True(Get<Button>("GORestartButton").interactable);
        Do("GameManager RestartLvel", "wait 2.2");
        Assert.Equal("Level_1", Scene);
        Assert.False(Find("GameOverPanel").activeSelf);
        Assert.NotNull(Player);
    }

    /// <summary>
    /// One ad grants three revives, and each of the first three deaths is revived. The fourth death
    /// shows no revive panel, ends the game, and the game-over panel follows within 3.6 s.
    /// </summary>
    [Fact]
    public void TheFourthDeathInALevelIsGameOver()
    {
        PlayLevel(1);
        for (int death = 1; death <= 3; death++)
        {
            AssertKilled("Hazard OnTriggerEnter2D Player");
            if (death == 1) Do("GameManager GetMoreRes", "wait 1.1");
            Do("GameManager RessurectViaGamesButtonClicked");
        }
        Do("Hazard OnTriggerEnter2D Player", "wait 2.1");
        Assert.True(Game.gameIsOver);
        Assert.False(Find("RessurectForAdPanel").activeSelf);
        Do("wait 1.5");
        Assert.True(Find("GameOverPanel").activeSelf);
    }
}
