/*
 * Resets the rotation every frame to the X and Z Euler angles captured in Awake, with Y held at
 * zero.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour
{
	public Transform LookTarget;
	
	private Transform _transform;
	private Vector3 targetAngle;

	void Awake()
	{
		_transform = transform;
		targetAngle = new Vector3( _transform.eulerAngles.x, 0, _transform.eulerAngles.z );
    }

	void Update()
	{
		_transform.eulerAngles = targetAngle;
	}
}
