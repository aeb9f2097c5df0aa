using UnityEngine;
using UnityEngine.Networking;

public class EnemyClass : NetworkBehaviour
{
    /// <summary>
    /// The server's value is copied to clients.
    /// </summary>
    [SyncVar()]
    public bool stunned;//make these sharable :0

    /// <summary>
    /// -1 means no thrower; otherwise an index into kills.
    /// </summary>
    public int thrownBy = -1;

    // Use this for initialization
    void Start () {
		
	}
}
