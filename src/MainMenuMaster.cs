/*
 * Runs the menu canvas and its four screens: start, how to play, victory and game over, showing
 * one at a time. The start screen lets the player cycle through the playable characters. Starting
 * a run assigns the chosen class to the player controller and then raises onGameStart. The victory
 * and game-over screens copy the player's final stats into their own HUDs before they appear.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuMaster : MonoBehaviour {
    public System.Action onGameStart;
    public PlayerController playerController;
    public Canvas menuCanvas;
    public HowToPlayMaster howToPlayMaster;
    public PlayerClassData[] playerCharacters;
    
    [Header("Main")]
    public GameObject startMenuObject;
    public GameObject howToPlayObject;
    public Image selectedCharacter;
    public TextMeshProUGUI characterNameText;
    public GameObject strongPoints;
    public GameObject weakPoints;
    public TextMeshProUGUI strongPointText;
    public TextMeshProUGUI weakPointText;
    /// <summary>
    /// Index into playerCharacters; ClickChangeCharacter wraps it around at both ends.
    /// </summary>
    int characterIndex = 0;

    [Header("Victory")]
    public GameObject finishMenuObject;
    public StatusHud statusHud;
    public DeckHud deckHud;

    [Header("Game over")]
    public GameObject gameOverObject;
    public StatusHud statusHudGameOver;
    public DeckHud deckHudGameOver;

    public void ShowMenu() {
        // A step of 0 keeps the current index but refreshes the portrait and texts for it.
        ClickChangeCharacter(0);
        startMenuObject.SetActive(true);
        howToPlayObject.SetActive(false);
        finishMenuObject.SetActive(false);
        gameOverObject.SetActive(false);
        // Each screen is switched by activating its own object, while the whole menu is shown or
        // hidden by enabling the canvas, so HideMenu leaves the active screen ready for the next
        // time the menu appears.
        menuCanvas.enabled = true;
    }

    public void ShowHowToPlay() {
        startMenuObject.SetActive(false);
        howToPlayObject.SetActive(true);
        finishMenuObject.SetActive(false);
        gameOverObject.SetActive(false);
        howToPlayMaster.Show();
        menuCanvas.enabled = true;
    }
    
    public void ShowVictory() {
        // Copies the player's final state into the victory screen's own status and deck displays
        // before showing it; ShowGameOver does the same for its own screen.
        statusHud.SetHearts(playerController.health, playerController.maxHealth);
        statusHud.SetGains(playerController.money, playerController.bonusMoney, playerController.xp, playerController.maxXp);
        statusHud.SetProgress(playerController.dungeonFloor, playerController.dungeonRoom);
        deckHud.SetCards(playerController.deck);
        startMenuObject.SetActive(false);
        howToPlayObject.SetActive(false);
        finishMenuObject.SetActive(true);
        gameOverObject.SetActive(false);
        menuCanvas.enabled = true;
    }

    public void ShowGameOver() {
        statusHudGameOver.SetHearts(playerController.health, playerController.maxHealth);
        statusHudGameOver.SetGains(playerController.money, playerController.bonusMoney, playerController.xp, playerController.maxXp);
        statusHudGameOver.SetProgress(playerController.dungeonFloor, playerController.dungeonRoom);
        deckHudGameOver.SetCards(playerController.deck);
        startMenuObject.SetActive(false);
        howToPlayObject.SetActive(false);
        finishMenuObject.SetActive(false);
        gameOverObject.SetActive(true);
        menuCanvas.enabled = true;
    }

    public void HideMenu() {
        menuCanvas.enabled = false;
    }

    public void ClickStartGame() {
        // The class must be set before onGameStart fires, because the listener initializes the
        // player from it.
        playerController.classData = playerCharacters[characterIndex];
        onGameStart?.Invoke();
    }

    public void ClickChangeCharacter(int dir) {
        // The index wraps around: with three characters, stepping -1 from 0 gives 2, and stepping
        // +1 from 2 gives 0.
        characterIndex += dir;
        if(characterIndex < 0) characterIndex = playerCharacters.Length - 1;
        else if(characterIndex >= playerCharacters.Length) characterIndex = 0;
        selectedCharacter.sprite = playerCharacters[characterIndex].sprite;
        characterNameText.text = playerCharacters[characterIndex].className;
        strongPointText.text = playerCharacters[characterIndex].strongPoints;
        weakPointText.text = playerCharacters[characterIndex].weakPoints;
        // Each strong or weak block is hidden when its text is null or empty, so a class can leave
        // either one out.
        strongPoints.SetActive(!string.IsNullOrEmpty(playerCharacters[characterIndex].strongPoints));
        weakPoints.SetActive(!string.IsNullOrEmpty(playerCharacters[characterIndex].weakPoints));
    }
}
