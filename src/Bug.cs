/*
 * Moves a bug along +z toward a goal collider by chasing random waypoints kept inside the Area
 * collider's x bounds, pausing briefly when it overlaps a same-layer collider ahead of it. A
 * spawner sets Goal and Speed and then calls Spawn, which records the start point and picks the
 * first waypoint. Update then steers and moves the bug, and on reaching the goal's z it either
 * forces the GoalTrigger touch or destroys the object.
 */
using UnityEngine;

public class Bug : MonoBehaviour {
	public float minSpeed = 4f;
	public float maxSpeed = 6f;
	public float turnSpeed = 5f;
	public float minCollisionPauseTime = 0.1f;
	public float maxCollisionPauseTime = 0.25f;
	public float minWaypointDistance = 2.5f;
	public float maxWaypointDistance = 5f;
	public float waypointApproachDistance = 0.5f;
	public float maxAngleChange = 30f;
	
	public int score = 100;

	private float speed;
	private bool showSpeedBoostEffect;
	private Sprite sprite;
	
	public AudioClip spawnSound;
	public AudioClip deathSound;

	private Flicker flicker;

	public bool isBonus;

	private GameObject areaObject;
	private Collider goal;
	
	private Vector3 waypointPosition;
	private float nextMoveTime;
	
	private Vector3 spawnPosition;
	
	public float radius;

	private int startCount;

	public float Speed {
		get { return speed; }
		set { speed = value; }
	}
	
	public bool ShowSpeedBoostEffect {
		get { return showSpeedBoostEffect; }
		set { showSpeedBoostEffect = value; }
	}

	public GameObject Area {
		get {
			if (!areaObject) {
				areaObject = GameObject.Find("Area");
			}
			return areaObject;
		}
	}
	
	public Collider Goal {
		get {
			return goal;
		}
		set {
			goal = value;
		}
	}
	
	public Vector3 WaypointPosition {
		get { return waypointPosition ; }
		set {
			// Keeps the waypoint at the bug's own height, so steering works only in the x-z plane.
			waypointPosition = new Vector3(value.x, transform.position.y, value.z);
		}
	}
	
	/** How far along we are from spawner to goal, as a percent */
	public float TotalPercentTraveled {
		get {
			// Uses straight-line distance from the spawn point, not path length, so sideways
			// wandering also counts toward the ratio.
			float fullDistance = Vector3.Distance(spawnPosition, Goal.transform.position);
			float distSoFar = Vector3.Distance(spawnPosition, transform.position);
			if (fullDistance == 0) {
				return 0f;
			}
			return Mathf.Clamp(distSoFar / fullDistance, 0f, 1f);
		}
	}
	
	public float PercentTraveledToWaypoint {
		get {
			float fullDistance = Vector3.Distance(spawnPosition, WaypointPosition);
			float distSoFar = Vector3.Distance(spawnPosition, transform.position);
			if (fullDistance == 0) {
				return 0f;
			}
			return Mathf.Clamp(distSoFar / fullDistance, 0f, 1f);
		}
	}

	private Vector3 PickNewWaypoint() {
		Collider c = Area.collider;
		float dz = Random.Range(minWaypointDistance, maxWaypointDistance);
		// Limits sideways drift to maxAngleChange from straight ahead: with dz 4 and 30 degrees,
		// dx falls within about ±2.31.
		float deviationFromArea = dz * Mathf.Tan(maxAngleChange * Mathf.Deg2Rad);
		float dx = Random.Range(-deviationFromArea, deviationFromArea);
		// x is clamped to the Area bounds but z is not, so a waypoint can lie past the area's far
		// edge.
		float x = Mathf.Clamp(transform.position.x + dx, c.bounds.min.x, c.bounds.max.x);
		float z = transform.position.z + dz;
		return new Vector3(x, transform.position.y, z);
	}

	private void UpdateNavigation() {
		// Only the z gap is checked, so a new waypoint is picked once the bug is within
		// waypointApproachDistance of it along z, whatever its x offset.
		if (transform.position.z + waypointApproachDistance >= WaypointPosition.z) {
			WaypointPosition = PickNewWaypoint();
		}
	}
	
	private void InitSpeed() {
		Speed = Random.Range(minSpeed, maxSpeed);
	}
    
    private void Awake() {
		sprite = GetComponent<Sprite>();
		InitSpeed();
		
		// Estimate our radius.
		if (collider) {
			SphereCollider spheroid = collider as SphereCollider;
			if (spheroid) {
				// Only a sphere collider sets radius, scaled by local x; otherwise radius keeps
				// its inspector value for the overlap test in Update.
				radius = spheroid.radius * transform.localScale.x;
			}
		}
	}
	
	private void Start() {
		nextMoveTime = 0f;
		
		if (startCount > 0) {
			InitSpeed();
		}
		startCount++;
		
		if (spawnSound) {
			Game.SoundManager.Play(spawnSound);
		}
	}

	private void OnDisable() {
		ShowSpeedBoostEffect = false;
	}
	
	public void Spawn() {
		spawnPosition = transform.position;
		
		// Pick an initial waypoint
		WaypointPosition = PickNewWaypoint();
	}
	
	private void Update() {
		if (showSpeedBoostEffect) {
			if (!(sprite.trailAlwaysOn || sprite.ShowTrail)) {
				sprite.ShowTrail = true;
			}
		}
		
		// Check if we've reached the goal
		if (goal) {
			// The small tolerance lets the bug count as arrived just short of the goal's z.
			if (transform.position.z >= goal.transform.position.z - 0.02f) {
				GoalTrigger trigger = goal.GetComponent(typeof(GoalTrigger)) as GoalTrigger;
				if (trigger) {
					trigger.ForceTouch(collider);
				} else {
					// Otherwise, just destroy it
					Destroy(gameObject);
				}
			}
		}
		
		if (maxCollisionPauseTime > 0f) {
			// If this bug's own collider is returned, ShouldPauseOnCollision rejects it, because
			// an equal z is not less.
			Collider[] others = Physics.OverlapSphere(transform.position, radius, 1 << gameObject.layer);
			foreach (Collider other in others) {
				if (ShouldPauseOnCollision(other)) {
					nextMoveTime = Time.time + Random.Range(minCollisionPauseTime, maxCollisionPauseTime);
				}
			}
		}
		
		// While a pause is running the bug neither steers nor moves.
		if (nextMoveTime <= Time.time) {
			UpdateNavigation();
		
			Vector3 lookAt = (WaypointPosition - transform.position);
			lookAt.y = 0f;
			lookAt.Normalize();
			Quaternion lookAtRotation = Quaternion.LookRotation(lookAt);
			// Slerp by deltaTime times turnSpeed eases the heading toward the waypoint; movement
			// follows the current forward, so the bug travels in arcs.
			transform.rotation = Quaternion.Slerp(transform.rotation, lookAtRotation, Time.deltaTime * turnSpeed);

			Vector3 p = speed * transform.forward;
			p.y = 0f;
			transform.position = transform.position + Time.deltaTime * p;
		}
	}
	
	private void OnDeath(DeathInfo info) {
		if (deathSound) {
			Game.SoundManager.Play(deathSound);
		}
	}

	/// <summary>
	/// By default the bug pauses only when the other collider is further along +z, that is, ahead
	/// of it; subclasses may override this.
	/// </summary>
	protected virtual bool ShouldPauseOnCollision(Collider other) {
		return transform.position.z < other.transform.position.z;
	}
	
	private void OnDrawGizmosSelected() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(WaypointPosition, 0.25f);
		Gizmos.DrawLine(transform.position, WaypointPosition);
	}
}
