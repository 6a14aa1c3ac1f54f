/*
 * Drives the three boss fights and a boss win through GameTest's helpers. Each test starts a level
 * with PlayLevel, then feeds Do steps such as waits in seconds, Fire1 presses, and trigger or
 * collision events between named objects. It then checks the boss phase, spawned clones, shields,
 * the boss health bar and the win screen. Clone counts include every copy still present, not only
 * new ones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>
    /// Matches only the exact name a copy gets from Instantiate, the prefab name plus (Clone).
    /// NitroOnPoints pairs the i-th entry with NitroPoint i+1, so it needs this list in spawn
    /// order.
    /// </summary>
    static List<GameObject> Clones(string prefab) { return Engine.Objects.Where(o => o.name == prefab + "(Clone)").ToList(); }

    /// <summary>
    /// Vector3 is compared field by field with no tolerance, so each box must sit exactly on its
    /// point; count 0 checks only that none are left.
    /// </summary>
    static void NitroOnPoints(int count)
    {
        List<GameObject> boxes = Clones("BossNitro");
        Assert.Equal(count, boxes.Count);
        for (int i = 0; i < count; i++) Assert.Equal(Find("NitroPoint" + (i + 1)).transform.position, boxes[i].transform.position);
    }

    /// <summary>
    /// The newest missile must fly from the boss toward the player at speed 6, aimed from where
    /// both stand now. A player 3 right and 4 up of the boss gives (0.6, 0.8) × 6 = (3.6, 4.8),
    /// matched within 1e-5.
    /// </summary>
    static void MissilesAtPlayer(int count)
    {
        List<GameObject> missiles = Clones("BossMissile");
        Assert.Equal(count, missiles.Count);
        Vector2 aim = ((Vector2)(Player.transform.position - Game.boss.transform.position)).normalized * 6;
        Assert.Equal(aim, missiles.Last().GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void DayBossShootsThenSpawnsNitroOnThePointsAndBlowsIt()
    {
        Assert.Contains("ShieldsLabel: 3", PlayLevel(10));
        DayBoss boss = Game.boss.GetComponent<DayBoss>();
        Assert.Equal(DayBoss.Phase.shootPlayer, boss.currentPhase);
        Assert.True(Get<BoxCollider2D>("Shooter1").enabled && Get<BoxCollider2D>("Shooter2").enabled);
        // Touching Shooter1 starts the burst; a second later the boss still shoots but both
        // shooter triggers are switched off.
        Do("Shooter1 OnTriggerEnter2D Player", "wait 1");
        Assert.Equal(DayBoss.Phase.shootPlayer, boss.currentPhase);
        Assert.False(Get<BoxCollider2D>("Shooter1").enabled || Get<BoxCollider2D>("Shooter2").enabled);
        // At three seconds the air-bomb phase has its zone on and the first box on NitroPoint1;
        // five seconds on, the zone is off and all six boxes are placed.
        Do("wait 2");
        Assert.Equal(DayBoss.Phase.airBombSpawnTNT, boss.currentPhase);
        Assert.True(Get<BoxCollider2D>("AirBombZone").enabled);
        NitroOnPoints(1);
        Do("wait 5");
        Assert.False(Get<BoxCollider2D>("AirBombZone").enabled);
        NitroOnPoints(6);
        // the player stands in the first box's blast only
        Do("BossNitroHitBox OnTriggerEnter2D Player", "wait 1.8");
        Assert.Equal(DayBoss.Phase.TNTBlow, boss.currentPhase);
        NitroOnPoints(6);
        Do("wait 0.5");
        NitroOnPoints(0);
        Assert.Equal("2", Get<Text>("ShieldsLabel").text);
        Do("wait 2.5");
        Assert.Equal(DayBoss.Phase.shootPlayer, boss.currentPhase);
        Assert.True(Get<BoxCollider2D>("Shooter1").enabled);
        // its phase's end ended the contact: one burst only
        Assert.Equal(10, Clones("Bullet").Count);
        Do("Bullet OnCollisionEnter2D Player");
        Assert.Equal("1", Get<Text>("ShieldsLabel").text);
        Assert.False(Find("RessurectForAdPanel").activeSelf);
        Assert.Equal(10, Global.lives);
    }

    [Fact]
    public void ForestBossShootsShakesDropsStonesAndSpawnsWalkers()
    {
        PlayLevel(20);
        ForestBoss boss = Game.boss.GetComponent<ForestBoss>();
        Animator camera = Camera.main.GetComponent<Animator>();
        // The waits add up to one full cycle of 10 seconds, 2 + 3.4 + 3.6 + 1. The sixth missile
        // counted at the end shows the first five are still present.
        Do("wait 2");
        Assert.Equal(ForestBoss.Phase.shootPlayer, boss.currentPhase);
        MissilesAtPlayer(5);
        Assert.False(camera.GetBool("camIsShaking"));
        Do("wait 3.4");
        Assert.Equal(ForestBoss.Phase.earthshake, boss.currentPhase);
        Assert.True(camera.GetBool("camIsShaking"));
        Assert.Equal(10, Clones("Stone").Count);
        Do("wait 3.6");
        Assert.Equal(ForestBoss.Phase.spawnCreatures, boss.currentPhase);
        Assert.False(camera.GetBool("camIsShaking"));
        List<GameObject> right = Clones("FireEj"), left = Clones("FireEjLeft");
        Assert.Equal(3, right.Count);
        Assert.Equal(3, left.Count);
        Assert.All(right, e => Assert.InRange(e.GetComponent<MovingEnemy>().targetPosition.x, 27, 34));
        Assert.All(left, e => Assert.Equal(1.5f, e.GetComponent<MovingEnemyLeft>().targetPosition.y));
        Assert.All(left, e => Assert.InRange(e.GetComponent<MovingEnemyLeft>().targetPosition.x, -1, 7));
        Do("wait 1");
        Assert.Equal(ForestBoss.Phase.shootPlayer, boss.currentPhase);
        MissilesAtPlayer(6);
    }

    [Fact]
    public void NightCityBossShootsRaisesAndLowersTheWaterAndSpawnsNitro()
    {
        PlayLevel(30);
        NightCityBoss boss = Game.boss.GetComponent<NightCityBoss>();
        BossWater water = Get<BossWater>("Water");
        // Over 2 + 2.5 + 1 + 2.5 + 2 + 5 + 2 = 17 seconds the cycle runs shooting, water and
        // nitro. raiseWater outlasts the water's own rise and fall, so 3.5 seconds into it the
        // water is back between -3 and -2.8.
        Do("wait 2");
        Assert.Equal(NightCityBoss.Phase.shootPlayer, boss.currentPhase);
        MissilesAtPlayer(5);
        Assert.False(water.phaseActive);
        Do("wait 2.5");
        Assert.Equal(NightCityBoss.Phase.raiseWater, boss.currentPhase);
        Assert.True(water.phaseActive);
        Do("wait 1");
        Assert.True(water.transform.position.y > 0.8f);
        Do("wait 2.5");
        Assert.Equal(NightCityBoss.Phase.raiseWater, boss.currentPhase);
        Assert.False(water.phaseActive);
        Assert.InRange(water.transform.position.y, -3f, -2.8f);
        Do("wait 2");
        Assert.Equal(NightCityBoss.Phase.spawnNitro, boss.currentPhase);
        NitroOnPoints(1);
        Do("wait 5");
        NitroOnPoints(6);
        Do("wait 2");
        Assert.Equal(NightCityBoss.Phase.shootPlayer, boss.currentPhase);
        MissilesAtPlayer(6);
    }

    [Fact]
    public void EachPlayerMissileCostsFiveHealthAndTheTwentiethWinsOnce()
    {
        PlayLevel(10);
        Slider bar = Get<Slider>("BossHealthBar");
        // Each missile hit takes 5: one leaves 95, eighteen more leave 95 − 90 = 5, and the
        // twentieth reaches 0 and wins. A touch by the player itself costs nothing, and neither do
        // extra presses or a hit after the win.
        Do("press Fire1", "DayBoss OnTriggerEnter2D PlayerMissile");
        Assert.Equal(95, bar.value);
        Assert.Null(Find("PlayerBullet"));
        Do("DayBoss OnTriggerEnter2D Player");
        Assert.Equal(95, bar.value);
        for (int i = 0; i < 18; i++) Do("press Fire1", "DayBoss OnTriggerEnter2D PlayerMissile");
        Assert.Equal(5, bar.value);
        Assert.False(Find("GameWinText").activeSelf);
        Do("press Fire1", "press Fire1", "DayBoss OnTriggerEnter2D PlayerMissile");
        Assert.Equal(0, bar.value);
        Assert.True(Game.gameIsWon);
        Assert.Equal("Boss defeated!", Get<Text>("GameWinText").text);
        Do("DayBoss OnTriggerEnter2D PlayerMissile");
        Assert.Equal(0, bar.value);
        Assert.Null(Find("PlayerBullet"));
    }

    [Fact]
    public void MissileAndWaterHitsCostShieldsAndTheLastKills()
    {
        PlayLevel(30);
        Text shields = Get<Text>("ShieldsLabel");
        // Counted before the hits: both missile contacts, on the player and on the ground, remove
        // a missile, but only the player hit costs a shield.
        int missiles = Clones("BossMissile").Count;
        Do("BossMissile OnCollisionEnter2D Player");
        Assert.Equal("2", shields.text);
        Do("BossMissile OnCollisionEnter2D Ground");
        Assert.Equal("2", shields.text);
        Assert.Equal(missiles - 2, Clones("BossMissile").Count);
        Do("Water OnTriggerEnter2D Player");
        Assert.Equal("1", shields.text);
        // The third hit empties the shields; the resurrect panel opens between 1.9 and 2.1 seconds
        // later, and a further hit is refused as the player's collider is off.
        Do("BossMissile OnCollisionEnter2D Player", "wait 1.9");
        Assert.Equal("0", shields.text);
        Assert.False(Find("RessurectForAdPanel").activeSelf);
        Do("wait 0.2");
        Assert.True(Find("RessurectForAdPanel").activeSelf);
        Assert.StartsWith("(Player's collider is switched off)", Do("BossMissile OnCollisionEnter2D Player"));
        Assert.Equal("0", shields.text);
    }

    [Fact]
    public void BossWinGivesAStarAndTenThousandPerShieldLeft()
    {
        PlayLevel(20);
        // Scores fit 10000 per shield left plus 400 per coin: three shields and 2 coins give 30000
        // + 800 = 30800 and three stars. After a missile and the water leave one shield, 1 coin
        // gives 10000 + 400 = 10400 and one star.
        Game.coinsThisLevel = 2;
        for (int i = 0; i < 20; i++) Do("press Fire1", "ForestBoss OnTriggerEnter2D PlayerMissile");
        Do("wait 7");
        Assert.True(Find("WonStar1").activeSelf && Find("WonStar2").activeSelf && Find("WonStar3").activeSelf);
        Assert.Equal("30800", Get<Text>("HighScoreLabel").text);

        Restart();
        PlayLevel(30);
        Do("BossMissile OnCollisionEnter2D Player", "Water OnTriggerEnter2D Player");
        Game.coinsThisLevel = 1;
        for (int i = 0; i < 20; i++) Do("press Fire1", "NightCityBoss OnTriggerEnter2D PlayerMissile");
        Do("wait 7");
        Assert.True(Find("WonStar1").activeSelf);
        Assert.False(Find("WonStar2").activeSelf || Find("WonStar3").activeSelf);
        Assert.Equal("10400", Get<Text>("HighScoreLabel").text);
    }
}
