/*
 * Bundles the hair, point index, UV rectangle and descriptor for one particle. ToAttachedParticle
 * turns that bundle into a pooled particle taken from the game's particle manager.
 */
using UnityEngine;

public class AttachedParticleInfo {
	public HairAttachedParticleDescriptor descriptor;
	public int hairIndexToAttachTo;
	public Hair hair;
	public Vector4 uvStartEnd;
	
	public AttachedParticleInfo(Hair hair, int index, Vector4 uvStartEnd, HairAttachedParticleDescriptor descriptor) {
		hairIndexToAttachTo = index;
		this.hair = hair;
		this.uvStartEnd = uvStartEnd;
		this.descriptor = descriptor;
	}

	public HairAttachedParticle ToAttachedParticle() {
		HairAttachedParticle attachedParticle = RootBehaviour<Game>.Instance.hairAttachedParticlesManager.GetAttachedParticle();
		// The manager returns null once all 500 particles exist and none are pooled, so callers
		// get null back in that case.
		if(attachedParticle != null)
			attachedParticle.SetParticleInfo(this);

		return attachedParticle;
	}
}
