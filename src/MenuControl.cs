/*
 * Runs a main menu that restores saved volume, username and always-run settings from PlayerPrefs
 * on start. It switches which UI panel groups are active and starts solo, hosted or joined
 * sessions through a custom network manager. Button handlers write the player's choices back to
 * PlayerPrefs so that Start can restore them on the next launch. The play, host and join handlers
 * rely on manager, which Update fills in once an object named Network_Manager exists.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MenuControl : NetworkBehaviour {

    public NetworkManager_Custom manager;
    public GameObject mainGroup;
    public GameObject coopGroup;
    public InputField IPBox;
    public Camera menuCam;
    public InputField nameBox;
    public GameObject omniGroup;
    public string username;
    public GameObject HUD;
    public GameObject introGroup;
    public GameObject optionsGroup;
    public Slider masterSlider;
    public Slider musicSlider;
    bool alwaysRun;
    public Toggle runToggle;

    void Start()
    {
        int playerPrefHasRunBefore = 0;
        if(PlayerPrefs.HasKey("firstRun"))
        {
            playerPrefHasRunBefore = PlayerPrefs.GetInt("firstRun");
        }
        // A missing or zero firstRun key means no saved volumes yet, so both sliders default to 1
        // and the flag is stored; later launches read the saved floats instead.
        if(playerPrefHasRunBefore == 0)
        {
            musicSlider.value = 1.0f;
            masterSlider.value = 1.0f;
            PlayerPrefs.SetInt("firstRun", 1);
        }
        else
        {
            musicSlider.value = PlayerPrefs.GetFloat("MusicVolume");
            masterSlider.value = PlayerPrefs.GetFloat("MasterVolume");
        }
        // Master volume is applied before the music component recalculates.
        AudioListener.volume = masterSlider.value;
        GameObject.Find("Canvas").GetComponent<Update_MusicVol>().updateVolume();
        if(PlayerPrefs.HasKey("Username"))
        {
            nameBox.text = PlayerPrefs.GetString("Username");
            username = nameBox.text;
        }

        // With no saved AlwaysRun key, 0 is written and the toggle keeps its scene value while
        // alwaysRun stays false.
        if(!PlayerPrefs.HasKey("AlwaysRun"))
        {
            PlayerPrefs.SetInt("AlwaysRun", 0);
        }
        else if(PlayerPrefs.GetInt("AlwaysRun") == 0)
        {
            runToggle.isOn = false;
        }
        else
        {
            runToggle.isOn = true;
            alwaysRun = true;
        }
    }

    void Update()
    {
        // GameObject.Find runs every frame only while manager is null; once found, the reference
        // is cached.
        if(manager == null && GameObject.Find("Network_Manager") != null)
        {
            manager = GameObject.Find("Network_Manager").GetComponent<NetworkManager_Custom>();
        }
    }
    public void playSolo()
    {
        manager.StartupSolo();
        mainGroup.SetActive(false);
        // Unlike hostGame and joinGame, solo play does not save the name to PlayerPrefs.
        username = nameBox.text;
        omniGroup.SetActive(false);
    }

    public void playCoop()
    {
        coopGroup.SetActive(true);
        mainGroup.SetActive(false);
        // The box shows localhost until a joinGame call has stored LastIP.
        if(!PlayerPrefs.HasKey("LastIP"))
        {
            IPBox.text = "localhost";
        }
        else
        {
            IPBox.text = PlayerPrefs.GetString("LastIP");
        }
        introGroup.SetActive(false);
    }

    public void hostGame()
    {
        manager.StartupHost();
        mainGroup.SetActive(false);
        coopGroup.SetActive(false);
        username = nameBox.text;
        PlayerPrefs.SetString("Username", username);
        omniGroup.SetActive(false);
        // Hands the typed name to the NetworkControl component on the manager's object.
        manager.GetComponent<NetworkControl>().username = nameBox.text;
    }

    public void joinGame()
    {
        // The address is assigned before JoinGame is called, and it is saved so playCoop can
        // pre-fill it next time.
        manager.networkAddress = IPBox.text;
        PlayerPrefs.SetString("LastIP", IPBox.text);
        manager.JoinGame();
        coopGroup.SetActive(false);
        username = nameBox.text;
        PlayerPrefs.SetString("Username", username);
        omniGroup.SetActive(false);
        manager.GetComponent<NetworkControl>().username = nameBox.text;
    }

    public void quitGame()
    {
        Application.Quit();
    }

    public void toOptions()
    {
        coopGroup.SetActive(false);
        mainGroup.SetActive(false);
        optionsGroup.SetActive(true);
        introGroup.SetActive(false);
    }

    public void toMain()
    {
        optionsGroup.SetActive(false);
        coopGroup.SetActive(false);
        mainGroup.SetActive(true);
        introGroup.SetActive(true);
    }

    public void postDisconnect()
    {
        // Restarts the after-disconnect state on layer 0 from normalized time 0.
        GetComponent<Animator>().Play("MainMenu_AfterDisconnect", 0, 0f);
    }

    public void updateMasterVol()
    {
        // Start reads the stored value on the next launch.
        PlayerPrefs.SetFloat("MasterVolume", masterSlider.value);
        AudioListener.volume = masterSlider.value;
    }

    public void updateMusicVol()
    {
        PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
        GameObject.Find("Canvas").GetComponent<Update_MusicVol>().updateVolume();
    }

    public void updateRun()
    {
        // The private alwaysRun flag starts as the saved setting, so each call flips what the toggle
        // shows.
        if(alwaysRun == false)
        {
            alwaysRun = true;
            runToggle.isOn = true;
            PlayerPrefs.SetInt("AlwaysRun", 1);
        }
        else
        {
            alwaysRun = false;
            runToggle.isOn = false;
            PlayerPrefs.SetInt("AlwaysRun", 0);
        }
    }
}
