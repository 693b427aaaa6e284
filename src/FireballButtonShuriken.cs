/*
 * Clicking this object's collider moves the fireball particle system to a random point above the
 * scene and plays it.
 */
using System;
using UnityEngine;

[Serializable]
public partial class FireballButtonShuriken : MonoBehaviour
{
    public FireballButtonShuriken() => this.speed = 200f;

    public virtual void OnMouseDown() {
        this.fireball.transform.position = new Vector3(UnityEngine.Random.Range(-4, 4), 10f, UnityEngine.Random.Range(3, 13));
        this.fireball.Play();
    }

    public virtual void Main()
    {
    }
}
