/*
 * Drives the in-game HUD each frame. Every second frame it rebuilds floating name plates over
 * visible players. It mirrors the enemy and wave counts from the GameController, eases the health
 * readout toward its target and settles the bounce offsets of the health and calcium panels. After
 * startResults fills the results table, Update counts down and calls restartGame when time runs
 * out. The Cancel button and resumeGame toggle the pause menu, setting the menu flag of each
 * player found at the last name-plate refresh and the cursor state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HUDControl : MonoBehaviour
{
    /// <summary>
    /// Frame counter; name plates are rebuilt when it reaches 2, then it resets to 0.
    /// </summary>
    int labelUpdate = 0;
    /// <summary>
    /// Name plates made at the last refresh; all of them are destroyed before new ones are made.
    /// </summary>
    List<GameObject> labelList = new List<GameObject>();
    List<GameObject> playerList = new List<GameObject>();
    public Text enemyCount;
    public GameObject gameControl;
    public Text waveCount, respawnTimer;
    /// <summary>
    /// Vertical offsets added to the panels' rest positions; Update shrinks them to zero once they
    /// fall to 0.1 or below.
    /// </summary>
    public float healthY, calciumY;
    /// <summary>
    /// Target health; healthDisp chases this value so the readout changes smoothly.
    /// </summary>
    public int healthTo;
    float healthDisp;
    public int calciumLevel;
    public Text healthText, calciumText;
    public GameObject healthGroup, calciumGroup;
    Vector2 healthPos, calciumPos;
    public Image healthFill;

    public Text killWinner, dootWinner, slapWinner;
    /// <summary>
    /// Counted in 60 fps frames, so 900 is 15 seconds and first shows as 15.0.
    /// </summary>
    float restartTimer = 900;
    public Text[] dootCounts;
    public Text[] slapCounts;
    public Text[] killCounts;
    public Text[] playerNames;
    public Text restartText;
    public bool results;

    public GameObject resultsGroup;
    public GameObject pauseGroup;
    int players;
    bool isMenu;

    public Text wavesSurvived;

    // Start is called before the first frame update
    void Start()
    {
        // Rest positions are captured once, so the offsets always apply relative to the starting
        // layout.
        healthPos = healthGroup.transform.position;
        calciumPos = calciumGroup.transform.position;

        resultsGroup.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (Camera.main != null)
        {
            labelUpdate++;
            if (labelUpdate == 2)
            {
                if(labelList.Count != 0)
                {
                    foreach(GameObject gm in labelList)
                    {
                        Destroy(gm);
                    }
                }
                labelUpdate = 0;
                playerList.Clear();
                labelList.Clear();
                playerList.AddRange(GameObject.FindGameObjectsWithTag("Player"));
                if (playerList.Count > 0)
                {
                    foreach (GameObject pl in playerList)
                    {
                        // Only players whose third-person renderer is visible get a plate, placed
                        // at the screen point 2 units above their position.
                        if (pl.GetComponent<PlayerControl>().thirdpersonModel.GetComponentInChildren<Renderer>().isVisible)
                        {
                            GameObject nameGroup = Instantiate(Resources.Load("Prefabs/Player_NamePlate") as GameObject, Camera.main.WorldToScreenPoint(pl.transform.position + Vector3.up * 2), Quaternion.Euler(Vector3.zero), transform);
                            labelList.Add(nameGroup);
                            nameGroup.GetComponent<Text>().text = pl.GetComponent<PlayerControl>().userName;
                    }
                    }
                }
            }
        }
        enemyCount.text = gameControl.GetComponent<GameController>().enemyCount.ToString();
        waveCount.text = "WAVE " + gameControl.GetComponent<GameController>().wave.ToString();
        // Each 60 fps frame closes half the gap: with healthTo 100 and healthDisp 50, one frame
        // gives 75. Within 0.2 it snaps to the exact value.
        if(Mathf.Abs(healthTo - healthDisp) > 0.2f)
        {
            healthDisp += (healthTo - healthDisp) * 0.5f * (Time.deltaTime * 60);
        } else
        {
            healthDisp = healthTo;
        }
        healthGroup.transform.position = healthPos + new Vector2(0, healthY);
        calciumGroup.transform.position = calciumPos + new Vector2(0, calciumY);
        if (healthY > 0.1f)
        {
            healthY = healthY * 0.5f * (Time.deltaTime * 60);
        } else
        {
            healthY = 0;
        }
        // Treats health as a 0 to 100 scale, so 50 fills the bar halfway.
        healthFill.fillAmount = healthDisp / 100;
        healthText.text = Mathf.RoundToInt(healthDisp).ToString();

        calciumText.text = calciumLevel.ToString();
        if (calciumY > 0.1f)
        {
            calciumY = calciumY * 0.75f * (Time.deltaTime * 60);
        }
        else
        {
            calciumY = 0;
        }
        if (results)
        {
            // Scaling by deltaTime times 60 makes the countdown run at real-time speed whatever
            // the frame rate.
            restartTimer -= 1 * (Time.deltaTime * 60);
            restartText.text = "NEXT GAME STARTS IN " + (restartTimer / 60).ToString("F1");
            if(restartTimer <= 0)
            {
                results = false;
                resultsGroup.SetActive(false);
                // Finds the GameController by object name here instead of through the gameControl
                // field.
                GameObject.Find("GameControl").GetComponent<GameController>().restartGame();
            }
        }
        if (Input.GetButtonDown("Cancel"))
        {
            if (!isMenu)
            {
                // Only players gathered at the last name-plate refresh are flagged.
                foreach(GameObject gm in playerList)
                {
                    gm.GetComponent<PlayerControl>().menu = true;
                }
                pauseGroup.SetActive(true);
                isMenu = true;
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            } else
            {
                foreach (GameObject gm in playerList)
                {
                    gm.GetComponent<PlayerControl>().menu = false;
                }
                pauseGroup.SetActive(false);
                isMenu = false;
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
        }
    }

    /// <summary>
    /// Shows the results screen, resets the countdown to 15 seconds and fills one row per player
    /// from the GameController's arrays at index i - 1. Rows past playerCount keep their earlier
    /// text.
    /// </summary>
    public void startResults()
    {
        results = true;
        restartTimer = 900;
        resultsGroup.SetActive(true);
        GetComponent<Animator>().Play("StartResults");
        players = gameControl.GetComponent<GameController>().playerCount;
        // Each Text array and GameController array must hold at least playerCount entries, or
        // indexing throws.
        for (int i = 1; i <= players; i++)
        {
            // Wave 0 shows the stomped message, 1 uses the singular wording, and anything higher
            // shows the count.
            if(gameControl.GetComponent<GameController>().wave == 0)
            {
                wavesSurvived.text = "YOU WERE STOMPED.";
            }
            if (gameControl.GetComponent<GameController>().wave == 1)
            {
                wavesSurvived.text = "YOU SURVIVED ONE WAVE!";
            }
            if (gameControl.GetComponent<GameController>().wave > 1)
            {
                wavesSurvived.text = "YOU SURVIVED " + gameControl.GetComponent<GameController>().wave.ToString() + " WAVES!";
            }
            playerNames[i - 1].text = gameControl.GetComponent<GameController>().playerNames[i - 1];
            dootCounts[i - 1].text = gameControl.GetComponent<GameController>().doots[i - 1].ToString();
            killCounts[i - 1].text = gameControl.GetComponent<GameController>().kills[i - 1].ToString();
            slapCounts[i - 1].text = gameControl.GetComponent<GameController>().smacks[i - 1].ToString();
        }
    }

    /// <summary>
    /// Forwards to the GameController found by object name.
    /// </summary>
    public void disconnectFrom()
    {
        GameObject.Find("GameControl").GetComponent<GameController>().disconnectFrom();
    }

    /// <summary>
    /// Hides the menu, clears the players' menu flags and relocks the cursor, as Cancel does.
    /// </summary>
    public void resumeGame()
    {
        foreach (GameObject gm in playerList)
        {
            gm.GetComponent<PlayerControl>().menu = false;
        }
        pauseGroup.SetActive(false);
        isMenu = false;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }
}
