using System.Collections;
using UnityEngine;

/// <summary>
/// Camera script: each frame the camera moves smoothly toward its target, keeping its own z.
/// SpeedUpSmooth follows faster for a moment.
/// </summary>
public class UltraSmoothFollow : MonoBehaviour
{
    public Transform target;
    public bool isSpeedUpSmoothing;
    float smoothing = 3f;

    void LateUpdate()
    {
        if (!target)
        {
            return;
        }
        Vector3 goal = new Vector3(target.position.x, target.position.y, transform.position.z);
        transform.position = Vector3.Lerp(transform.position, goal, smoothing * Time.deltaTime);
    }

    public IEnumerator SpeedUpSmooth()
    {
        isSpeedUpSmoothing = true;
        float normalSmoothing = smoothing;
        smoothing *= 4f;
        yield return new WaitForSeconds(1f);
        smoothing = normalSmoothing;
        isSpeedUpSmoothing = false;
    }
}
