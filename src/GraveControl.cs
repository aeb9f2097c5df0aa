/*
 * Tracks a networked grave's synced hit points. Each kick takes one point and starts a fading
 * squash-and-stretch wobble. At zero, every client plays a break sound and destroys the grave.
 */
using UnityEngine;
using UnityEngine.Networking;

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
		if (wiggleTime > 0)
		{
			wiggleTime -= 1 * (Time.deltaTime * 60);
			wiggleCycle += 1 * (Time.deltaTime * 60);
			// The wobble fades with wiggleTime: its amplitude is 0.1 at 20 frames and 0.05 at 10.
			float wiggle = Mathf.Sin(wiggleCycle) * 0.1f * wiggleTime / 20;
			xScale = 1 + wiggle;
			yScale = 1 - wiggle;
			transform.localScale = new Vector3(orScale.x * xScale, orScale.y * yScale, orScale.z);
		}
	}

	public void getKicked()
	{
		hp--;
		wiggleTime = 20;
		wiggleCycle = 0;
		if (hp <= 0) { RpcDestroyed(); }
	}

	public void repairGrave()
	{
		hp = 15;
	}
	[ClientRpc]
	void RpcDestroyed()
	{
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_GraveBreak") as AudioClip, transform.position);
		Destroy(this.gameObject);
	}
}
