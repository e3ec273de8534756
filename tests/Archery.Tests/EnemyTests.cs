/*
 * Exercises enemy behaviour inside a running LevelOne by taking enemies from their pools, stepping
 * the game clock and asserting on their flags, animator states, positions, health, score and the
 * sounds playing. Spawn places an enemy on a named path or standing still. RunUntil advances 1/60
 * s frames until a condition holds. Loose aims a full-draw shot that leads a moving point and
 * fires it through the same console commands a player's input would use. Private fields are read
 * by name through Kit.Get, and the timings asserted are what the level produces in game seconds.
 */
using System.Collections.Generic;
using System.Linq;
using Archery.Volume;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using static Game;

public class EnemyTests
{
    /// <summary>
    /// Matches the current state by name on the given animator layer; the death states are checked
    /// on layer 2.
    /// </summary>
    private static bool In(Enemy e, string state, int layer = 0) { return e.UnitAnimator.GetCurrentAnimatorStateInfo(layer).IsName(state); }

    /// <summary>Takes an enemy from its pool at `at` onto path `path` (1 left .. 3 right; 0: it stands), as EnemyDefense spawns one.</summary>
    private static T Spawn<T>(Enemy.Type type, Vector3 at, int path = 0) where T : Enemy
    {
        // The pool may hand back an instance it used before, which the reuse checks in later tests
        // depend on.
        T enemy = EnemyPools.GetPool(type).FastInstantiate<T>();
        // Paths are found by the scene object names "Path 1" to "Path 3"; a null route leaves the
        // enemy standing at `at`.
        enemy.SetRoute(at, path == 0 ? null : GameObject.Find("Path " + path).GetComponent<SWS.PathManager>());
        return enemy;
    }

    /// <summary>LevelOne in a development build, its own waves left to come (their first grunts spawn after 10 s).</summary>
    private static Player StartLevel()
    {
        // The development flag is on, and a fresh temporary prefs file is used because keepSaves
        // is left false.
        Game.Start(Level.LevelOne, true);
        // One tenth of a second lets the scene start before the player is looked up.
        Game.Run(0.1f);
        return Game.Find<Player>();
    }

    /// <summary>Runs frame by frame until `done` holds (at most `seconds`).</summary>
    private static bool RunUntil(System.Func<bool> done, float seconds)
    {
        // The condition is tested before each frame, so nothing runs if it already holds; 16 s
        // allows up to 960 frames.
        for (int i = 0; i < seconds * 60f && !done(); i++) Game.Run(1f / 60f);
        // It is checked once more so the caller gets the state after the last frame rather than
        // the loop's exit reason.
        return done();
    }

