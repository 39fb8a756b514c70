using UnityEngine;

public partial class TestArkAngelPrototype
{
    private partial struct MotionTransformState
    {
        /// <summary>
        /// A state built from a transform always has a unit rest aim direction; the default state
        /// (nothing cached yet) has none.
        /// </summary>
        public bool IsValid => restAimDirectionParentLocal.sqrMagnitude > MotionEpsilon;
    }

    /// <summary>
    /// Keeps the impact particles on the beam's hit point, lifted off the surface along its normal
    /// and facing out of it. They start (with the impact one-shot) the first time the beam lands,
    /// then follow the hit until StopBeamImpactParticleSystem.
    /// </summary>
    private void UpdateBeamImpactParticleSystem(BeamImpactState impactState)
    {
        if (!beamImpactParticleSystem)
        {
            return;
        }

        Vector3 normal = impactState.normal.sqrMagnitude > MotionEpsilon ? impactState.normal.normalized : Vector3.up;
        beamImpactParticleSystem.transform.SetPositionAndRotation(
            impactState.point + normal * beamImpactSurfaceOffset,
            Quaternion.LookRotation(normal));

        if (beamImpactParticlesStarted && beamImpactParticleSystem.isPlaying)
        {
            return;
        }

        PlayParticleSystem(beamImpactParticleSystem);
        beamImpactParticlesStarted = true;
        BeginBeamImpactAudio();
    }
}
