/*
 * Public fields of CameraFollowing: a target, distances, damping values and three rotations.
 */
using UnityEngine;

public partial class CameraFollowing
{
	public Transform target;
	public float distance;
	public float height;
	public float heightDamping;
	public float rotationDamping;
	public Quaternion oldRotation;
	public Quaternion targetRotation;
	public Quaternion currentRotation;
}
