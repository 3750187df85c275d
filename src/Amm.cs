/*
 * Flies this object forward along its local right axis. It alternates between turning toward
 * lock_atk and flying straight, destroys itself once lock_atk is gone, and calls
 * Pool_Control.In.Spawn at its position about every 0.05 seconds.
 */
using UnityEngine;

public class Amm : MonoBehaviour {
	public Transform tan;
	public Transform lock_atk;
	public float sp,ro;
	float delay = 0.05f; // Delay time in seconds.
	bool straight;
	float timeSinceLastCalled;
	// Use this for initialization
	void Start () {
		tan = transform;
		// The first toggle comes at 5 seconds and then every 3 seconds, so the object homes in
		// first.
		InvokeRepeating ("toggleStraight",5f,3f);
	}
	void toggleStraight()
	{
		straight = !straight;
	}
	// Update is called once per frame
	void Update () {
		if (lock_atk == null) {
			Destroy (gameObject);
			return;
		}
		if (straight) {
			// The target point is one unit ahead, so each frame moves sp*deltaTime, capped at 1;
			// for example sp = 10 and deltaTime = 0.02 gives 0.2 units.
			tan.position = Vector3.MoveTowards (tan.position, tan.position + tan.right, sp * Time.deltaTime);
		} else {
			Vector3 difference =lock_atk.position - tan.position;
			float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
			// Only a ro*deltaTime fraction of the turn toward the target angle is applied each
			// frame.
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler(new Vector3(0.0f, 0.0f, rotationZ)), ro*Time.deltaTime);
			tan.position = Vector3.MoveTowards (tan.position, tan.position + tan.right, sp * Time.deltaTime);
		}
		timeSinceLastCalled += Time.deltaTime;
		if(timeSinceLastCalled > delay){
			Pool_Control.In.Spawn(tan.position);
			timeSinceLastCalled = 0f;
		}
	}

}
