/*
 * Checks the lobby menu: settings kept in PlayerPrefs on first and later starts, the buttons that
 * swap groups, the option handlers, the disconnect animation and quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void FirstRunSetsFullVolumesAndStoresTheFlag()
    {
        // A fresh lobby has both sliders at full volume and stores firstRun as 1 and an AlwaysRun
        // key.
        Game.Lobby();
        Assert.Equal(1f, Game.Menu.masterSlider.value);
        Assert.Equal(1f, Game.Menu.musicSlider.value);
        Assert.Equal(1, PlayerPrefs.GetInt("firstRun"));
        Assert.True(PlayerPrefs.HasKey("AlwaysRun"));
    }

    [Fact]
    public void SavedSettingsComeBackOnTheNextStart()
    {
        Game.Lobby();
        PlayerPrefs.SetFloat("MusicVolume", 0.3f);
        PlayerPrefs.SetFloat("MasterVolume", 0.6f);
        PlayerPrefs.SetString("Username", "Ann");
        PlayerPrefs.SetInt("AlwaysRun", 1);
        // Reloading the scene directly rather than through Game.Lobby keeps the prefs just saved,
        // so the new menu applies them.
        SceneManager.LoadScene("Scene_Lobby");
        Engine.Frame();
        var menu = Game.Menu;
        Assert.Equal(0.3f, menu.musicSlider.value);
        Assert.Equal(0.6f, menu.masterSlider.value);
        Assert.Equal(0.6f, AudioListener.volume);
        Assert.Equal(0.3f, GameObject.Find("Canvas").GetComponent<AudioSource>().volume);
        Assert.Equal("Ann", menu.nameBox.text);
        Assert.Equal("Ann", menu.username);
        Assert.True(menu.runToggle.isOn);
    }

    [Fact]
    public void CoopOffersLocalhostAndOptionsAndMainSwapTheGroups()
    {
        Game.Lobby();
        var m = Game.Menu;
        m.playCoop();
        // Coop fills the address box with localhost and shows only the coop group.
        Assert.Equal("localhost", m.IPBox.text);
        Assert.True(m.coopGroup.activeSelf);
        Assert.False(m.mainGroup.activeSelf || m.introGroup.activeSelf);
        m.toOptions();
        Assert.True(m.optionsGroup.activeSelf);
        Assert.False(m.coopGroup.activeSelf || m.mainGroup.activeSelf || m.introGroup.activeSelf);
        m.toMain();
        Assert.True(m.mainGroup.activeSelf && m.introGroup.activeSelf);
        Assert.False(m.optionsGroup.activeSelf || m.coopGroup.activeSelf);
    }

    [Fact]
    public void OptionsStoreAndApplyVolumesAndFlipAlwaysRun()
    {
        Game.Lobby();
        var m = Game.Menu;
        m.masterSlider.value = 0.4f;
        // Each handler reads its slider, stores the value and applies it at once.
        m.updateMasterVol();
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("MasterVolume"));
        Assert.Equal(0.4f, AudioListener.volume);
        m.musicSlider.value = 0.7f;
        m.updateMusicVol();
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.7f, GameObject.Find("Canvas").GetComponent<AudioSource>().volume);
        // Each updateRun call flips the toggle, which starts off on a first run, and stores 1 or 0
        // to match.
        m.updateRun();
        Assert.True(m.runToggle.isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("AlwaysRun"));
        m.updateRun();
        Assert.False(m.runToggle.isOn);
        Assert.Equal(0, PlayerPrefs.GetInt("AlwaysRun"));
        m.updateRun();
        Assert.True(m.runToggle.isOn);
    }

    [Fact]
    public void PostDisconnectPlaysTheAfterDisconnectAnimation()
    {
        Game.Lobby();
        Game.Menu.postDisconnect();
        // The menu's own Animator must be in the after-disconnect state right after the call, with
        // no frame run.
        Assert.True(Game.Menu.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("MainMenu_AfterDisconnect"));
    }

    [Fact]
    public void QuitEndsTheLoop()
    {
        Game.Lobby();
        Assert.False(Engine.quit);
        Game.Menu.quitGame();
        Assert.True(Engine.quit);
    }
}
