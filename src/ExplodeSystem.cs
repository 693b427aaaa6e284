/*
 * Destroys its own object when ExplodeTouch is called or sent.
 */
using UnityEngine;

public class ExplodeSystem : MonoBehaviour
{
    public void ExplodeTouch()
    {
        Destroy(gameObject);
    }
}
