/*
 * Extension methods for a particle system's emission. The emission module and its rate curve are
 * structs, so SetEmissionRate copies the rate, changes constantMax and assigns it back. Reading
 * the rate returns constantMax only.
 */
using UnityEngine;

public static class ParticleSystemExtension {

    public static void EnableEmission( this ParticleSystem particleSystem, bool enabled )
    {
        var emission = particleSystem.emission;
        emission.enabled = enabled;
    } 
    
    public static float GetEmissionRate( this ParticleSystem particleSystem)
    {
        return particleSystem.emission.rate.constantMax;
    } 
    
    public static void SetEmissionRate( this ParticleSystem particleSystem, float emissionRate )
    {
        var emission = particleSystem.emission;
        var rate = emission.rate;
        rate.constantMax = emissionRate;
        emission.rate = rate;
    }
}
