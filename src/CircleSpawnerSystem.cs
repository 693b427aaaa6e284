using UnityEngine;

/// <summary>
/// Holds its spawns as children.
/// </summary>
public class CircleSpawnerSystem : MonoBehaviour
{
    public void ShowSpawns()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
