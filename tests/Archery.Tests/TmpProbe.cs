using System.Linq;
using UnityEngine;
using Xunit;
public class TmpProbe
{
    [Fact]
    public void Probe()
    {
        Game.Start(Level.Splash);
        Save save = SaveController.GetCurrentSave();
        save.levelIndex = save.maxLevelIndex = Level.LevelFour;
        save.wave = 0;
        save.arrows = new uint[] { 0, 0, 1, 0 };
        save.unlockedArrows = save.arrows.Select(a => a > 0).ToArray();
        SaveController.UpdateCurrentSave(save);
        Game.Start(Level.LevelFour, true, true);
        Game.Run(6f);
        Game.Do("mouse down", "wait 0.1", "mouse up", "wait 0.1", "mouse down", "wait 0.1", "mouse up", "wait 1.3");
        Game.Run(19.4f - Time.time);
        Grunt armored = Object.FindObjectsOfType<Grunt>().Where(g => !g.isDead).OrderBy(g => g.transform.position.x).First();
        Game.Do("mouse down", "wait 0.6");
        Vector3 eye = Camera.main.transform.position;
        Vector3 point = armored.transform.position + Vector3.up * 0.25f;
        float t = (point - eye).magnitude / 100f;
        Vector3 d = point + armored.GetComponent<NavMeshAgent>().velocity * t + Vector3.up * (4.9f * t * t) - eye;
        Commands.Look(Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg);
        Game.Do("mouse up");
        var sb = new System.Text.StringBuilder();
        for (int i = 0; i < 60 * 3; i++)
        {
            Game.Run(1f / 60f);
            sb.AppendLine(Time.time.ToString("0.000") + " " + armored.transform.position + " hp=" + (uint)Kit.Get<HealthComponent>(armored, "m_UnitHealth").currentHealth + " portal=" + armored.isPortaling + " climb=" + armored.isClimbing + " waits=" + Kit.Get<uint>(armored, "m_NumberOfWaits") + " dead=" + armored.isDead);
        }
        System.IO.File.WriteAllText("/tmp/enemies/fungi.txt", sb.ToString());
    }
}
