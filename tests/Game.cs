using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one process-wide scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    // A fresh process with Scene_Lobby loaded and its Starts run.
    public static void Lobby()
    {
        Engine.Reset();
        SceneBuilder.Register();
        SceneManager.LoadScene("Scene_Lobby");
        Engine.Frame();
    }

    // The menu's Solo button, then one frame for the player's Start.
    public static void Solo()
    {
        Lobby();
        Menu.playSolo();
        Engine.Frame();
    }

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    public static T Spawn<T>(string prefab, Vector3 at)
        => ((GameObject)Object.Instantiate(Resources.Load("Prefabs/" + prefab), at, Quaternion.identity)).GetComponent<T>();

    public static MenuControl Menu => GameObject.Find("Menu").GetComponent<MenuControl>();
    public static GameController Control => GameObject.Find("GameControl").GetComponent<GameController>();
    public static HUDControl Hud => GameObject.Find("HUDControl").GetComponent<HUDControl>();
    public static PlayerControl Player => GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<PlayerControl>();
    public static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    // Private state of a script, read or set by name.
    public static T Get<T>(object o, string field) => (T)Field(o, field).GetValue(o);
    public static void Set(object o, string field, object value) => Field(o, field).SetValue(o, value);
    static FieldInfo Field(object o, string name)
    {
        for (var t = o.GetType(); ; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
    }
}
