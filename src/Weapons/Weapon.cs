/*
 * Declares Weapon, a MonoBehaviour with no members of its own.
 */
using UnityEngine;

namespace Weapons {
	public class Weapon : MonoBehaviour {
	}
}
