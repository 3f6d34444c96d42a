/*
 * Follows the target with a delay: each physics step queues the target's position, and once lag
 * seconds have passed the camera moves to the oldest queued position, keeping its own z.
 * ShakeCamera adds random offsets for one second, then needs 2.5 seconds of rest before another
 * shake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MainCamera : MonoBehaviour{
	[SerializeField] private Transform target;
	[SerializeField] private float lag=0.1f;
	private Queue<Vector3> path;
	private float timer=0;
	private Vector3 previousPosition;
	private bool isShaking = false;
	private float timerShake;

	// Use this for initialization
	void Start ()
	{
		path = new Queue<Vector3> ();
	}

	public void ShakeCamera(){
		if (!isShaking && timerShake>2.5f) {
			isShaking = true;
			DOVirtual.DelayedCall (1, delegate {
				isShaking = false;
				timerShake = 0;
			}, true);
		}
	}

	void FixedUpdate ()
	{

		path.Enqueue (isShaking ? target.position + Vector3.right * Random.Range (-0.5f, 0.5f) + Vector3.up * Random.Range (-0.5f, 0.5f) : target.position);
		timer += Time.fixedDeltaTime;
		timerShake += Time.fixedDeltaTime;

		// timer is never reset, so after the first lag seconds one position is dequeued per
		// enqueue, and the queue length, and with it the delay, stays fixed.
		if (timer > lag) {
			Vector3 nextPosition = path.Dequeue ();
			if (isShaking) {
				nextPosition += Vector3.right * Random.Range (-0.5f, 0.5f) + Vector3.up * Random.Range (-0.5f, 0.5f);
			}
			transform.position = new Vector3 (nextPosition.x, nextPosition.y, transform.position.z);
		}
	}
}
