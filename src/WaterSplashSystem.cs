/*
 * Holds one public float, timealive, and no behaviour.
 */
using UnityEngine;

public class WaterSplashSystem : MonoBehaviour
{
    public float timealive;
}
