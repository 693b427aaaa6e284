/*
 * Public fields of FireballButtonShuriken: a speed and the fireball particle system.
 */
using UnityEngine;

public partial class FireballButtonShuriken
{
    public float speed;
    public ParticleSystem fireball;
}
