using UnityEngine;

public abstract class Bot : DestructableObject, ITargetable {

	// The row name of this bot in the enemies sheet.
	public string myName;
	public int healthMax = 100;
	public int health;
	public bool isMissionTarget;
	public GameObject mapIconTarget;

	public override bool IsDead {
		get { return health <= 0; }
	}

	public abstract Vector3 GetCenter ();
}
