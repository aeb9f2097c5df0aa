// Stand-in for the Unity engine's UNet, not UNet: one process and no transport. SyncVars, Commands
// and ClientRpcs change nothing, so a Cmd or Rpc call runs right where it is made, as on a host.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SyncVarAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute { }

    public class NetworkBehaviour : MonoBehaviour
    {
        [NonSerialized] internal bool localPlayer;
        public bool isServer => NetworkServer.active;
        public bool isLocalPlayer => localPlayer;
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public string networkAddress = "localhost";
        public GameObject playerPrefab;

        public NetworkManager() { singleton = this; }

        public void StartHost()
        {
            NetworkServer.active = true;
            StartClient();
        }

        // No server sends this client its player, so it spawns its own.
        public void StartClient()
        {
            NetworkClient.active = true;
            var player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            foreach (var c in player.components)
                if (c is NetworkBehaviour nb) nb.localPlayer = true;
        }

        public void StopHost()
        {
            NetworkServer.active = false;
            StopClient();
        }

        public void StopClient() => NetworkClient.active = false;
    }

    public static class NetworkServer
    {
        public static bool active;
        public static bool dontListen;
        public static void Spawn(GameObject obj) { }
        public static void Destroy(GameObject obj) => Object.Destroy(obj);
    }

    public static class NetworkClient
    {
        public static bool active;
    }

    public class SyncListInt : List<int> { }
}