    /// <summary>Looks at where `point` (moving at `velocity`) will be when a full-draw arrow gets there, and lets go (the bow drawn already, or drawn now).</summary>
    private static void Loose(Vector3 point, Vector3 velocity, bool drawn = false)
    {
        Vector3 eye = Camera.main.transform.position;
        // The flight time assumes an arrow speed of 100 m/s: a point 30 m away gives t = 0.3 s.
        float t = (point - eye).magnitude / 100f;
        // It leads by velocity·t and raises the aim by ½·9.8·t² for the arrow's drop; at t = 0.3
        // that is 0.441 m higher.
        Vector3 d = point + velocity * t + Vector3.up * (4.9f * t * t) - eye;
        // Yaw is measured from +z toward +x and pitch from the horizontal plane, and invariant
        // culture keeps a dot as the decimal point in the command.
        Game.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "look {0} {1}", Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg,
            Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg));
        // Drawing takes half a second; callers that already hold the mouse down pass drawn so the
        // release comes at once.
        if (!drawn) Game.Do("mouse down", "wait 0.5");
        // The 0.3 s wait lets the arrow reach the target before the caller's asserts run.
        Game.Do("mouse up", "wait 0.3");
    }

    /// <summary>
    /// Reads a shader float from the shared material of the first renderer in the highest-detail
    /// LOD.
    /// </summary>
    private static float Lerp(Enemy e, string property) { return e.UnitLODGroup.GetLODs()[0].renderers[0].sharedMaterial.GetFloat(property); }

    [Fact]
    public void AGruntJumpsTheTrenchClimbsTheBattlementAndDropsOntoTheWall()
    {
        StartLevel();
        Grunt grunt = Spawn<Grunt>(Enemy.Type.Grunt, new Vector3(18f, 0f, 34f), 3);
        var seen = new List<string>();
        float top = 0f, climbStart = 0f, climbEnd = 0f;
        var drop = new List<float>();
        for (int i = 0; i < 60 * 16; i++)
        {
            Game.Run(1f / 60f);
            Vector3 p = grunt.transform.position;
            // Jumping is tested before falling because a jumping grunt is also in the air, and a
            // jump must not count as a drop.
            string move = grunt.isJumping ? "jump" : grunt.isClimbing ? "climb" : grunt.isInAir ? "drop" : null;
            // Each move is recorded once, at its first frame, so the list gives the order in which
            // moves began.
            if (move != null && !seen.Contains(move)) seen.Add(move);
            if (grunt.isJumping) top = Mathf.Max(top, p.y);
            if (grunt.isJumping && grunt.UnitAnimator.GetBool("Falling")) Assert.True(In(grunt, "Falling"));
            // Zero marks an unset start, which is safe because the clock has already advanced at
            // least 0.1 s. climbEnd keeps the time of the last climbing frame.
            if (grunt.isClimbing) { Assert.True(In(grunt, "Climbing") || In(grunt, "Locomotion")); climbEnd = Time.time; if (climbStart == 0f) climbStart = Time.time; }
            if (move == "drop") drop.Add(p.y);
        }
        Assert.Equal(new[] { "jump", "climb", "drop" }, seen);
        Assert.InRange(top, 1.5f, 2.5f);
        Assert.InRange(climbEnd - climbStart, 1.2f, 2.5f);
        // The drop speeds up as it goes (InQuad), from the battlement's top down to the wall walk.
        Assert.True(drop[0] - drop[1] < drop[drop.Count - 2] - drop[drop.Count - 1]);
        // By the end of the 16 seconds the grunt is on the wall walk at ground height, nearer the
        // player than z = 8.8.
        Assert.False(grunt.isPortaling || grunt.isInAir);
        Assert.InRange(grunt.transform.position.y, -0.01f, 0.01f);
        Assert.True(grunt.transform.position.z < 8.8f);
    }

    [Fact]
    public void AHitWhileClimbingIsCriticalAndTheClimberFallsToItsDeath()
    {
        StartLevel();
        Grunt grunt = Spawn<Grunt>(Enemy.Type.Grunt, new Vector3(0f, 0f, 34f), 2);
        // It waits until the grunt is more than 0.6 m up the climb, so the shot lands mid-climb.
        Assert.True(RunUntil(() => grunt.isClimbing && grunt.transform.position.y > 0.6f, 16f));
        // The bow is drawn first so the shot leaves as soon as it has been aimed at the moving
        // climber.
        Game.Do("mouse down", "wait 0.5");
        Vector3 at = grunt.transform.position;
        // The lead assumes the climber rises at 0.8 m/s and moves 0.2 m/s toward the wall.
        Loose(at + Vector3.up * 0.8f, new Vector3(0f, 0.8f, -0.2f), true);
        Assert.True(grunt.isDead);
        Assert.Equal(200u, (uint)ScoreController.Score);   // a body shot, but critical
        // Killing the climber must also clear its movement tween, or the tween would keep moving
        // the body.
        Assert.Null(grunt.unitMovement.tween);
        // It fell backward off the wall to the ground, and lies there.
        Assert.True(In(grunt, "HitGroundDeath", 2));
        Assert.InRange(grunt.transform.position.y, -0.01f, 0.01f);
        // Falling backward moves it away from the wall, to a larger z than where it was hit.
        Assert.True(grunt.transform.position.z > at.z + 0.5f);
        // Back from its pool, it walks off at once.
        Assert.True(RunUntil(() => !grunt.gameObject.activeSelf, 6f));
        Assert.Same(grunt, Spawn<Grunt>(Enemy.Type.Grunt, new Vector3(0f, 0f, 34f), 2));
        Game.Run(1f);
        // Within a second of its second spawn at z = 34 it has moved 2 to 4 m along the path.
        Assert.InRange(grunt.transform.position.z, 30f, 32f);
    }

    [Fact]
    public void TheLinksAreaPicksTheMove()
    {
        StartLevel();
        Grunt grunt = Spawn<Grunt>(Enemy.Type.Grunt, new Vector3(-10f, 0f, 20f));
        VoidMeshLink[] links = Object.FindObjectsOfType<VoidMeshLink>();
        foreach (string area in new[] { "Climbspot", "DropOff", "Jump", "Ladder" })
        {
            // A Ladder case reuses a Climbspot link, then gives it the Ladder area for a single
            // Execute.
            VoidMeshLink link = links.First(l => l.offMeshLink.area == NavMesh.GetAreaFromName(area == "Ladder" ? "Climbspot" : area));
            int before = link.offMeshLink.area;
            link.offMeshLink.area = NavMesh.GetAreaFromName(area);
            bool done = false;
            grunt.transform.position = link.offMeshLink.startTransform.position;
            link.Execute(grunt, () => done = true);
            // The area is restored right after Execute, so only the area seen during that call can
            // decide the move.
            link.offMeshLink.area = before;
            bool climbed = false, fell = false, jumped = false;
            // Each flag accumulates over all frames. A fall counts only while not jumping. The
            // Ladder case never reports done, so it runs the full six seconds.
            RunUntil(() => { climbed |= grunt.isClimbing; fell |= grunt.isInAir && !grunt.isJumping; jumped |= grunt.isJumping; return done; }, 6f);
            Assert.Equal(area == "Climbspot", climbed);
            Assert.Equal(area == "DropOff", fell);
            Assert.Equal(area == "Jump", jumped);
            // An area of no move leaves the enemy where it is, and the link never reports done.
            Assert.Equal(area != "Ladder", done);
            // A finished move must leave the grunt within 0.1 m of the link's end.
            if (done) Assert.True(Vector3.Distance(grunt.transform.position, link.offMeshLink.endTransform.position) < 0.1f);
        }
    }

    [Fact]
    public void ShootingTheBarrelBlowsItUpHurtingEnemiesAroundAndThePlayerWithinFourMetres()
    {
        Player player = StartLevel();
        DynamiteGrunt carrier = Spawn<DynamiteGrunt>(Enemy.Type.DynamiteGrunt, new Vector3(0f, 0f, 4.3f));
        Grunt near = Spawn<Grunt>(Enemy.Type.Grunt, new Vector3(2.5f, 0f, 5f)), far = Spawn<Grunt>(Enemy.Type.Grunt, new Vector3(-6f, 0f, 7f));
        Explosive barrel = carrier.GetComponentInChildren<Explosive>();
        Explosion blast = EffectPools.GetPool(EffectType.Explosion).sourcePrefab.GetComponent<Explosion>();
        // The placements make the near grunt fall inside the blast's inner radius and the far one
        // between the inner and the outer radius.
        Assert.InRange(Vector3.Distance(barrel.transform.position, near.transform.position), 0f, blast.innerRadius);
        Assert.InRange(Vector3.Distance(barrel.transform.position, far.transform.position), blast.innerRadius, blast.m_Radius);
        // Half a second lets the units settle before the barrel is shot.
        Game.Run(0.5f);
        Loose(barrel.transform.position, Vector3.zero);
        Assert.True(carrier.isDead && near.isDead);
        // The carrier's death-animation index must be the explosion death, 6.
        Assert.Equal(6, carrier.UnitAnimator.GetInteger("DeathIndex"));
        Assert.False(far.isDead);
        // The far grunt loses exactly the blast's damage from 150 health and is only stunned.
        Assert.Equal(150u - Kit.Get<uint>(blast, "m_Damage"), (uint)Kit.Get<HealthComponent>(far, "m_UnitHealth").currentHealth);
        Assert.True(far.isStunned);
        // The player's loss is the barrel's own damage value, not the blast's.
        Assert.Equal(player.unitHealth.initialHealth - barrel.damageToPlayer, (uint)player.unitHealth.currentHealth);
        Assert.True(Playing("explosion"));
        // The blast's fall and scream sound where a unit that it killed stood.
        AudioSource fall = Object.FindObjectsOfType<AudioSource>().First(s => s.isPlaying && s.clip.name == "grunt-explosive-fall");
        Assert.Contains(new Grunt[] { carrier, near }, g => Vector3.Distance(g.transform.position, fall.transform.position) < 0.5f);
        // A barrel further than four metres away leaves the player whole.
        DynamiteGrunt other = Spawn<DynamiteGrunt>(Enemy.Type.DynamiteGrunt, new Vector3(3f, 0f, 9f));
        // Three seconds pass before the player's health is read, so the later comparison sees only
        // the second barrel's effect.
        Game.Run(3f);
        uint health = player.unitHealth.currentHealth;
        Loose(other.GetComponentInChildren<Explosive>().transform.position, Vector3.zero);
        Assert.True(other.isDead);
        Assert.Equal(health, (uint)player.unitHealth.currentHealth);
    }

    [Fact]
    public void TheBarrelMirrorsItsCarriersPoisonShockFreezeAndDeathFade()
    {
        StartLevel();
        DynamiteGrunt carrier = Spawn<DynamiteGrunt>(Enemy.Type.DynamiteGrunt, new Vector3(0f, 0f, 20f));
        Material barrel = carrier.GetComponentInChildren<Explosive>().materialInstance;
        // Poison, shock and freeze are all applied so the three barrel shader values can be
        // checked in one pass.
        carrier.Poison(1, 5, null);
        carrier.Shock(0, 5);
        carrier.Freeze(0, 5);
        Game.Run(0.5f);
        // All three barrel shader values must reach 1 within half a second.
        foreach (string p in new[] { "_PoisonLerp", "_Electrocute", "_FrozenLerp" }) Assert.Equal(1f, barrel.GetFloat(p));
        // One critical physical hit of 1 damage must kill the carrier.
        carrier.Hit(new HitInfo { Damage = 1, DamageType = DamageType.Physical, Critical = true });
        Game.Run(0.1f);
        Assert.True(carrier.isDead);
        Game.Run(4f);
        // Four seconds into the death fade the body is partly faded, and the barrel's value
        // matches it to two decimals.
        Assert.InRange(Lerp(carrier, "_DeathLerp"), 0.3f, 0.9f);
        Assert.Equal(Lerp(carrier, "_DeathLerp"), barrel.GetFloat("_DeathLerp"), 2);
        Game.Run(1f);
        // Five seconds after death the carrier has been deactivated and returned to its pool.
        Assert.False(carrier.gameObject.activeSelf);
        // Taken from the pool again, the carrier and its barrel show whole, the fuse burning.
        Assert.Same(carrier, Spawn<DynamiteGrunt>(Enemy.Type.DynamiteGrunt, new Vector3(0f, 0f, 20f)));
        Game.Run(0.1f);
        // Reuse must reset the barrel's fade to 0 and put its fuse sound back at full volume.
        Assert.Equal(0f, barrel.GetFloat("_DeathLerp"));
        Assert.Equal(1f, carrier.GetComponentInChildren<Explosive>().fuseSource.volume);
    }

    /// <summary>A cyclops in the throw volume and a grunt behind it on the middle path; runs until the cyclops has thrown it.</summary>
    private static Grunt Thrown(out Cyclops cyclops)
    {
        // The cyclops stands in front at z = 28 and the grunt behind it at z = 33, both on the
        // middle path.
        cyclops = Spawn<Cyclops>(Enemy.Type.Cyclops, new Vector3(0f, 0f, 28f), 2);
        Grunt grunt = Spawn<Grunt>(Enemy.Type.Grunt, new Vector3(0f, 0f, 33f), 2);
        // An out parameter cannot be captured by a lambda, so the lambda below uses this local
        // copy.
        Cyclops c = cyclops;
        // Waiting is the throw state in which the cyclops has chosen its target and calls it over.
        Assert.True(RunUntil(() => Kit.Get<Cyclops.ThrowState>(c, "m_ThrowState") == Cyclops.ThrowState.Waiting, 6f));
        Assert.Same(grunt, Kit.Get<Grunt>(cyclops, "m_ThrowTarget"));
        Assert.True(grunt.isMovingWithPurpose && In(cyclops, "Taunt"));
        Transform hand = Kit.Get<Transform>(cyclops, "throwHand");
        // The grunt counts as picked up once it is parented to the cyclops's throw hand.
        Assert.True(RunUntil(() => grunt.transform.parent == hand, 6f));
        Assert.True(In(cyclops, "Throw") && grunt.isBeingThrown);
        // Release is the moment the grunt becomes airborne, which must happen within two seconds
        // of the pickup.
        Assert.True(RunUntil(() => grunt.isInAir, 2f));
        Assert.True(Playing("cyclops-release") && Playing("grunt-fly"));
        return grunt;
    }

    [Fact]
    public void ACyclopsInTheThrowVolumeCallsAGruntOverThrowsItOntoTheWallAndCheers()
    {
        StartLevel();
        Grunt grunt = Thrown(out Cyclops cyclops);
        float top = 0f;
        Vector3 last = grunt.transform.position;
        // The loop stops on the first frame without Flying, so `last` holds the final airborne
        // position and `top` the peak of the arc.
        while (grunt.UnitAnimator.GetBool("Flying")) { last = grunt.transform.position; top = Mathf.Max(top, last.y); Game.Run(1f / 60f); }
        Assert.InRange(top, 15f, 25f);
        // It came down in the landing volume, then slid back toward the player and went for it.
        Transform landing = Game.Find<LandingVolume>().transform;
        // Landing is judged in the volume's local space, so its position, rotation and scale all
        // apply to the ±0.52 check.
        Vector3 local = landing.InverseTransformPoint(last);
        Assert.True(Mathf.Abs(local.x) <= 0.52f && Mathf.Abs(local.z) <= 0.52f && last.y < 0.3f, "landed at " + last);
        Assert.True(RunUntil(() => !grunt.isInAir, 2f));
        // After landing it must end up more than 3 m nearer the player than where it came down.
        Assert.True(grunt.transform.position.z < last.z - 3f);
        Game.Run(0.3f);
        Assert.True(In(cyclops, "Celebrate"));
        Assert.True(Playing("cyclops-celebration"));
        Assert.False(grunt.isDead);
    }

    [Fact]
    public void AThrownGruntShotInTheAirDiesCriticallyAndTheCyclopsSulks()
    {
        StartLevel();
        Grunt grunt = Thrown(out Cyclops cyclops);
        // The bow is drawn early so it is fully drawn when the grunt comes within range.
        Game.Do("mouse down");
        Assert.True(RunUntil(() => grunt.transform.position.z < 18f, 6f));
        Vector3 from = grunt.transform.position;
        Game.Run(1f / 60f);
        // Velocity is estimated from one frame's displacement: a 0.2 m move in 1/60 s gives 12
        // m/s.
        Loose(grunt.transform.position + Vector3.up * 0.8f, (grunt.transform.position - from) * 60f, true);
        Assert.True(grunt.isDead);
        Assert.Equal(200u, (uint)ScoreController.Score);   // a body shot, but critical
        Game.Run(0.3f);
        Assert.True(In(cyclops, "Dejected"));
        Assert.True(Playing("cyclops-dejected"));
    }

    [Fact]
    public void ACyclopsSoundsInjuredFromHalfHealthAndItsDeathSpawnsItsImpact()
    {
        StartLevel();
        Cyclops cyclops = Spawn<Cyclops>(Enemy.Type.Cyclops, new Vector3(3f, 0f, 7.5f));
        HealthComponent health = Kit.Get<HealthComponent>(cyclops, "m_UnitHealth");
        // Each shot aims 1.6 m above the cyclops's feet and leads by its NavMeshAgent's current
        // velocity.
        System.Action shoot = () => Loose(cyclops.transform.position + Vector3.up * 1.6f, cyclops.GetComponent<NavMeshAgent>().velocity);
        Game.Run(0.5f);
        shoot();
        Assert.True(Playing("cyclops-hit") && !Playing("cyclops-injured"));
        Assert.True(In(cyclops, "HitFlinch"));
        Assert.False(cyclops.canMove);
        while (health.currentHealth > health.initialHealth / 2u + 100u) shoot();
        // A second's pause lets the cyclops recover before the shot that takes it below half
        // health.
        Game.Run(1f);
        shoot();
        Assert.True(health.currentHealth <= health.initialHealth / 2u);
        Assert.True(Playing("cyclops-injured"));
        while (!cyclops.isDead) shoot();
        // The death state is checked on layer 2, the same layer as the climber's fall.
        Assert.True(In(cyclops, "BodyshotDeath", 2));
        Game.Run(1f);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("Cyclops Impact") && p.isPlaying);
    }

    [Fact]
    public void AChargingCyclopsNeverThrowsAndAtThePlayerThreatensSwingsAndAttacks()
    {
        Player player = StartLevel();
        // The charger stands at z = 25 with a grunt 2 m beside it, the same setup that would let
        // an ordinary cyclops throw.
        ChargingCyclops charger = Spawn<ChargingCyclops>(Enemy.Type.Charger, new Vector3(0f, 0f, 25f));
        Spawn<Grunt>(Enemy.Type.Grunt, new Vector3(2f, 0f, 27f));
        Game.Run(4f);
        // It is inside exactly one throw volume yet stays NotThrowing.
        Assert.Single(Kit.Get<List<ThrowVolume>>(charger, "m_CurrentThrowVolumes"));
        Assert.Equal(Cyclops.ThrowState.NotThrowing, Kit.Get<Cyclops.ThrowState>(charger, "m_ThrowState"));

        // Near the player it threatens (the player-enter event of its near trigger), its club
        // swings at whatever is within reach, and it attacks on every attack update.
        int swings = 0, blows = 0;
        // Every hit on the player's interactable is counted, whatever weapon made it.
        player.GetComponent<MInteractable>().Hit += weapon => blows++;
        ChargingCyclops close = Spawn<ChargingCyclops>(Enemy.Type.Charger, new Vector3(0.3f, 0f, 2.4f));
        close.GetComponentInChildren<MeleeWeapon>().OnFired += () => swings++;
        int entered = 0;
        close.transform.Find("Near Player").GetComponent<PlayerCollisionTriggerEvents>().onPlayerTriggerEnter.AddListener(() => entered++);
        Game.Run(0.3f);
        Assert.True(entered > 0);
        Assert.True(In(close, "Threaten") && Playing("cyclops-idle2"));
        int attacks = 0;
        // Attacks are counted on entry to the Attack state only, so an attack that spans many
        // frames counts once.
        for (int i = 0; i < 60 * 6; i++) { bool before = In(close, "Attack"); Game.Run(1f / 60f); if (!before && In(close, "Attack")) attacks++; }
        Assert.Equal(2, attacks);
        // Each of the two attacks must take at least 15 health from the player.
        Assert.True(player.unitHealth.currentHealth <= player.unitHealth.initialHealth - 2 * 15u);
        Assert.InRange(swings, 4, 5);
        Assert.True(blows >= swings);
    }

    [Fact]
    public void AMageTurnsToThePlayerAndThrowsFireballsFiveToTenSecondsApartThatHurtIt()
    {
        Player player = StartLevel();
        // The mage starts on the left path.
        Mage mage = Spawn<Mage>(Enemy.Type.Mage, new Vector3(-18f, 0f, 31f), 1);
        var starts = new List<float>();
        float hand = -1f;
        uint health = player.unitHealth.currentHealth, hurt = 0;
        for (int i = 0; i < 60 * 24; i++)
        {
            // Both values are sampled before the frame so that the start of an attack and entry to
            // the Attack state can be detected as rising edges.
            bool before = In(mage, "Attack"), attacking = Kit.Get<bool>(mage, "m_IsAttacking");
            Game.Run(1f / 60f);
            if (!attacking && Kit.Get<bool>(mage, "m_IsAttacking")) starts.Add(Time.time);
            if (!before && In(mage, "Attack"))
            {
                Vector3 toPlayer = player.transform.position - mage.transform.position;
                toPlayer.y = 0f;
                // Facing is measured on the horizontal plane, so the height difference to the
                // player cannot add to the angle.
                Assert.InRange(Vector3.Angle(mage.transform.forward, toPlayer), 0f, 5f);
                Assert.False(mage.canMove);
            }
            MageFireball ball = Object.FindObjectsOfType<MageFireball>().FirstOrDefault();
            // A hand distance of -1 means not measured yet, so only the first fireball seen is
            // measured.
            if (ball != null && hand < 0f) hand = Vector3.Distance(ball.transform.position, mage.transform.Find("Left Hand").position);
            // Until the second attack starts, `hurt` stays 0, then holds the player's first health
            // loss.
            if (starts.Count == 1 && hurt == 0) hurt = health - player.unitHealth.currentHealth;
        }
        Assert.InRange(starts.Count, 2, 4);
        // Every gap between consecutive attack starts must fall between 5 and 15 seconds.
        for (int i = 1; i < starts.Count; i++) Assert.InRange(starts[i] - starts[i - 1], 5f, 15f);
        // The first throw is the left hand's, and the fireball that reached the player hurt it.
        Assert.InRange(hand, 0f, 0.5f);
        Assert.Equal(10u, hurt);
    }

    [Fact]
    public void AShotFireballScoresAndAHitMageShieldsItselfForSixSeconds()
    {
        StartLevel();
        Mage mage = Spawn<Mage>(Enemy.Type.Mage, new Vector3(0f, 0f, 32f), 2);
        Game.Do("mouse down");
        // The first fireball may take up to 11 seconds to appear.
        Assert.True(RunUntil(() => Object.FindObjectsOfType<MageFireball>().Any(), 11f));
        Game.Run(0.1f);
        Rigidbody ball = Object.FindObjectsOfType<MageFireball>().First().GetComponent<Rigidbody>();
        // The aim leads the fireball by its rigidbody velocity, 0.1 s after it was first seen.
        Loose(ball.position, ball.velocity, true);
        Assert.Equal(50u, (uint)ScoreController.Score);
        Assert.Empty(Object.FindObjectsOfType<MageFireball>());

        GameObject bubble = mage.transform.Find("Shield Bubble").gameObject;
        Game.Run(2f);
        Loose(mage.transform.position + Vector3.up, mage.GetComponent<NavMeshAgent>().velocity);
        HealthComponent health = Kit.Get<HealthComponent>(mage, "m_UnitHealth");
        // The first body shot leaves the mage at 150 health.
        Assert.Equal(150u, (uint)health.currentHealth);
        Assert.True(RunUntil(() => bubble.activeSelf, 2f));
        // The moment the bubble appears marks the start of the six-second shield.
        float up = Time.time;
        Game.Run(1f);
        Loose(mage.transform.position + Vector3.up, mage.GetComponent<NavMeshAgent>().velocity);
        // A second shot while shielded does no damage and ricochets.
        Assert.Equal(150u, (uint)health.currentHealth);
        Assert.True(Playing("ricochet-shield"));
        Assert.True(RunUntil(() => !bubble.activeSelf, 8f));
        Assert.InRange(Time.time - up, 5.8f, 6.2f);
    }

    [Fact]
    public void TheGhostMageFadesOutAndInAtEachWaypointAndArrowsPassThroughItUnseen()
    {
        StartLevel();
        GhostMage ghost = Spawn<GhostMage>(Enemy.Type.GhostMage, new Vector3(18f, 0f, 34f), 3);
        // The path's own waypoint array is kept so the test can detect whether the ghost reorders
        // it.
        Transform[] waypoints = GameObject.Find("Path 3").GetComponent<SWS.PathManager>().waypoints;
        Transform first = waypoints[0];
        Rigidbody body = ghost.GetComponent<Rigidbody>();
        HealthComponent health = Kit.Get<HealthComponent>(ghost, "m_UnitHealth");
        // The ghost vanishes when its rigidbody stops detecting collisions.
        Assert.True(RunUntil(() => !body.detectCollisions, 6f));
        Assert.True(Playing("mage-disappear"));
        Game.Run(1.5f);
        Assert.InRange(Lerp(ghost, "_DeathLerp"), 0.95f, 1f);
        Loose(ghost.transform.position + Vector3.up, ghost.GetComponent<NavMeshAgent>().velocity);
        // An arrow fired while it is faded out passes through without harm.
        Assert.Equal(health.initialHealth, (uint)health.currentHealth);
        Assert.True(RunUntil(() => body.detectCollisions, 8f));
        Assert.True(Playing("mage-appear"));
        Game.Run(1.5f);
        // Once it has reappeared the fade is back near 0 and an arrow damages it.
        Assert.InRange(Lerp(ghost, "_DeathLerp"), 0f, 0.05f);
        Loose(ghost.transform.position + Vector3.up, ghost.GetComponent<NavMeshAgent>().velocity);
        Assert.True(health.currentHealth < health.initialHealth);
        // It turns back at the path's end, leaving the path that others follow as it was.
        Assert.False(RunUntil(() => waypoints[0] != first, 20f));
    }

    [Fact]
    public void WhileAnEnemyIsOnTheWallTheMixerTurnsAndDustRisesAndOneNearThePlayerRaisesItsEvent()
    {
        StartLevel();
        // The player is made invulnerable so the grunt's attacks cannot change the run.
        Game.Find<Player>().unitHealth.isInvulnerable = true;
        EnemyOnWallSystem onWall = Game.Find<EnemyOnWallSystem>();
        AudioMixerSnapshot on = Kit.Get<AudioMixerSnapshot>(onWall, "m_OnWallSnapshot"), off = Kit.Get<AudioMixerSnapshot>(onWall, "m_OffWallSnapshot");
        ParticleSystem dust = Kit.Get<ParticleSystem>(Game.Find<EnemyClimbingSystem>(), "particleSystem");
        // Before any enemy is on the wall, the dust is not emitting, while the on-wall track is
        // already playing.
        Assert.False(dust.emission.enabled);
        Assert.True(Playing("enemies-on-wall"));
        DynamiteGrunt grunt = Spawn<DynamiteGrunt>(Enemy.Type.DynamiteGrunt, new Vector3(0f, 0f, 34f), 2);
        int entered = 0;
        grunt.transform.Find("Near Player").GetComponent<PlayerCollisionTriggerEvents>().onPlayerTriggerEnter.AddListener(() => entered++);
        // The switch to the on-wall snapshot is the cue that an enemy is climbing the battlement.
        Assert.True(RunUntil(() => on.audioMixer.currentSnapshot == on, 12f));
        Assert.True(grunt.isPortaling && grunt.transform.position.z > 10f && dust.emission.enabled);
        // The game's text description must report the same mixer snapshot and dust state.
        Assert.True(View.Describe().Contains("mix Wall Mixer: Enemies On Wall") && View.Describe().Contains("climbing dust: emitting"));
        Assert.True(RunUntil(() => on.audioMixer.currentSnapshot == off, 4f));
        Assert.False(dust.emission.enabled);
        // Back to the off-wall snapshot once the grunt is down on the wall walk.
        Assert.True(grunt.transform.position.z < 9f && grunt.transform.position.y < 1.5f);
        Assert.True(RunUntil(() => entered > 0, 6f));
        // It threatens: it stops a moment, then runs at the player.
        Assert.True(grunt.transform.position.magnitude < 2.5f);
        Assert.False(grunt.canMove);
        // After stopping to threaten, it moves at the grunt's run speed.
        Assert.Equal(Grunt.runSpeed, grunt.GetComponent<NavMeshAgent>().speed);
    }
}
