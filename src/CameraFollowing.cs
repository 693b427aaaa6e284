/*
 * Keeps this object a fixed distance behind a target, easing its orientation toward the target's
 * rotation in LateUpdate, after the frame's movement has run.
 */
using System;
using UnityEngine;

[Serializable]
public partial class CameraFollowing : MonoBehaviour
{
	public CameraFollowing()
	{
		this.distance = 2f;
		this.height = 5f;
		this.heightDamping = 2f;
		this.rotationDamping = 3f;
	}

	public virtual void Start()
	{
		if (this.target)
			this.oldRotation = this.target.rotation;
	}

	public virtual void LateUpdate()
	{
		if (!this.target)
			return;
		this.targetRotation = this.target.rotation;
		// Each frame closes the fraction rotationDamping times deltaTime of the remaining gap (for
		// example 3 × 0.02 = 0.06).
		this.currentRotation = Quaternion.Lerp(this.oldRotation, this.targetRotation, this.rotationDamping * Time.deltaTime);
		this.oldRotation = this.currentRotation;
		this.transform.position = this.target.position;
		this.transform.position -= this.currentRotation * Vector3.forward * this.distance;
		this.transform.LookAt(this.target, this.target.TransformDirection(Vector3.up));
	}

	public virtual void Main()
	{
	}
}
