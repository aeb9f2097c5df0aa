// Plays Unity's part for the scripts: builds Scene_Lobby the way they expect to find it and
// registers the prefabs under the paths that Resources.Load asks for. Effects, audio and models
// are blank placeholders.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Register must run before the lobby is loaded, because BuildLobby reads the Player prefab through
/// Resources.Load, which gives null for a path not yet registered, and Engine.Build looks the
/// scene's builder up by name.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Each name is registered as an empty AudioClip under Audio/ plus the name, which is the path
    /// scripts load by; PlayerControl.crunchCarton, for example, loads Audio/Snd_Crunch.
    /// </summary>
    static readonly string[] Audio = { "GS2_Failure", "GS2_GraveyardGroove", "Snd_GraveBreak", "Snd_Punch",
        "Snd_EnemyStep", "Snd_Slurp", "Snd_Notice", "Snd_RocketLaunch", "Snd_Crunch" };
    static readonly string[] Effects = { "Particles_Enemy_Death", "Effect_Slap", "Effect_Notice", "Particles_Rocket_Fire" };

    // Where restartGame puts the nine graves.
    static readonly Vector3[] Graves = {
        new Vector3(-10, 0.09f, -9.92f), new Vector3(0, 0.09f, -9.92f), new Vector3(-20, 0.09f, 0.08f),
        new Vector3(-10, 0.09f, -0.92f), new Vector3(0, 0.09f, -0.92f), new Vector3(-20, 0.09f, 9.92f),
        new Vector3(-10, 0.09f, 9.92f), new Vector3(0, 0.09f, 9.92f), new Vector3(-20, 0.09f, -9.92f) };
    /// <summary>
    /// The spawners sit 24 units out from the graveyard's centre at (-10, 0, 0) along each axis: z
    /// is 24 or -24, and x = -10 ± 24 gives 14 and -34.
    /// </summary>
    static readonly Vector3[] Spawners = {
        new Vector3(-10, 0, 24), new Vector3(-10, 0, -24), new Vector3(14, 0, 0), new Vector3(-34, 0, 0) };
    /// <summary>
    /// The spawn points are the four corners of a square about the same centre: x = -10 ± 16 gives
    /// 6 and -26, and z is 16 or -16.
    /// </summary>
    static readonly Vector3[] SpawnPoints = {
        new Vector3(6, 0, 16), new Vector3(-26, 0, 16), new Vector3(6, 0, -16), new Vector3(-26, 0, -16) };

    public static void Register()
    {
        foreach (var name in Audio) Engine.RegisterResource("Audio/" + name, new AudioClip { name = name });
        foreach (var name in Effects)
        {
            var effect = new GameObject(name);
            // Timed_Destroy.time is public, so Engine.Clone copies the 60 into every instance made
            // from these effect prefabs.
            effect.AddComponent<Timed_Destroy>().time = 60;
            Engine.RegisterResource("Effects/" + name, effect);
        }

        // The Grave tag is what the host counts as graves standing. The box, centred at 0.5 with
        // height 2, spans local y -0.5 to 1.5.
        var grave = new GameObject("Graveyard_Grave") { tag = "Grave" };
        grave.AddComponent<GraveControl>();
        Box(grave, new Vector3(0, 0.5f, 0), new Vector3(1.2f, 2, 0.5f));
        Child(grave, "Epitaph").AddComponent<TextMesh>();
        Prefab(grave);

        // Engine.Clone remaps references that point into the prefab, so each spawned enemy's
        // stepPlayer ends up on its own AudioSource, not on the prefab's.
        var basic = Enemy<Hooligan_Control>("Hooligan_Basic");
        basic.stepPlayer = basic.GetComponent<AudioSource>();
        var hyper = Enemy<Hooligan_HyperControl>("Hooligan_Hyper");
        hyper.stepPlayer = hyper.GetComponent<AudioSource>();
        hyper.skeleton = Child(hyper.gameObject, "Skeleton");
        var kid = Enemy<ChubKid_Control>("Hooligan_Chubby");
        kid.stepPlayer = kid.GetComponent<AudioSource>();
        var adult = Enemy<Adult_Control>("Enemy_Dad");
        adult.stepPlayer = adult.GetComponent<AudioSource>();
        var cop = Enemy<Cop_Control>("Cop");
        cop.stepPlayer = cop.GetComponent<AudioSource>();
        var soldier = Enemy<Soldier_Control>("Soldier");
        soldier.stepPlayer = soldier.GetComponent<AudioSource>();
        // ZookBarrel's offset is taken locally from the soldier's origin: 0.3 along x, 1.6 up and
        // 0.5 along z.
        soldier.zookBarrel = Child(soldier.gameObject, "ZookBarrel");
        soldier.zookBarrel.transform.localPosition = new Vector3(0.3f, 1.6f, 0.5f);
        // Prefab comes only after all children are attached, because Engine.Remove takes out just
        // the children present at that moment.
        foreach (var enemy in new EnemyClass[] { basic, hyper, kid, adult, cop, soldier }) Prefab(enemy.gameObject);

        var lights = new GameObject("CopLights");
        lights.AddComponent<AudioSource>();
        lights.AddComponent<CopLight_Control>();
        Prefab(lights);
        var carton = new GameObject("MilkCarton_Async") { tag = "Milk" };
        carton.AddComponent<Carton_Control>();
        Prefab(carton);
        Prefab(new GameObject("Rocket") { tag = "Rocket" });
        var plate = new GameObject("Player_NamePlate");
        plate.AddComponent<Text>();
        Prefab(plate);

        // The player's box, centred at y 1 with height 2, spans y 0 to 2, so it rests on the
        // ground's top face at y 0.
        var player = new GameObject("Player") { tag = "Player", layer = 12 };
        Box(player, new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f));
        var control = player.AddComponent<PlayerControl>();
        control.thirdpersonModel = Child(player, "ThirdPersonModel");
        Child(control.thirdpersonModel, "Body").AddComponent<Renderer>();
        // myPlayer points at the prefab here, and Engine.Clone remaps it to the spawned player
        // itself.
        Child(player, "Hand").AddComponent<Hand_MessageRelay>().myPlayer = player;
        Prefab(player);

        // Only the builder is stored here. The lobby is built when SceneManager.LoadScene asks for
        // it, and loading first destroys every object in the scene.
        Engine.RegisterScene("Scene_Lobby", BuildLobby);
    }

    /// <summary>
    /// Later code finds several of these objects by name. PlayerControl.Start looks up GameControl,
    /// HUDControl and Network_Manager, and the host looks up Menu and HUDControl, so those names
    /// must not change.
    /// </summary>
    static void BuildLobby()
    {
        var manager = new GameObject("Network_Manager");
        // The NetworkManager constructor sets NetworkManager.singleton to this component.
        // StartHost and StartClient instantiate playerPrefab and mark its NetworkBehaviours as the
        // local player.
        manager.AddComponent<NetworkManager_Custom>().playerPrefab = Resources.Load("Prefabs/Player") as GameObject;
        // PlayerControl.Start reads username from this NetworkControl, so it must sit on the
        // object named Network_Manager.
        manager.AddComponent<NetworkControl>();

        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Update_MusicVol>().audioSource = canvas.AddComponent<AudioSource>();

        var game = new GameObject("GameControl");
        var gc = game.AddComponent<GameController>();
        gc.musicPlayer = game.AddComponent<AudioSource>();
        gc.windPlayer = game.AddComponent<AudioSource>();
        gc.epitaphs.AddRange(new[] { "HERE LIES$A GOOD NEIGHBOUR", "GONE TO$GET MILK", "REST$IN PEACE", "BACK IN$FIVE MINUTES" });
        // These have four slots each, matching the four rows of results texts that Row builds.
        gc.doots = new int[4]; gc.kills = new int[4]; gc.smacks = new int[4];

        var hudObject = new GameObject("HUDControl");
        hudObject.AddComponent<Animator>();
        var hud = hudObject.AddComponent<HUDControl>();
        hud.gameControl = game;
        hud.enemyCount = UI<Text>(hudObject, "EnemyCount");
        hud.waveCount = UI<Text>(hudObject, "WaveCount");
        hud.respawnTimer = UI<Text>(hudObject, "RespawnTimer");
        hud.healthGroup = Child(hudObject, "HealthGroup");
        hud.healthText = UI<Text>(hud.healthGroup, "HealthText");
        hud.healthFill = UI<Image>(hud.healthGroup, "HealthFill");
        hud.calciumGroup = Child(hudObject, "CalciumGroup");
        hud.calciumText = UI<Text>(hud.calciumGroup, "CalciumText");
        hud.resultsGroup = Child(hudObject, "ResultsGroup");
        hud.killWinner = UI<Text>(hud.resultsGroup, "KillWinner");
        hud.dootWinner = UI<Text>(hud.resultsGroup, "DootWinner");
        hud.slapWinner = UI<Text>(hud.resultsGroup, "SlapWinner");
        hud.restartText = UI<Text>(hud.resultsGroup, "RestartText");
        hud.wavesSurvived = UI<Text>(hud.resultsGroup, "WavesSurvived");
        hud.playerNames = Row(hud.resultsGroup, "Name");
        hud.dootCounts = Row(hud.resultsGroup, "Doots");
        hud.killCounts = Row(hud.resultsGroup, "Kills");
        hud.slapCounts = Row(hud.resultsGroup, "Slaps");
        hud.pauseGroup = Child(hudObject, "PauseGroup");
        // Engine.Frame skips objects that are not active in the hierarchy. Scripts under the
        // pause, coop and options groups get no Start or Update until those groups are switched
        // on.
        hud.pauseGroup.SetActive(false);

        var menuObject = new GameObject("Menu");
        menuObject.AddComponent<Animator>();
        var menu = menuObject.AddComponent<MenuControl>();
        menu.HUD = hudObject;
        menu.omniGroup = Child(menuObject, "OmniGroup");
        menu.mainGroup = Child(menu.omniGroup, "MainGroup");
        menu.introGroup = Child(menu.omniGroup, "IntroGroup");
        menu.coopGroup = Child(menu.omniGroup, "CoopGroup");
        menu.optionsGroup = Child(menu.omniGroup, "OptionsGroup");
        menu.coopGroup.SetActive(false);
        menu.optionsGroup.SetActive(false);
        menu.nameBox = UI<InputField>(menu.mainGroup, "NameBox");
        menu.IPBox = UI<InputField>(menu.coopGroup, "IPBox");
        menu.masterSlider = UI<Slider>(menu.optionsGroup, "MasterSlider");
        menu.musicSlider = UI<Slider>(menu.optionsGroup, "MusicSlider");
        menu.runToggle = UI<Toggle>(menu.optionsGroup, "RunToggle");
        menu.menuCam = UI<Camera>(menuObject, "MenuCamera");

        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.AddComponent<TCP2_CameraDepth>();
        // The camera stands 26 back and 12 up from the graveyard's centre and looks down at (-10,
        // 0, 0).
        cam.transform.position = new Vector3(-10, 12, -26);
        cam.transform.LookAt(new Vector3(-10, 0, 0));

        // The grave prefab is instantiated nine times, once at each Graves position, each turned
        // -90 degrees about x.
        foreach (var at in Graves) Object.Instantiate(Resources.Load("Prefabs/Graveyard_Grave"), at, Quaternion.Euler(-90, 0, 0));
        foreach (var at in Spawners) new GameObject("Spawner") { tag = "Spawner" }.transform.position = at;
        foreach (var at in SpawnPoints) new GameObject("SpawnPoint") { tag = "SpawnPoint" }.transform.position = at;
        var ground = new GameObject("Ground") { layer = 10 };
        // The ground's box is 1 thick and centred at y -0.5, so its top face is at y 0.
        Box(ground, new Vector3(-10, -0.5f, 0), new Vector3(200, 1, 200));
        var oob = new GameObject("OOB") { tag = "OOB", layer = 2 };
        // OOB spans y -5 to -3 under the ground. Its half-width is 150 against the ground's 100,
        // so it reaches 50 further out on every side.
        Box(oob, new Vector3(-10, -4, 0), new Vector3(300, 2, 300));
    }

    /// <summary>
    /// Builds the shared enemy body with tag Enemy and layer 9. The script T is added last, after
    /// Rigidbody, Animator, NavMeshAgent and AudioSource; the host drives enemies through that
    /// Animator and finds them by the tag.
    /// </summary>
    static T Enemy<T>(string name) where T : EnemyClass, new()
    {
        var go = new GameObject(name) { tag = "Enemy", layer = 9 };
        go.AddComponent<Rigidbody>();
        go.AddComponent<Animator>();
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<AudioSource>();
        Box(go, new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f));
        return go.AddComponent<T>();
    }

    // Registering a finished object makes it a prefab and takes it out of the scene.
    static void Prefab(GameObject go)
    {
        Engine.RegisterResource("Prefabs/" + go.name, go);
    }

    static void Box(GameObject go, Vector3 center, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        // The parent is set before localPosition is zeroed, so each child starts exactly at its
        // parent's position.
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    static T UI<T>(GameObject parent, string name) where T : Component, new() => Child(parent, name).AddComponent<T>();

    /// <summary>
    /// Builds four Text children named name0 to name3; for example "Name" gives Name0, Name1, Name2
    /// and Name3.
    /// </summary>
    static Text[] Row(GameObject parent, string name)
    {
        var row = new Text[4];
        for (int i = 0; i < 4; i++) row[i] = UI<Text>(parent, name + i);
        return row;
    }
}
