/*
 * Declares GetCenter, which returns a position as a Vector3.
 */
using UnityEngine;

public interface ITargetable {
	Vector3 GetCenter ();
}
