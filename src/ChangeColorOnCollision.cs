/*
 * Gives this object a new random colour each time it starts a collision, using Perlin noise
 * sampled at a time-based random seed. Start caches the renderer's material and disables the
 * component if the renderer or material is missing. The collision handler checks the cached
 * material before recolouring, and OnDestroy destroys that material.
 */
using System;
using UnityEngine;

public class ChangeColorOnCollision : MonoBehaviour
{
    private MeshRenderer m_MeshRenderer;
    private Material m_Material;

    public float perlinVerticalOffset1 = 5f;
    public float perlinVerticalOffset2 = 10f;

    public ChangeColorOnCollision()
    {
    }

    private void Start()
    {
        m_MeshRenderer = GetComponent<MeshRenderer>();

        if (m_MeshRenderer == null)
        {
            // No renderer found, disable
            enabled = false;
            return;
        }

        // Reading MeshRenderer.material gives this renderer its own material instance, so
        // recolouring does not alter other objects that share the asset; because that instance
        // belongs to this object, OnDestroy destroys it.
        m_Material = m_MeshRenderer.material;

        if (m_Material == null)
        {
            // No material found, disable
            enabled = false;
            return;
        }
    }

    private Color GetRandomPerlinColor()
    {
        // The random term spreads the seed over a range of 2000 units, so two collisions at nearly
        // the same time still sample distant parts of the noise.
        float seed = Time.time + UnityEngine.Random.Range(-1000f, 1000f);
        // Each channel samples noise at the same x but a different y, shifted by the two offsets,
        // so red, green and blue vary independently; alpha stays fully opaque.
        return new Color(Mathf.PerlinNoise(seed, seed),
            Mathf.PerlinNoise(seed, seed + perlinVerticalOffset1),
            Mathf.PerlinNoise(seed, seed + perlinVerticalOffset2),
            1.0f);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (m_Material != null)
        {
            m_Material.color = GetRandomPerlinColor();
        }
    }

    private void OnDestroy()
    {
        if (m_Material != null)
        {
            Destroy(m_Material);
            m_Material = null;
        }
    }
}
