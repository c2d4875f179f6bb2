/*
 * Sets the start color of a group of particle systems, either per system from an array paired by
 * index, or one color for all of them.
 */
using UnityEngine;

public class SlimeRoad_ParticleRingTake : MonoBehaviour
{
    public ParticleSystem[] particleSystems;

    public void SetColor(Color[] _colors)
    {
        // Only the shorter length is used: extra systems keep their color and extra colors are
        // ignored.
        for(int i = 0; i < Mathf.Min(particleSystems.Length, _colors.Length); i++)
        {
            var main = particleSystems[i].main;
            main.startColor = _colors[i];
        }
    }

    public void SetColor(Color _color)
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            var main = particleSystems[i].main;
            main.startColor = _color;
        }
    }
}
