/*
 * Entry screen that prefills the stored player name; on play it saves the typed name, starts a
 * normal game and counts the play.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class FirstScreen : UIScreen {
    public Transform panel;
    public InputField nameInput;
    public Button playButton;

    void Start() {
        playButton.onClick.AddListener(Handle_PlayButtonClick);
    }

    void Handle_PlayButtonClick() {
        Values.Instance.PlayerName = nameInput.text;
        GameManager.Instance.StartGame(false);
        ScoreManager.PlayTimes++;
    }

    public override void ShowScreen() {
        nameInput.text = Values.Instance.PlayerName;
    }
}
