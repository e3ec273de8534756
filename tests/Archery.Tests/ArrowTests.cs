/*
 * End-to-end tests of special arrows, effect pools and arrow awards, driven through the Game
 * harness in simulated seconds with scripted mouse and look commands. StartWorld and StartLevel
 * open a scene; Arm and Switch load a chosen arrow type; Shoot and ShootAt aim and loose.
 * Assertions then read live components, some private members through Kit, and which cues are
 * Playing. Fixed waits (Game.Run) carry the timing, so every number in a test is a point on the
 * game clock and changing the order of runs moves what the asserts see.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class ArrowTests
{
    /// <summary>
    /// The handler given to the BowShot event, kept across tests so the next StartWorld can
    /// unsubscribe it; otherwise each earlier test's handler would stay subscribed and keep adding
    /// to its own list.
    /// </summary>
    private static BowBase.BowShotAction s_Shot;

    /// <summary>Starts World with the bow loaded; collects the arrows loosed.</summary>
    private static List<Arrow> StartWorld()
    {
        Game.Start(Level.World);
        var shots = new List<Arrow>();
        BowBase.BowShot -= s_Shot;
        s_Shot = (bow, arrow) => shots.Add(arrow);
        BowBase.BowShot += s_Shot;
        // One second lets the bow load its first arrow before the test aims.
        Game.Run(1f);
        WeaponController.ArrowInfo.StandardOnly = false;
        return shots;
    }

    /// <summary>Hands the player `count` arrows of `type` as the game awards them (one a second) and
    /// double-clicks to the next type with arrows, which must be `type`.</summary>
    private static void Arm(Arrow.Type type, uint count)
    {
        WeaponController weapons = WeaponController.Instance;
        // The coroutine awards one arrow a second, so Game.Run(count) waits until all `count` have
        // arrived before switching.
        weapons.StartCoroutine(weapons.UpdateArrowCount(type, count));
        Game.Run(count);
        // The same double-click as Switch: 0.3 s of clicks, then 1.3 s for the bow to load the new
        // type.
        Game.Do("mouse down", "wait 0.1", "mouse up", "wait 0.1", "mouse down", "wait 0.1", "mouse up", "wait 1.3");
        Assert.Equal(type, Kit.Get<Arrow>(Game.Find<BowBase>(), "m_ArrowInstance").arrowType);
    }

    private static void Shoot(float yaw, float pitch)
    {
        // Holds the draw for one second before release; the 0.05 s after lets the arrow leave the
        // bow.
        Game.Do("look " + yaw + " " + pitch, "mouse down", "wait 1", "mouse up", "wait 0.05");
    }

    /// <summary>
    /// Unity's FindObjectsOfType skips inactive objects, so pooled instances that were given back
    /// (deactivated) do not count here.
    /// </summary>
    private static T[] Live<T>() where T : Component { return Object.FindObjectsOfType<T>(); }

    [Fact]
    public void AnExplosiveArrowBurstsWhereItLandsSetsOffMinesNearbyAndTheBlastGoesBackToItsPool()
    {
        var shots = StartWorld();
        Arm(Arrow.Type.Fungi, 1);
        // Pitch -10 aims at the ground ahead; the fungi arrow plants the mine the explosive arrow
        // then lands 3 to 5 m from.
        Shoot(0f, -10f);
        Game.Run(0.7f);
        FungiMine mine = Live<FungiMine>().Single();
        Arm(Arrow.Type.Explosive, 1);
        Shoot(4f, -10f);
        Game.Run(0.7f);
        Explosion blast = Live<Explosion>().Single();
        Assert.False(shots[1].gameObject.activeSelf);
        // Precision 1: the blast's height must round to 0.0, that is, on the ground.
        Assert.Equal(0f, blast.transform.position.y, 1);
        Assert.InRange(Vector3.Distance(blast.transform.position, mine.transform.position), 3f, 5f);
        Assert.True(Playing("explosion") && blast.GetComponent<ParticleSystem>().IsAlive());
        Assert.False(mine.gameObject.activeSelf);
        Assert.True(Playing("fungi-spores"));
        // 0.7 + 1.6 = 2.3 s after the shot the blast is still out; by 2.6 s it has been given
        // back.
        Game.Run(1.6f);
        Assert.True(blast.gameObject.activeSelf);
        Game.Run(0.3f);
        Assert.False(blast.gameObject.activeSelf);
        // FastDestroy reparents a returned instance under its pool's holder, which is the
        // EffectPools manager's transform.
        Assert.Equal(EffectPools.Instance.transform, blast.transform.parent);
        Assert.False(Playing("explosion") || blast.GetComponent<ParticleSystem>().IsAlive());
    }

    [Fact]
    public void ALightningArrowThatMissesStaysStuckAndStrikesOneSecondLater()
    {
        var shots = StartWorld();
        Arm(Arrow.Type.Lightning, 1);
        Shoot(0f, -10f);
        Game.Run(0.65f);
        // Parented to the object it stuck in, so a miss leaves the arrow in the terrain.
        Assert.Equal("Terrain", shots[0].transform.parent.name);
        LightningStrike strike = Live<LightningStrike>().Single();
        Game.Run(0.6f);
        // 1.25 s after loosing the strike has not sounded; by 1.65 s it has, about a second after
        // the arrow landed.
        Assert.False(Playing("lightning-strike"));
        Game.Run(0.4f);
        Assert.True(Playing("lightning-strike") && strike.GetComponent<ParticleSystem>().IsAlive());
        Assert.True(shots[0].gameObject.activeSelf);
    }

    [Fact]
    public void AFungiArrowPlantsAMineOnTheGroundGoesOffOnAnythingElseAndAnArrowSetsAMineOff()
    {
        var shots = StartWorld();
        Arm(Arrow.Type.Fungi, 2);
        Shoot(0f, -10f);
        Game.Run(0.7f);
        FungiMine mine = Live<FungiMine>().Single();
        // The mine sits on the ground (y 0) at x 0 and the arrow's z, straight ahead along the
        // shot.
        Assert.Equal(new Vector3(0f, 0f, shots[0].transform.position.z), mine.transform.position);
        Assert.False(shots[0].gameObject.activeSelf);
        // Level with yaw 14.5 the second fungi arrow hits something other than the ground (the
        // bell cue plays); the spores play too, yet the planted mine stays the only one.
        Shoot(14.5f, 0f);
        Game.Run(0.3f);
        Assert.True(Playing("sign-bell") && Playing("fungi-spores"));
        Assert.Single(Live<FungiMine>());
        Game.Run(2f);
        // With both fungi arrows spent the bow falls back to Standard, whose shot at the same aim
        // then sets the mine off.
        Assert.Equal(Arrow.Type.Standard, Kit.Get<Arrow>(Game.Find<BowBase>(), "m_ArrowInstance").arrowType);
        Shoot(0f, -10f);
        Game.Run(0.7f);
        Assert.Empty(Live<FungiMine>());
        // `mine` still refers to the now inactive mine, whose position marks where the spores must
        // burst.
        Assert.Contains(Live<FungiExplosion>(), s => Vector3.Distance(s.transform.position, mine.transform.position) < 0.01f);
    }

    /// <summary>Starts a level scene (development build) from a save at `wave` holding `arrows`
    /// (Lightning, Explosive, Fungi, Frost; a type with arrows is unlocked).</summary>
    private static void StartLevel(int scene, int wave, params uint[] arrows)
    {
        // Index i of `arrows` is the count for the i-th type listed above; a nonzero count also
        // unlocks that type.
        Game.StartLevel(scene, wave, s => { s.arrows = arrows; s.unlockedArrows = arrows.Select(a => a > 0).ToArray(); });
    }

    /// <summary>
    /// LevelFour's first wave with the save's `arrows`, the bow switched to them once the ready sign
    /// has counted them in, run until `time`; returns its first group from left to right: an armored
    /// grunt, a grunt and an armored grunt (at 16 s the two ends are 27 m apart and the grunt 11 m
    /// from the left one; at 20 s the grunt is 6 m from the left one and 12 m from the right one).
    /// </summary>
    private static Grunt[] FirstGroup(float time, params uint[] arrows)
    {
        StartLevel(Level.LevelFour, 0, arrows);
        Game.Run(6f);
        Switch();
        // Runs until Time.time reaches `time`, so `time` reads as a clock time, not a further
        // delay.
        Game.Run(time - Time.time);
        // Sorted by x: index 0 is the leftmost grunt.
        return Grunts().OrderBy(g => g.transform.position.x).ToArray();
    }

    /// <summary>Double-clicks to the next arrow type with arrows (the bow loads it in 1.3 s).</summary>
    private static void Switch() { Game.Do("mouse down", "wait 0.1", "mouse up", "wait 0.1", "mouse down", "wait 0.1", "mouse up", "wait 1.3"); }

    /// <summary>Draws fully, then looks at a point (leading a mover, allowing for the drop) and looses.</summary>
    private static void ShootAt(System.Func<Vector3> point, System.Func<Vector3> velocity)
    {
        Game.Do("mouse down", "wait 0.6");
        Vector3 eye = Camera.main.transform.position;
        // Flight time taken as distance over 100 units a second; e.g. a point 20 m off gives t =
        // 0.2 s.
        float t = (point() - eye).magnitude / 100f;
        // Leads the target by velocity * t and aims 4.9 * t² higher (half of 9.8 times t²); for t
        // = 0.2 that is 0.196 m above the point.
        Vector3 d = point() + velocity() * t + Vector3.up * (4.9f * t * t) - eye;
        // Yaw from x against z (z forward), pitch from the rise against the horizontal distance,
        // both in degrees.
        Commands.Look(Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg);
        Game.Do("mouse up");
    }

    /// <summary>Shoots a grunt at a height: 1.75 the head; 0.25 the legs, under the club it holds before it.</summary>
    private static void ShootAt(Grunt grunt, float height)
    {
        ShootAt(() => grunt.transform.position + Vector3.up * height, () => grunt.GetComponent<NavMeshAgent>().velocity);
    }

    /// <summary>
    /// Only grunts not dead, nearest the world origin first.
    /// </summary>
    private static Grunt[] Grunts() { return Live<Grunt>().Where(g => !g.isDead).OrderBy(g => g.transform.position.magnitude).ToArray(); }

    private static HealthComponent Health(Enemy enemy) { return Kit.Get<HealthComponent>(enemy, "m_UnitHealth"); }

    /// <summary>
    /// Active line renderers named "Chain Lightning…", the lines a strike draws between the enemies
    /// it chains.
    /// </summary>
    private static LineRenderer[] ChainLines() { return Live<LineRenderer>().Where(l => l.name.StartsWith("Chain Lightning")).ToArray(); }

    [Fact]
    public void ALightningArrowOnAGruntStrikesAtOnceAndChainsToTheOthersInReachEachWithALine()
    {
        Grunt[] g = FirstGroup(15.4f, 1, 0, 0, 0);
        ShootAt(g[0], 1.75f);
        Game.Run(0.3f);
        Assert.True(Playing("lightning-strike"));
        Assert.True(g[0].isShocked && g[0].isDead && g[1].isShocked && !g[2].isShocked);
        // The right grunt stays unshocked because it is 15.5 to 18 m from the middle one, out of
        // the chain's reach.
        Assert.InRange(Vector3.Distance(g[1].transform.position, g[2].transform.position), 15.5f, 18f);
        LineRenderer line = ChainLines().Single();
        Assert.Equal(g[0].transform.position, line.GetPosition(0));
        Assert.Equal(g[1].transform.position, line.GetPosition(1));
        Game.Run(0.5f);
        Assert.Empty(ChainLines());
        Assert.True(g[1].isShocked);
        // A dead grunt does not move for 1.5 s.
        Assert.True(Standing(g[0], 1.5f));
        // By 0.8 s after the strike the chained grunt's shock and its Shocked animator flag have
        // both ended.
        Assert.False(g[1].isShocked || g[1].UnitAnimator.GetBool("Shocked"));
    }

    [Fact]
    public void AStrikeChainsToAtMostNumberOfJumpsMoreEnemies()
    {
        Grunt[] g = FirstGroup(19.4f, 1, 0, 0, 0);
        // The waves never bring seven enemies within reach of each other, so the pooled strike shows its cap at one jump.
        LightningStrike strike = EffectPools.Instance.GetComponentsInChildren<LightningStrike>(true).Single();
        Kit.Set(strike, "numberOfJumps", 1u);
        ShootAt(g[1], 1.75f);
        Game.Run(0.2f);
        Assert.True(g[1].isShocked);
        Assert.Equal(1, g.Count(e => e != g[1] && e.isShocked));
        // All three are within 14.5 m of the hit grunt, so only the one-jump cap explains why a
        // single other grunt is shocked.
        Assert.All(g, e => Assert.InRange(Vector3.Distance(e.transform.position, g[1].transform.position), 0f, 14.5f));
        Assert.Single(ChainLines());
    }

    /// <summary>Shoots the ground 1.5 m from the left grunt of the first group toward the middle one (6 m off) at time + 0.6 s.</summary>
    private static Grunt[] BurstBesideTheLeftGrunt(float time, params uint[] arrows)
    {
        Grunt[] g = FirstGroup(time, arrows);
        // The aim point, 1.5 m from the left grunt toward the middle one, is led with the left
        // grunt's velocity.
        ShootAt(() => g[0].transform.position + (g[1].transform.position - g[0].transform.position).normalized * 1.5f, () => g[0].GetComponent<NavMeshAgent>().velocity);
        Game.Run(0.2f);
        return g;
    }

    private static bool Standing(Grunt grunt, float seconds)
    {
        Vector3 from = grunt.transform.position;
        Game.Run(seconds);
        // Exact equality: any movement at all over `seconds` counts as not standing.
        return grunt.transform.position == from;
    }

    [Fact]
    public void AnExplosionDealsItsInnerDamageWithinTheInnerRadiusAndTheOuterDamageBeyondAndStuns()
    {
        Grunt[] g = BurstBesideTheLeftGrunt(18.4f, 0, 1, 0, 0);
        Explosion blast = Live<Explosion>().Single();
        Assert.InRange(Vector3.Distance(blast.transform.position, g[0].transform.position), 0f, blast.innerRadius);
        Assert.InRange(Vector3.Distance(blast.transform.position, g[1].transform.position), blast.innerRadius, blast.m_Radius);
        Assert.True(Vector3.Distance(blast.transform.position, g[2].transform.position) > blast.m_Radius + 1f);
        // 200 for the grunt inside innerRadius, 100 for the one between innerRadius and m_Radius,
        // none for the one beyond.
        Assert.Equal(new uint[] { 200, 100, 0 }, g.Select(e => Health(e).initialHealth - Health(e).currentHealth));
        Assert.True(g[0].isStunned && g[1].isStunned && !g[2].isStunned);
        Assert.True(g[0].UnitAnimator.GetBool("Stunned"));
        Assert.True(Standing(g[0], 0.5f) && Standing(g[1], 0.3f));
        Game.Run(0.4f);
        // 0.5 + 0.3 + 0.4 = 1.2 s after the burst the left grunt is no longer stunned, and from
        // 1.5 s it walks again.
        Assert.False(g[0].isStunned);
        Game.Run(0.3f);
        Assert.False(Standing(g[0], 3f));
    }

    [Fact]
    public void AFrostArrowFreezesTheEnemiesInItsRadiusForTenTicks()
    {
        Grunt[] g = BurstBesideTheLeftGrunt(19.4f, 0, 0, 0, 1);
        Assert.True(Playing("frost-explosion"));
        Assert.True(g[0].isFrozen && g[1].isFrozen && !g[2].isFrozen);
        Assert.Equal(new uint[] { 50, 50, 0 }, g.Select(e => Health(e).initialHealth - Health(e).currentHealth));
        Material skin = Kit.Get<Material>(g[0], "m_UnitMaterialInstance");
        Assert.Equal(1f, skin.GetFloat(FreezeDriver.freezePropertyName));
        Assert.True(g[0].UnitAnimator.GetBool("Frozen"));
        // The grunt outside the radius keeps walking while the other two are frozen.
        Assert.False(Standing(g[2], 0.1f));
        Assert.True(Standing(g[0], 9f) && Standing(g[1], 0.4f) && g[0].isFrozen);
        Game.Run(0.8f);
        // Frozen still at 9.4 s after the burst and thawed by 10.2 s; the skin's freeze value is
        // back to 0 by 10.4 s.
        Assert.False(g[0].isFrozen || g[1].isFrozen);
        Game.Run(0.2f);
        Assert.Equal(0f, skin.GetFloat(FreezeDriver.freezePropertyName));
        Game.Run(1.2f);
        Assert.False(Standing(g[0], 0.2f));
    }

    private static PoisonDriver Poison(Grunt grunt) { return grunt.GetComponent<PoisonDriver>(); }

    [Fact]
    public void AFungiArrowPoisonsTheGruntItHitsWhichLeavesAMineWhenThePoisonKillsIt()
    {
        Grunt armored = FirstGroup(18.4f, 0, 0, 1, 0)[0];
        // Aimed at the legs so the club held in front does not take the arrow.
        ShootAt(armored, 0.25f);
        Game.Run(0.3f);
        Assert.True(Poison(armored).isPoisoned && armored.UnitAnimator.GetBool("Poisoned"));
        // An armored grunt starts at 250; the hit takes 100 and the first poison tick 50, leaving
        // 100.
        Assert.Equal(250u - 100 - 50, (uint)Health(armored).currentHealth);
        Assert.Empty(Live<FungiMine>());
        Game.Run(1f);
        Assert.Equal(50u, (uint)Health(armored).currentHealth);
        // poisonLerp has reached 1 by the second tick, which leaves 50 health.
        Assert.Equal(1f, Poison(armored).poisonLerp);
        Game.Run(1f);
        Assert.True(armored.isDead);
        Assert.Equal(7, armored.UnitAnimator.GetInteger("DeathIndex"));
        FungiMine mine = Live<FungiMine>().Single();
        // The poisoned grunt's mine lies on the ground under where it died.
        Assert.Equal(new Vector3(armored.transform.position.x, 0f, armored.transform.position.z), mine.transform.position);
    }

    [Fact]
    public void AMinePlantedBesideAGruntArmsAfterATenthOfASecondThenGoesOffAndPoisonsAllAround()
    {
        Grunt armored = FirstGroup(18.4f, 0, 0, 1, 0)[0];
        // Aimed 0.6 m in front of the grunt, so the arrow plants a mine beside it rather than
        // hitting it.
        ShootAt(() => armored.transform.position + armored.transform.forward * 0.6f, () => armored.GetComponent<NavMeshAgent>().velocity);
        FungiMine mine = null;
        // Polls frame by frame, for at most 30 frames (half a second), until the mine appears, so
        // the waits below count from its planting.
        for (int i = 0; i < 30 && mine == null; i++) { Game.Run(1f / 60f); mine = Live<FungiMine>().SingleOrDefault(); }
        Assert.InRange(Vector3.Distance(mine.transform.position, armored.transform.position), 0f, 2f);
        Game.Run(0.08f);
        Assert.True(mine.gameObject.activeSelf);
        // Still there 0.08 s after planting, gone by 0.13 s.
        Game.Run(0.05f);
        Assert.False(mine.gameObject.activeSelf);
        Assert.True(Playing("fungi-spores"));
        Grunt[] near = Grunts().Where(g => Vector3.Distance(g.transform.position, mine.transform.position) < 4f).ToArray();
        Assert.Contains(armored, near);
        // Poisoned exactly when within 4 m of the mine: every grunt near it is poisoned and no
        // other.
        Assert.All(Grunts(), g => Assert.Equal(near.Contains(g), Poison(g).isPoisoned));
    }

    [Fact]
    public void AGruntKilledByAnArrowDropsArrowsOfAnUnlockedTypeOneASecondWithTheAwardCueAndAFlash()
    {
        // Only Explosive and Frost are unlocked here, so drops may be only those two types.
        StartLevel(Level.LevelFour, 0, 0, 1, 0, 1);
        Game.Run(16f);
        List<WeaponController.ArrowInfo> quiver = WeaponController.Instance.quiver;
        ArrowPanel[] panels = Game.Find<Player>().ammo.GetComponentsInChildren<ArrowPanel>();
        uint[] before = quiver.Select(q => q.Count).ToArray();
        for (int kills = 0; kills < 3; kills++)
        {
            Grunt next = Grunts()[0];
            // A drop rate of 100 on each grunt before it is shot makes every kill drop.
            Kit.Set(Kit.Get<LootDropper>(next, "m_LootDropper"), "m_DropRate", 100f);
            ShootAt(next, 1.75f);
            Game.Run(0.3f);
            Assert.True(next.isDead);
            // Exactly one of the five quiver entries changed, and that is the drop's type.
            int dropped = Enumerable.Range(0, 5).Single(i => quiver[i].Count != before[i]);
            Assert.Contains(quiver[dropped].type, new[] { Arrow.Type.Explosive, Arrow.Type.Frost });
            Assert.Equal(before[dropped] + 1, quiver[dropped].Count);
            Assert.True(Playing("award-" + quiver[dropped].type.ToString().ToLowerInvariant()));
            // The test pairs panels[i] with quiver[i]; the dropped type's panel flash is visible.
            Assert.True(Kit.Get<Image>(panels[dropped], "m_flashImage").color.a > 0f);
            Game.Run(1.2f);
            // Within 1.2 s one more arrow may have arrived, hence +1 to +2.
            Assert.InRange(quiver[dropped].Count, before[dropped] + 1, before[dropped] + 2);
            before = quiver.Select(q => q.Count).ToArray();
        }
        // The entries at index 1 and 3, unlocked by no arrow in the save, stay locked and empty
        // after three drops.
        Assert.True(quiver[1].Count == 0 && !quiver[1].isUnlocked && quiver[3].Count == 0 && !quiver[3].isUnlocked);
    }

    [Fact]
    public void AnAwardWaveShowsTheNewArrowCountsItInAndWaitsForThePlayerToSwitchToIt()
    {
        StartLevel(Level.LevelTwo, 1, 0, 0, 0, 0);
        WeaponController.ArrowInfo explosive = WeaponController.Instance.GetArrowInfo(Arrow.Type.Explosive);
        NewArrowSign sign = Kit.Get<NewArrowSign>(EnemyDefense.Instance, "m_newArrowController");
        Game.Run(5f);
        Assert.True(sign.gameObject.activeSelf && sign.GetComponent<Animator>().GetBool("Show"));
        Assert.Equal("Boomstick", Kit.Get<Text>(sign, "m_newArrowType").text);
        Assert.Equal("explosive icon", Kit.Get<Image>(sign, "m_newArrowIcon").sprite.name);
        // The sign shows "+4" before any arrow is counted in and before the type is unlocked.
        Assert.Equal("+4", Kit.Get<Text>(sign, "m_newArrowCount").text);
        Assert.False(explosive.isUnlocked);
        Game.Run(2f);
        Assert.True(explosive.isUnlocked && explosive.Count == 2 && Playing("award-explosive"));
        // Two seconds later two arrows are in and the sign shows the two still to come.
        Assert.Equal("+2", Kit.Get<Text>(sign, "m_newArrowCount").text);
        Game.Run(5f);
        Assert.Equal(4u, explosive.Count);
        Assert.Equal("+0", Kit.Get<Text>(sign, "m_newArrowCount").text);
        // With all four counted in ("+0") the sign stays up until the player switches to the new
        // type.
        Assert.True(sign.GetComponent<Animator>().GetBool("Show"));
        Switch();
        Assert.Equal(Arrow.Type.Explosive, Kit.Get<Arrow>(Game.Find<BowBase>(), "m_ArrowInstance").arrowType);
        Assert.False(sign.GetComponent<Animator>().GetBool("Show"));
        Game.Run(1f);
        Assert.False(sign.gameObject.activeSelf);
        Game.Run(2.5f);
        // Grunts appear only after the switch ends the award.
        Assert.NotEmpty(Grunts());
    }

    [Fact]
    public void TheLineRendererPoolLivesOnFromWorldIntoALevelAndTheLevelsOwnCopyGivesWay()
    {
        Game.Start(Level.World);
        Game.Run(0.5f);
        LineRendererPool pool = LineRendererPool.Instance;
        LineRenderer[] lines = pool.GetComponentsInChildren<LineRenderer>(true);
        // The pool holds exactly preloadCount lines once World has started.
        Assert.Equal(pool.preloadCount, lines.Length);
        LevelLoader.NextRequestedLevel = Level.LevelOne;
        UnityEngine.SceneManagement.SceneManager.LoadScene(Level.Loading);
        Game.Run(1f);
        Assert.Equal(Level.Loading, Game.Scene);
        // Within a second the Loading scene is up and the same pool object has come with it.
        Assert.Same(pool, Game.Find<LineRendererPool>());
        Game.Run(8f);
        Assert.Equal(Level.LevelOne, Game.Scene);
        Assert.Same(pool, LineRendererPool.Instance);
        Assert.Same(pool, Live<LineRendererPool>().Single());
        // The same line renderers, in the same order, are still the pool's children in the level.
        Assert.Equal(lines, pool.GetComponentsInChildren<LineRenderer>(true));
    }
}
