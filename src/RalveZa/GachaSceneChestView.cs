/*
 * Holds up to four particle systems on a chest object and starts one per call. Each method checks
 * its own field for null first, so a chest that leaves a slot unassigned plays nothing for that
 * call.
 */
using UnityEngine;
namespace RalveZa {
    public class GachaSceneChestView : strange.extensions.mediation.impl.View {
        public ParticleSystem genericOpenParticles;
        public ParticleSystem genericCardSpawnParticles;
        public ParticleSystem customParticles1;
        public ParticleSystem customParticles2;

        public void PlayOpenParticles() {
            if (genericOpenParticles != null) {
                genericOpenParticles.Play();
            }
        }

        /// <summary>
        /// GachaSceneView finds this component on the chest animator's object and calls this when
        /// cards spawn.
        /// </summary>
        public void PlayCardSpawnParticles() {
            if (genericCardSpawnParticles != null) {
                genericCardSpawnParticles.Play();
            }
        }

        public void PlayCustomParticles1() {
            if (customParticles1 != null) {
                customParticles1.Play();
            }
        }

        public void PlayCustomParticles2() {
            if (customParticles2 != null) {
                customParticles2.Play();
            }
        }
    }
}
