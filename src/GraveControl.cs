using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Grave health is a SyncVar, so the server's value is replicated to clients.
/// </summary>
public class GraveControl : NetworkBehaviour {
	float wiggleTime;
	[SyncVar]
	public int hp = 15;
	float xScale, yScale;
	Vector3 orScale;
	float wiggleCycle;


	void Start () {
		orScale = transform.localScale;
	}
	
	void Update () {
		
	}
	[ClientRpc]
	void RpcDestroyed()
	{
		// The sound plays at a fixed point, so destroying the grave straight after doesn't cut it
		// off.
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_GraveBreak") as AudioClip, transform.position);
		Destroy(this.gameObject);
	}
}
