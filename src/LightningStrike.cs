/*
 * Area effect that, when exploded, optionally waits out a delay and then sphere-casts straight
 * down from strikeHeight above itself to find one enemy within m_Radius. It shocks that enemy for
 * m_Damage and chains outward breadth-first through nearby enemies, using up to numberOfJumps
 * extra shocks. It briefly shows each jump as a line from a reusable renderer queue, triggers
 * fungi mines, and despawns. The m_Striking flag keeps each spawn to one strike, and the pool
 * callbacks clear the flags for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightningStrike : AreaOfEffect
{
    public const string logPrefix = "<color=cyan>LightningStrike:</color> ";

    private const string strikeSourceName = "StrikeSource";

    [SerializeField]
    private LineRenderer chainLineRendererPrefab;
    [SerializeField]
    private uint numberOfJumps = 5;
    [SerializeField]
    private uint jumpHitDamage = 150;

    [SerializeField]
    private float chainJumpRadius = 15;
    [SerializeField]
    private float strikeHeight = 17;
    [SerializeField]
    private float chainLightningShowDuration = 0.5f;

    private Transform m_ChainParentTransform;

    /// <summary>
    /// Hidden renderers waiting for reuse; ShowChainLightning takes from it and puts them back, so
    /// the queue grows only to the most links shown at once.
    /// </summary>
    private Queue<LineRenderer> m_UnactiveLineRenderers = new Queue<LineRenderer>();

    private bool m_Delaying;
    private float m_DelayTime = 0;
    /// <summary>
    /// Set when StrikeAndDespawn starts, so further ExplodeAndDespawn calls on this instance do
    /// nothing until it is reset.
    /// </summary>
    private bool m_Striking;

    protected override void Awake()
    {
        base.Awake();

        // Finds the child named ChainRenderers, or creates one at the local origin if none exists.
        m_ChainParentTransform = transform.FindChild("ChainRenderers");

        if (m_ChainParentTransform == null)
        {
            m_ChainParentTransform = new GameObject("ChainRenderers").transform;
            m_ChainParentTransform.SetParent(transform, false);
            m_ChainParentTransform.localPosition = Vector3.zero;
            m_ChainParentTransform.rotation = Quaternion.identity;
        }
    }

    public override void ExplodeAndDespawn()
    {
        if (m_Striking)
        {
            return;
        }

        StartCoroutine(StrikeAndDespawn());

        return;
    }

    // This structure allows ExplodeAndDespawn to return early
    // (easier to read code)
    private IEnumerator StrikeAndDespawn()
    {
        m_Striking = true;

        if (m_Delaying)
        {
            yield return new WaitForSeconds(m_DelayTime);
        }

        PlayEffectAndSound();

        // The cast starts strikeHeight above and travels strikeHeight + 1; with the default 17, it
        // runs 18 units and reaches 1 unit below this transform.
        Vector3 aerialPosition = transform.position + new Vector3(0, strikeHeight, 0);

        Enemy struckEnemy = Enemy.SphereCast(aerialPosition, Vector3.down,
                                             strikeHeight + 1f, m_Radius);

        if (struckEnemy != null)
        {
            struckEnemy.Shock(m_Damage, 1);

            ChainLightning(struckEnemy);
        }

        TriggerFungiMines();

        yield return Despawn();
    }

    /// <summary>
    /// The delay is stored before the m_Striking check, so calling this during a strike only
    /// changes the flags.
    /// </summary>
    public void StrikeWithDelay(float delay)
    {
        m_Delaying = true;
        m_DelayTime = delay;
        ExplodeAndDespawn();
    }

    /// <summary>
    /// Breadth-first spread that shocks each new enemy once, for jumpHitDamage, until the jumps run
    /// out. For example, with 5 jumps, if the first enemy has 3 uncollected neighbours within
    /// chainJumpRadius, all 3 are shocked, leaving 2 for the first neighbour's own neighbours. The
    /// collected list keeps enemies from being shocked twice, including the first one.
    /// </summary>
    public void ChainLightning(Enemy enemy)
    {
        uint jumpsRemaining = numberOfJumps;

        List<Enemy> queue = new List<Enemy>();
        List<Enemy> collected = new List<Enemy>();

        queue.Add(enemy);
        collected.Add(enemy);

        while (jumpsRemaining > 0 && queue.Count > 0)
        {
            Enemy currentEnemy = queue[0];
            queue.RemoveAt(0);

            List<Enemy> overlaps = Enemy.OverlapSphere(currentEnemy.transform.position,
                                                       chainJumpRadius);

            int length = overlaps.Count;

            for (int i = 0; i < length; ++i)
            {
                if (jumpsRemaining == 0)
                {
                    break;
                }

                Enemy hitEnemy = overlaps[i];

                if (!collected.Contains(hitEnemy))
                {
                    collected.Add(hitEnemy);
                    hitEnemy.Shock(jumpHitDamage, 1);

                    jumpsRemaining--;

                    queue.Add(hitEnemy);

                    // Each line is drawn from the enemy first passed in, not from currentEnemy.
                    StartCoroutine(ShowChainLightning(enemy, hitEnemy, chainLightningShowDuration));
                }
            }
        }
    }

    public IEnumerator ShowChainLightning(Enemy startEnemy, Enemy endEnemy, float time)
    {
        // Endpoints are read once, so the line stays fixed while the enemies move.
        Vector3 startPosition = startEnemy.transform.position + startEnemy.UnitLODGroup.localReferencePoint;
        Vector3 endPosition = endEnemy.transform.position + endEnemy.UnitLODGroup.localReferencePoint;

        LineRenderer lineRenderer;

        if (m_UnactiveLineRenderers.Count > 0)
        {
            lineRenderer = m_UnactiveLineRenderers.Dequeue();
        }
        else
        {
            lineRenderer = Instantiate(chainLineRendererPrefab);
        }

        lineRenderer.gameObject.SetActive(true);

        lineRenderer.SetVertexCount(2);
        lineRenderer.SetPosition(0, startPosition);
        lineRenderer.SetPosition(1, endPosition);

        yield return new WaitForSeconds(time);

        lineRenderer.SetVertexCount(0);
        lineRenderer.gameObject.SetActive(false);


        m_UnactiveLineRenderers.Enqueue(lineRenderer);
    }

    /// <summary>
    /// Clears the delay and strike flags so a reused instance can strike again.
    /// </summary>
    public override void OnFastInstantiate()
    {
        base.OnFastInstantiate();

        m_Delaying = false;
        m_DelayTime = 0;
        m_Striking = false;
    }

    public override void OnFastDestroy()
    {
        base.OnFastDestroy();

        m_Delaying = false;
        m_DelayTime = 0;
        m_Striking = false;
    }

}
