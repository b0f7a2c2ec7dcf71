/*
 * Caches every ParticleSystem on this object and its children in Awake, exposes the first as
 * MainParticleSystem, and plays them all together.
 */
using UnityEngine;

public class SingleParticleSysCtrl : MonoBehaviour
{
    #region improvement
    private ParticleSystem[] particleSystems;
    public ParticleSystem MainParticleSystem
    {
        get
        {
            // Throws IndexOutOfRangeException when Awake found no ParticleSystem.
            return particleSystems[0];
        }
    }

    void Awake()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }
    public void PlayAllEffect()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Play();
        }
    }
    #endregion
}
