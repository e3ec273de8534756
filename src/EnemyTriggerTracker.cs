/*
 * Counts enemies whose colliders overlap this trigger, finding each one through the collider
 * lookup in EnemyPools. It raises the enter event for an enemy's first entry and the exit event
 * for its last, passing the current entry count. When the player is killed, the list is emptied
 * and the exit event fires with a null enemy and 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemyTriggerTracker : MonoBehaviour
{
    [System.Serializable]
    public class TrackerEvent : UnityEvent<Enemy, int>
    {
    }

    [SerializeField]
    protected TrackerEvent m_OnTriggerEnter = new TrackerEvent();
    [SerializeField]
    protected TrackerEvent m_OnTriggerExit = new TrackerEvent();

    /// <summary>
    /// Works as a multiset, so one enemy can appear once per overlapping collider. For example,
    /// enemy E has two colliders: entering gives [E] and fires enter with 1, then [E,E] fires
    /// nothing. Leaving gives [E] and fires nothing, then [] fires exit with 0.
    /// </summary>
    protected List<Enemy> m_InsideTrigger = new List<Enemy>();

    /// <summary>
    /// Kept so that OnDestroy can take it off the static event again.
    /// </summary>
    private System.Action<Dictionary<string, object>> m_OnPlayerKilled;

    protected virtual void Awake()
    {
        m_OnPlayerKilled = actionDetails =>
        {
            m_InsideTrigger.Clear();
            // A count of 0 lets handlers that check for zero switch their effects off.
            m_OnTriggerExit.Invoke(null, 0);
        };
        Player.OnKilled += m_OnPlayerKilled;
    }

    protected virtual void OnDestroy()
    {
        Player.OnKilled -= m_OnPlayerKilled;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // Trigger changes are ignored while the player is dead. The kill handler has already
        // cleared the list.
        if (Player.Instance.unitHealth.isDead)
            return;

        if (EnemyPools.Instance.enemyColliders.ContainsKey(other))
        {
            var enemy = EnemyPools.Instance.enemyColliders[other];

            // Only live, grounded enemies are counted.
            if (!enemy.isDead && !enemy.isJumping && !enemy.isInAir)
            {
                if (!m_InsideTrigger.Contains(enemy))
                {
                    m_InsideTrigger.Add(enemy);
                    m_OnTriggerEnter.Invoke(enemy, m_InsideTrigger.Count);
                }
                else
                {
                    // A repeat entry adds to the count without a second enter event. The count
                    // passed to handlers counts entries, not distinct enemies.
                    m_InsideTrigger.Add(enemy);
                }
            }
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (Player.Instance.unitHealth.isDead)
            return;

        if (EnemyPools.Instance.enemyColliders.ContainsKey(other))
        {
            var enemy = EnemyPools.Instance.enemyColliders[other];

            if (m_InsideTrigger.Contains(enemy))
            {
                m_InsideTrigger.Remove(enemy);
            
                // Fires only when none of this enemy's entries remain.
                if (!m_InsideTrigger.Contains(enemy))
                {
                    m_OnTriggerExit.Invoke(enemy, m_InsideTrigger.Count);
                }
            }
        }
    }
}
