/*
 * Tests the bow and arrows with scripted aiming and mouse input in the world scene: charging,
 * release, double-click swapping, flight, sticking and ricochets, the hit info sent to hittables,
 * pooling, and the signs and targets in the scene. StartWithBow subscribes to BowBase.BowShot so
 * each test can count the arrows loosed. The yaw and pitch in the Shoot calls depend on where
 * those objects stand in the scene, so moving scene objects changes what each test hits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class BowTests
{
    /// <summary>Stands for a hittable (an enemy): keeps the last HitInfo an arrow gave it.</summary>
    private class Dummy : MonoBehaviour, IHittable
    {
        public HitInfo last;
        public int hits;
        public void Hit(HitInfo hitInfo) { last = hitInfo; hits++; }
        public void GetColliders() { ArrowPools.Instance.iHittableColliders.Add(GetComponent<Collider>(), this); }
    }

    private static BowBase Bow { get { return Game.Find<BowBase>(); } }

    /// <summary>Starts World with the bow loaded, and collects the arrows it looses.</summary>
    private static System.Collections.Generic.List<Arrow> StartWithBow(bool development = false)
    {
        Game.Start(Level.World, development);
        var shots = new System.Collections.Generic.List<Arrow>();
        // The previous test's handler is removed before it is replaced, so only this test's list
        // collects shots; removing a null handler does nothing.
        BowBase.BowShot -= s_Shot;
        s_Shot = (bow, arrow) => shots.Add(arrow);
        BowBase.BowShot += s_Shot;
        // One second lets the bow load its first arrow.
        Game.Run(1f);
        return shots;
    }
    /// <summary>
    /// Kept static so the next StartWithBow can unsubscribe it.
    /// </summary>
    private static BowBase.BowShotAction s_Shot;

    private static void Shoot(float yaw, float pitch, float hold = 1f)
    {
        // Aims by yaw and pitch in degrees and holds the draw for hold seconds; the closing 0.05 s
        // wait lets the loose happen.
        Game.Do("look " + yaw + " " + pitch, "mouse down", "wait " + hold, "mouse up", "wait 0.05");
    }

    [Fact]
    public void HoldingDrawsTheBowAndReleaseLoosesAnArrowAtTheChargedSpeed()
    {
        var shots = StartWithBow();
        StatsRecorder.BeginRecordingAndReset();
        // Holding for 0.2 s charges the bow to about half, and the meter, the trajectory preview
        // and the draw sounds follow the charge.
        Game.Do("mouse down", "wait 0.2");
        Assert.InRange(Bow.normalizedCharge, 0.4f, 0.6f);
        Assert.Equal(Bow.EvaluateCharge(), Bow.chargeMeter.fillAmount);
        Assert.True(Kit.Get<LineRenderer>(Bow.bowTrajectory, "m_LineRenderer").vertexCount > 2);
        Assert.True(Playing("standard-draw") && Playing("bow-creak"));
        float charge = 0f, speed = 0f;
        // Captures the charge and the launch speed at the moment of the shot, since the meter is
        // cleared after release.
        BowBase.BowShotAction measure = (bow, arrow) => { charge = bow.normalizedCharge; speed = arrow.GetComponent<Rigidbody>().velocity.magnitude; };
        BowBase.BowShot += measure;
        Game.Do("wait 0.15", "mouse up", "wait 0.05");
        BowBase.BowShot -= measure;
        Assert.Single(shots);
        Assert.InRange(charge, 0.8f, 0.95f);
        // Speed is a straight lerp between min and max speed by charge; for example, charge 0.9
        // gives 90% of the way from min to max.
        Assert.Equal(Mathf.Lerp(Bow.minArrowSpeed, Bow.maxArrowSpeed, charge), speed, 2);
        Assert.True(Playing("standard-loose"));
        Assert.Equal(0f, Bow.chargeMeter.fillAmount);
        Assert.Equal(0, Kit.Get<LineRenderer>(Bow.bowTrajectory, "m_LineRenderer").vertexCount);
        Assert.True(Playing("standard-equip"));
        Assert.Equal("9+", Game.Find<Player>().ammo.GetComponentsInChildren<ArrowPanel>()[0].GetComponentInChildren<Text>().text);
        // 0.6 s later the next arrow is nocked and the bow is Loaded; the stats count one shot and
        // no dribble.
        Game.Run(0.6f);
        Assert.True(Playing("standard-nock"));
        Assert.Equal(BowBase.BowArrowState.Loaded, Bow.bowArrowState);
        Assert.Equal(1u, StatsRecorder.waveStats.totalArrowsShot);
        Assert.Equal(0u, StatsRecorder.waveStats.arrowsDribbled);
        StatsRecorder.EndRecording();
    }

    [Fact]
    public void ADropInTheDrawTargetLoosesOnlyPastTheReleaseThreshold()
    {
        var shots = StartWithBow();
        // A charge set to 0.9 and then lowered by three quarters of maximumReleaseDelta stays
        // under the release threshold, so nothing looses.
        Bow.UpdateCharge(0.9f, false, true);
        Bow.UpdateCharge(0.9f - Bow.maximumReleaseDelta * 0.75f, true, true);
        Assert.Empty(shots);
        // With the third argument false, even a larger drop to 0.5 looses nothing; the drop to 0.4
        // with both flags true looses one arrow.
        Bow.UpdateCharge(0.5f, true, false);
        Assert.Empty(shots);
        Bow.UpdateCharge(0.4f, true, true);
        Assert.Single(shots);
    }

    [Fact]
    public void TheDoubleClickWindowDecidesBetweenFireAndSwitch()
    {
        var shots = StartWithBow();
        // One short click followed by 0.1 s neither fires nor swaps. A second click inside the
        // window is a double-click, and with only standard arrows it plays the empty-inventory
        // sound.
        Game.Do("mouse down", "wait 0.1", "mouse up", "wait 0.1");
        Assert.Empty(shots);
        Assert.False(Playing("empty-inventory"));
        Game.Do("mouse down", "wait 0.1", "mouse up", "wait 0.05");
        Assert.Empty(shots);
        Assert.True(Playing("empty-inventory"));
        // After 0.5 s the window has passed, and a 0.35 s hold looses an arrow.
        Game.Do("wait 0.5", "mouse down", "wait 0.35", "mouse up", "wait 0.05");
        Assert.Single(shots);
    }

    [Fact]
    public void ADoubleClickSwapsToTheNextArrowWithArrowsAndTheHudFollows()
    {
        StartWithBow();
        WeaponController weapons = WeaponController.Instance;
        // Allows arrow types other than standard and adds two explosive arrows, so a double-click
        // has an arrow to swap to; the explosive panel is the third.
        WeaponController.ArrowInfo.StandardOnly = false;
        weapons.StartCoroutine(weapons.UpdateArrowCount(Arrow.Type.Explosive, 2));
        Game.Run(2f);
        ArrowPanel[] panels = Game.Find<Player>().ammo.GetComponentsInChildren<ArrowPanel>();
        Text explosiveCount = panels[2].GetComponentInChildren<Text>();
        Assert.Equal("2", explosiveCount.text);
        Game.Do("mouse down", "wait 0.1", "mouse up", "wait 0.1", "mouse down", "wait 0.1", "mouse up", "wait 0.05");
        Assert.True(Playing("arrow-swap"));
        Assert.Equal(Arrow.Type.Explosive, weapons.GetCurrentType());
        Assert.Equal("Explosive arrow selected", Kit.Get<Image>(panels[2], "m_ArrowImage").sprite.name);
        Assert.Equal("Standard arrow", Kit.Get<Image>(panels[0], "m_ArrowImage").sprite.name);
        // 1.2 s lets the bow load an explosive arrow; a shot 60° up then leaves one.
        Game.Run(1.2f);
        Assert.Equal(Arrow.Type.Explosive, Kit.Get<Arrow>(Bow, "m_ArrowInstance").arrowType);
        Shoot(0f, 60f);
        Assert.Equal(1u, weapons.GetArrowInfo(Arrow.Type.Explosive).Count);
        Assert.Equal("1", explosiveCount.text);
    }

    [Fact]
    public void AnArrowFliesUnderGravityAndSticksInTheGroundWithDust()
    {
        var shots = StartWithBow();
        // Shot 10° down. Over 0.25 s the vertical speed must drop by g × 0.25 ≈ 2.45, compared in
        // whole units, and the arrow must point along its velocity.
        Shoot(0f, -10f);
        Arrow arrow = shots[0];
        Rigidbody body = arrow.GetComponent<Rigidbody>();
        float fall = body.velocity.y;
        Game.Run(0.25f);
        Assert.Equal(fall - 9.81f * 0.25f, body.velocity.y, 0);
        Assert.True(Vector3.Angle(arrow.transform.forward, body.velocity) < 1f);
        Assert.True(Kit.Get<ArrowTrail>(arrow, "arrowTrail").lineRenderer.vertexCount > 10);
        // By 0.75 s the arrow has stuck in the terrain, spawned dust, played the hit and wobble
        // sounds, and is wiggling.
        Game.Run(0.5f);
        Assert.True(Kit.Get<bool>(arrow, "m_Stuck"));
        Assert.Equal("Terrain", arrow.transform.parent.name);
        Assert.Contains(Object.FindObjectsOfType<FPEffectDespawner>(), e => e.name.StartsWith("Arrow Dust"));
        Assert.True(Playing("arrow-hit") && Playing("arrow-wobble"));
        Assert.True(Kit.Get<Animator>(arrow, "arrowAnimator").GetCurrentAnimatorStateInfo(0).IsName("Wiggle"));
    }

    [Fact]
    public void ARicochetOffArmorKeepsTheArrowFlying()
    {
        var shots = StartWithBow();
        // At 13° down the arrow meets armor within 0.4 s and bounces off, flagged as ricochetted
        // and not stuck; 1.5 s later it lands in the terrain.
        Shoot(0f, -13f);
        Game.Run(0.4f);
        Arrow arrow = shots[0];
        Assert.True(Playing("ricochet-armor"));
        Assert.Contains(Object.FindObjectsOfType<FPEffectDespawner>(), e => e.name.StartsWith("Armor Ricochet"));
        Assert.False(Kit.Get<bool>(arrow, "m_Stuck"));
        Assert.True(Kit.Get<HitInfo>(arrow, "m_HitInfo").Ricochetted);
        Game.Run(1.5f);
        Assert.True(Kit.Get<bool>(arrow, "m_Stuck"));
        Assert.Equal("Terrain", arrow.transform.parent.name);
    }

    [Fact]
    public void AHitBuildsHitInfoWithCriticalAndLongshot()
    {
        var shots = StartWithBow();
        // Places a head tagged critical 100 units out and an untagged body at (10, 11.5, 10), and
        // registers each as a hittable.
        GameObject far = Kit.Obj("Far Head", null, new Vector3(0f, 11.5f, 100f));
        Kit.Add<BoxCollider>(far, "size", new Vector3(6f, 6f, 1f)).tag = Arrow.criticalTag;
        Dummy dummy = Kit.Add<Dummy>(far);
        dummy.GetColliders();
        GameObject near = Kit.Obj("Near Body", null, new Vector3(10f, 11.5f, 10f));
        Kit.Add<BoxCollider>(near, "size", new Vector3(3f, 3f, 1f));
        Dummy body = Kit.Add<Dummy>(near);
        body.GetColliders();
        // A pitch of 3° reaches the far head: one hit that is critical and a longshot, physical,
        // for 100 damage.
        Shoot(0f, 3f);
        Game.Run(1.5f);
        Assert.Equal(1, dummy.hits);
        Assert.True(dummy.last.Critical && dummy.last.Longshot && !dummy.last.Ricochetted);
        Assert.Equal(DamageType.Physical, dummy.last.DamageType);
        Assert.Equal(100u, dummy.last.Damage);
        // A yaw of 45° is atan2(10, 10), straight at the near body. The hit is neither critical
        // nor a longshot, and its hit streak is one more than the first hit's.
        Shoot(45f, 0f);
        Game.Run(0.5f);
        Assert.Equal(1, body.hits);
        Assert.False(body.last.Critical || body.last.Longshot);
        Assert.Equal(dummy.last.HitStreak + 1, body.last.HitStreak);
    }

    [Fact]
    public void AnArrowGivenBackWithFastDestroyIsTheOneThePoolHandsOutNext()
    {
        var shots = StartWithBow();
        Shoot(0f, -10f);
        Arrow first = shots[0];
        // After 5.5 s the first arrow is disabled and back under the pool; the next shot's reload
        // hands out that same object.
        Game.Run(5.5f);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(ArrowPools.Instance.transform, first.transform.parent);
        Shoot(0f, -10f);
        Game.Run(1f);
        Assert.Same(first, Kit.Get<Arrow>(Bow, "m_ArrowInstance"));
    }

    [Fact]
    public void ShootingASignFiresItsEventAtMostMaxEmitsTimes()
    {
        StartWithBow();
        int fired = 0;
        Game.Find<ArrowCollisionTriggerEvents>().onArrowCollisionEnter.AddListener(() => fired++);
        // A level shot at a yaw of 14.5° hits the sign, firing the event once with the bell; a
        // second hit leaves the count at 1.
        Shoot(14.5f, 0f);
        Game.Run(0.3f);
        Assert.Equal(1, fired);
        Assert.True(Playing("sign-bell"));
        Shoot(14.5f, 0f);
        Game.Run(0.3f);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void PracticeTargetsScoreRingsAndTheCastleGuardChats()
    {
        StartWithBow(true);
        // Each aim here points at a scene object. The practice target logs distance and score and
        // plays particles, a ring fires OnScored once, and the castle guard's bubble shows and is
        // gone 4 s later.
        Shoot(-13.5f, -22f);
        Game.Run(0.5f);
        Assert.Contains(Game.Log, l => l.StartsWith("Simple Target: Distance:") && l.Contains("Score: "));
        Assert.True(Kit.Get<ParticleSystem>(Game.Find<SimpleTarget>(), "m_ParticleSystem").IsAlive());
        int scored = 0;
        SimpleRing.ScoreAction onScored = () => scored++;
        SimpleRing.OnScored += onScored;
        Shoot(14.5f, -13f);
        Game.Run(0.5f);
        SimpleRing.OnScored -= onScored;
        Assert.Equal(1, scored);
        Animator bubble = Kit.Get<Animator>(Game.Find<CastleChatPopUp>(), "m_ChatBubbleAnimator");
        Shoot(-80.5f, 0f);
        Game.Run(0.2f);
        Assert.True(bubble.GetBool("Show"));
        Assert.Contains("chat bubble Castle Guard: shown", View.Describe());
        Game.Run(4f);
        Assert.False(bubble.GetBool("Show"));
    }

    [Fact]
    public void TutorialSignsNudgeTheIdleAndTheWeakShooter()
    {
        StartWithBow();
        Animator sign = Kit.Get<Animator>(Game.Find<ShootTutorialSign>(), "m_SignAnimator");
        Assert.False(sign.GetBool("Show"));
        // After 10.2 s idle from the start, the shoot sign appears with its sound.
        Game.Run(9.2f);
        Assert.True(sign.GetBool("Show") && Playing("sign-show"));
        Assert.Contains("shoot sign Shoot Sign: shown", View.Describe());
        StatsRecorder.BeginRecordingAndReset();
        CanvasGroup hint = Game.Find<FadeGroupOnZeroCharge>().GetComponent<CanvasGroup>();
        // One 0.5 s draw, then five 0.58 s draws; the zero-charge hint stays hidden right after
        // each release.
        Game.Do("mouse down", "wait 0.5", "mouse up");
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(0f, hint.alpha);
            Game.Do("wait 0.05", "mouse down", "wait 0.58", "mouse up");
        }
        // After these weak loosings the sign hides, the hint returns and five shots are counted as
        // dribbled.
        Game.Run(0.3f);
        Assert.False(sign.GetBool("Show"));
        Assert.Equal(1f, hint.alpha);
        Assert.Equal(5u, StatsRecorder.waveStats.arrowsDribbled);
        StatsRecorder.EndRecording();
    }
}
