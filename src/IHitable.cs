/*
 * Declares Hit, which takes damage, a push velocity and whether the player dealt it.
 */
using UnityEngine;

public interface IHitable {
	void Hit (int damage, Vector3 velocity, bool isPlayerDamager);
}
