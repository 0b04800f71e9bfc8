/*
 * Drives a pedestrian that walks between waypoints from the traffic manager, runs in fear whenever
 * another pedestrian dies, and falls with physics when killed. Awake loads per-name tuning from
 * PlayerPrefs, and Start then applies the stored speed to the NavMeshAgent. Update picks a new
 * destination whenever the path ends or fails. Hit lowers health, pays rewards, alerts every other
 * living human and starts DeathCoroutine, which stops navigation, lets the body settle, disables
 * colliders and sinks it until it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
[RequireComponent (typeof (Animator))]
[RequireComponent (typeof (UnityEngine.AI.NavMeshAgent))]
public class HumanController : Bot, IHitable {

	[SerializeField]
	private float moveSpeedMin = 2;
	[SerializeField]
	private float moveSpeedMax = 4;
	[SerializeField]
	private int reward = 10;

	public int missionReward = 0;

	private float fearTimer = 0;

	private float speed = 0;

	private Animator animator;
	private UnityEngine.AI.NavMeshAgent nav;

	private Rigidbody rigid;

	private void Awake() {
		nav = GetComponent<UnityEngine.AI.NavMeshAgent>();

		// PlayerPrefs keys are myName plus a suffix; when a key is absent, the inspector value is
		// kept, or the agent's own speed for the speed key.
		healthMax = (int) PlayerPrefs.GetFloat(myName + "health", healthMax);
		speed = PlayerPrefs.GetFloat(myName + "speed", nav.speed);
		reward = PlayerPrefs.GetInt(myName + "reward", reward);
		missionReward = PlayerPrefs.GetInt(myName + "missionreward", missionReward);

		health = healthMax;

		animator = GetComponentInChildren<Animator> ();
		rigid = GetComponent<Rigidbody> ();
	}

	void Start () {
		if (mapIconTarget != null) {
			mapIconTarget.SetActive (isMissionTarget);
		}

		if (IsDead)
			return;

		nav.enabled = true;
		nav.SetDestination(NewDestination());
		nav.speed = speed;
		animator.SetFloat ("Speed", 0);
	}

	void Update () {
		if (IsDead)
			return;
		
		animator.SetFloat ("Speed", nav.desiredVelocity.magnitude);
		// Status is checked only once pathPending is false, because a path still being computed
		// has no final status yet.
		if (!nav.pathPending && (nav.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathPartial || nav.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathInvalid))
		{
			// No path, maybe off navmesh
			nav.SetDestination(NewDestination());
		}
		else if (nav.hasPath && (nav.remainingDistance <= nav.stoppingDistance))
		{
			// Reached path end
			nav.SetDestination(NewDestination());
		}

		// While fearTimer is positive it counts down in seconds and forces speed 5; DeathHappened
		// sets it to 20, so a scare lasts about twenty seconds.
		if (fearTimer > 0) {
			fearTimer -= Time.deltaTime;
			nav.speed = 5;
		} else {
			nav.speed = speed;
		}
	}

	IEnumerator DeathCoroutine () {
		nav.enabled = false;
		InvokeDestroyedEvent ();

		yield return new WaitForSeconds (1f);

		// Polls once a second, for at most about five seconds, until the squared velocity drops to
		// 0.05 or below, then freezes the body.
		float maxDelayTime = Time.time + 5;
		while (rigid.velocity.sqrMagnitude > 0.05f && maxDelayTime > Time.time)
			yield return new WaitForSeconds (1f);

		rigid.isKinematic = true;
		foreach (var item in GetComponentsInChildren<Collider>()) {
			item.enabled = false;
		}

		yield return new WaitForSeconds (4f);

		// Destruction comes 3 seconds later; meanwhile the loop below sinks the body 0.3 units per
		// second, and it ends only when the object is destroyed.
		Destroy (gameObject, 3f);

		while (true) {
			yield return new WaitForEndOfFrame ();
			transform.position += Vector3.down * Time.deltaTime * 0.3f;
		}
	}

	Vector3 NewDestination (bool oppositeWay = false) {
		// Searches ahead along the facing direction, or behind when oppositeWay is set, then tries
		// the reverse; if both fail it pauses the editor and returns the current position.
		Transform wayPointTransform = Managers.TrafficManager.Instance.GetNextHumanWaypoint (transform.position, transform.forward * (oppositeWay ? -1 : 1));

		if (wayPointTransform == null) {
			wayPointTransform = Managers.TrafficManager.Instance.GetNextHumanWaypoint (transform.position, -transform.forward * (oppositeWay ? -1 : 1));
		}

		if (wayPointTransform == null) {
			Debug.Log ("Null wp", gameObject);
			Debug.Break ();
			return transform.position;
		}

		return wayPointTransform.position;
	}

	void DeathHappened (Vector3 pos) {
		nav.SetDestination (NewDestination (true));
		fearTimer = 20f;
		Managers.AudioManager.PlaySound ("ScreamMale" + Random.Range(1, 4), gameObject, 0f, 1f, 5, 50);
	}

	#region IHitable implementation
	public void Hit (int damage, Vector3 velocity, bool isPlayerDamager)
	{
		if (IsDead)
			return;
		
		// Mission targets take damage only from the player.
		if (isMissionTarget && !isPlayerDamager) {
			return;
		}

		Managers.AudioManager.PlaySound ("ScreamMale" + Random.Range(1, 4), gameObject, 0f, 1f, 5, 50);

		//hit physics
		if (damage >= health) {
			// Hits faster than 2 units per second turn the body to face the impact and play the
			// hard fall; slower hits fall forward when the hit moves along the facing direction,
			// else backward.
			if (velocity.magnitude > 2f) {
				transform.rotation = Quaternion.LookRotation (-velocity, Vector3.up);
				animator.SetTrigger ("DeathBackwardHard");
			} else if (Vector3.Dot (velocity, transform.forward) > 0f) {
				animator.SetTrigger ("DeathForward");
			} else {
				animator.SetTrigger ("DeathBackward");
			}
			rigid.isKinematic = false;
			rigid.velocity = velocity;
		}
		
		health -= damage;

		if (health < 0)
			health = 0;

		if (IsDead) {
			if (isPlayerDamager) {
				if (isMissionTarget) {
					Managers.MissionManager.Instance.OnMissionTargetKill();
				} else {
					Managers.GameManager.Instance.OnHumanKill();
					Managers.GameManager.Instance.AddMoney(reward);
				}
			}
			// Scares every other living human, wherever it stands.
			foreach (HumanController human in FindObjectsOfType<HumanController> ()) {
				if (human != this && !human.IsDead)
					human.DeathHappened (transform.position);
			}
			StartCoroutine (DeathCoroutine ());
		}
	}

	public override Vector3 GetCenter ()
	{
		return transform.position + transform.up * 1.3f;
	}
	#endregion

	void OnDestroy () {
		InvokeDestroyedEvent ();
	}

	public int GetMaxHp () {
		return healthMax;
	}
}
