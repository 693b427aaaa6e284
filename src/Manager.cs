using UnityEngine;

/// <summary>
/// The game's shared references. Manager.x and Singleton&lt;Manager&gt;.x are the same static.
/// </summary>
public class Manager : MonoBehaviour
{
    public static GameSystem gs;
    public static Transform _player;
    public static BlobTossSystem _playercontroller;
    public static string Version;
}

/// <summary>
/// The generic through which Manager's statics are also reached.
/// </summary>
public class Singleton<T> : Manager where T : Manager
{
}
