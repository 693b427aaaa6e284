/*
 * Holds the blob eyes' look direction as one public vector.
 */
using UnityEngine;

public class BlobEyes : MonoBehaviour
{
    public Vector2 lookdirection;
}
