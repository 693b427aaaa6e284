/*
 * Destroys its own object when PopBubble is called or sent.
 */
using UnityEngine;

public class BubbleSystem : MonoBehaviour
{
    public void PopBubble()
    {
        Destroy(gameObject);
    }
}
