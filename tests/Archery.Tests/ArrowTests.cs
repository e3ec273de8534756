using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArrowTests
{
    private static bool Playing(string clip) { return AudioSource.nowPlaying.Contains(clip); }

    private static BowBase.BowShotAction s_Shot;

    /// <summary>Starts World with the bow loaded; collects the arrows loosed.</summary>
    private static List<Arrow> StartWorld()
    {
        Game.Start(Level.World);
        var shots = new List<Arrow>();
        BowBase.BowShot -= s_Shot;
        s_Shot = (bow, arrow) => shots.Add(arrow);
        BowBase.BowShot += s_Shot;
        Game.Run(1f);
        WeaponController.ArrowInfo.StandardOnly = false;
        return shots;
    }

    /// <summary>Hands the player `count` arrows of `type` as the game awards them (one a second) and
    /// double-clicks to the next type with arrows, which must be `type`.</summary>
    private static void Arm(Arrow.Type type, uint count)
    {
        WeaponController weapons = WeaponController.Instance;
        weapons.StartCoroutine(weapons.UpdateArrowCount(type, count));
        Game.Run(count);
        Game.Do("mouse down", "wait 0.1", "mouse up", "wait 0.1", "mouse down", "wait 0.1", "mouse up", "wait 1.3");
        Assert.Equal(type, Kit.Get<Arrow>(Game.Find<BowBase>(), "m_ArrowInstance").arrowType);
    }

    private static void Shoot(float yaw, float pitch)
    {
        Game.Do("look " + yaw + " " + pitch, "mouse down", "wait 1", "mouse up", "wait 0.05");
    }

    private static T[] Live<T>() where T : Component { return Object.FindObjectsOfType<T>(); }

    [Fact]
    public void AnExplosiveArrowBurstsWhereItLandsSetsOffMinesNearbyAndTheBlastGoesBackToItsPool()
    {
        var shots = StartWorld();
        Arm(Arrow.Type.Fungi, 1);
        Shoot(0f, -10f);
        Game.Run(0.7f);
        FungiMine mine = Live<FungiMine>().Single();
        Arm(Arrow.Type.Explosive, 1);
        Shoot(4f, -10f);
        Game.Run(0.7f);
        Explosion blast = Live<Explosion>().Single();
        Assert.False(shots[1].gameObject.activeSelf);
        Assert.Equal(0f, blast.transform.position.y, 1);
        Assert.InRange(Vector3.Distance(blast.transform.position, mine.transform.position), 3f, 5f);
        Assert.True(Playing("explosion") && blast.GetComponent<ParticleSystem>().IsAlive());
        Assert.False(mine.gameObject.activeSelf);
        Assert.True(Playing("fungi-spores"));
        Game.Run(1.6f);
        Assert.True(blast.gameObject.activeSelf);
        Game.Run(0.3f);
        Assert.False(blast.gameObject.activeSelf);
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
        Assert.Equal("Terrain", shots[0].transform.parent.name);
        LightningStrike strike = Live<LightningStrike>().Single();
        Game.Run(0.6f);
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
        Assert.Equal(new Vector3(0f, 0f, shots[0].transform.position.z), mine.transform.position);
        Assert.False(shots[0].gameObject.activeSelf);
        Shoot(14.5f, 0f);
        Game.Run(0.3f);
        Assert.True(Playing("sign-bell") && Playing("fungi-spores"));
        Assert.Single(Live<FungiMine>());
        Game.Run(2f);
        Assert.Equal(Arrow.Type.Standard, Kit.Get<Arrow>(Game.Find<BowBase>(), "m_ArrowInstance").arrowType);
        Shoot(0f, -10f);
        Game.Run(0.7f);
        Assert.Empty(Live<FungiMine>());
        Assert.Contains(Live<FungiExplosion>(), s => Vector3.Distance(s.transform.position, mine.transform.position) < 0.01f);
    }
}
