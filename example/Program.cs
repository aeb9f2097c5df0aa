// The start: plays Unity's part for the game's scripts. It loads Scene_Lobby, presses the menu's
// Solo button and runs frames for the seconds given (default 60), sending the animation events
// that the enemies' clips would send, and prints the round once a second.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

int seconds = args.Length > 0 ? int.Parse(args[0]) : 60;
var clips = new Dictionary<GameObject, int>();
var seen = new HashSet<GameObject>();
SceneBuilder.Register();
SceneManager.LoadScene("Scene_Lobby");
Engine.Frame();
GameObject.Find("Menu").GetComponent<MenuControl>().playSolo();
bool results = false;
for (int frame = 1; frame <= seconds * 60 && !Engine.quit; frame++)
{
    foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy")) Animate(enemy, frame);
    Engine.Frame();
    var standing = GameObject.FindGameObjectsWithTag("Enemy");
    foreach (var enemy in standing)
        if (seen.Add(enemy)) Console.WriteLine($"      {enemy.name} spawned at {enemy.transform.position}");
    var hud = GameObject.Find("HUDControl").GetComponent<HUDControl>();
    if (frame % 60 == 0)
        Console.WriteLine($"{frame / 60,4}s  {hud.waveCount.text}  enemies left {hud.enemyCount.text}  graves standing {GameObject.FindGameObjectsWithTag("Grave").Length}  enemies standing {standing.Length}");
    if (hud.results && !results)
    {
        Console.WriteLine($"RESULTS: {hud.wavesSurvived.text}");
        for (int i = 0; i < hud.gameControl.GetComponent<GameController>().playerCount; i++)
            Console.WriteLine($"  {hud.playerNames[i].text}  doots {hud.dootCounts[i].text}  kills {hud.killCounts[i].text}  slaps {hud.slapCounts[i].text}");
    }
    if (!hud.results && results) Console.WriteLine($"NEXT ROUND: graves standing {GameObject.FindGameObjectsWithTag("Grave").Length}");
    results = hud.results;
}

// What the enemies' clips send: a kick or punch (a shot for the soldier) half a second into each
// second of kicking, a slurp and the drink's end, and a step every half second of walking.
void Animate(GameObject enemy, int frame)
{
    var anim = enemy.GetComponent<Animator>();
    bool drinking = anim.GetCurrentAnimatorStateInfo(0).IsName("Hooligan_Drink");
    bool soldier = enemy.GetComponent<Soldier_Control>() != null;
    int t = clips[enemy] = drinking || anim.GetBool("Kicking") ? clips.GetValueOrDefault(enemy) + 1 : 0;
    if (drinking)
    {
        if (t == 20) enemy.SendMessage("playSlurp");
        if (t == 90) { enemy.SendMessage("endDrink"); anim.Play("Hooligan_Idle"); }
    }
    else if (t == 30)
    {
        enemy.SendMessage(soldier ? "fireZook" : "castKick");
        if (!soldier) enemy.SendMessage("castPunch");
    }
    else if (t == 60)
    {
        if (soldier) enemy.SendMessage("stopZook");
        clips[enemy] = 0;
    }
    if (anim.GetBool("Walking") && frame % 30 == 0) enemy.SendMessage("stepSound");
}
