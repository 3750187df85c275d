/*
 * Makes this object, reachable through the static In, trail target. Each frame it moves a
 * smoothTime fraction of the remaining distance toward target's position plus velocity, and it
 * keeps its own z.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {
	public static FollowTarget instance;
	public static FollowTarget In
	{
		get
		{
			return instance;
		}
	}

	public Transform target;
	public Camera cam;
	public Vector3 velocity=Vector3.zero;
	public float smoothTime = .15f;
	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		cam = GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (target == null) {
			return;
		}
		Vector3 targetPosition = target.position;
		targetPosition.z = transform.position.z;

		transform.position = Vector3.Lerp (transform.position, targetPosition+velocity,smoothTime);
	}
	void LateUpdate () {
	}
}
