/*
 * Every half second while enabled, ranks a copy of GameManager's characters by mass, largest
 * first, and writes each rank back. It then fills the name and score rows for the top entries and
 * shows the player's own stats while the player is alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class LeaderboardController : MonoBehaviour {
    public List<Text> names;
    public List<TextMeshProUGUI> scores;

    public TextMeshProUGUI mass;
    public TextMeshProUGUI killCount;
    public TextMeshProUGUI survivalTime;

    WaitForSeconds wfs; 
    List<Character> characters;
    
    PlayerCharacter playerCharacter;

    void Awake() {
        wfs = new WaitForSeconds(0.5f);
        characters = new List<Character>();
        // The list is filled once, so the ranking holds only the characters present at Awake.
        characters.AddRange(GameManager.Instance.characters);

        playerCharacter = GameManager.Instance.PlayerCharacter;
    }

    void OnEnable() {
        StartCoroutine(UpdateLeaderboard());
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    IEnumerator UpdateLeaderboard() {
        while(true) {
            characters.Sort((x, y) => y.Mass.CompareTo(x.Mass));

            for (int i = 0; i < characters.Count; i++)
            {
                characters[i].Rank = i + 1;

            }

            // The row count comes from names, so characters and scores need at least as many
            // entries; row colours are indexed by character Type.
            for (int i = 0; i < names.Count; i++) {
                names[i].text = characters[i].name;
                scores[i].text = characters[i].Mass.ToString();

                names[i].color = GameManager.Instance.colors[characters[i].Type];
            }

            if(playerCharacter.IsAlive) {
                mass.text = playerCharacter.Mass.ToString();
                killCount.text = playerCharacter.KillCount.ToString();
                survivalTime.text = playerCharacter.SurvivalTime.ToString("0");
            }

            yield return wfs;
        }
    }
}
