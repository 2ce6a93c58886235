/*
 * Switches among three event panels: one for fights, one for treasure-like rooms and one for
 * messages. Each Show method sets that panel's text and leaves only that panel active among the
 * three. ShowEvent picks the method from a room type. Buttons only raise the matching action, so a
 * subscriber decides what they do. The level-up prompt is a separate overlay on top of the panels.
 */
using System;
using TMPro;
using UnityEngine;

public class EventHud : MonoBehaviour {
    /// <summary>
    /// Each action is raised by its Click method and may have no subscriber, in which case the
    /// click does nothing.
    /// </summary>
    public System.Action onFight;
    public System.Action onPrepare;
    public System.Action onOpen;
    public System.Action onContinue;
    /// <summary>
    /// The fight panel serves fights and bosses, the treasure panel serves chests, upgrade stations
    /// and shops, and the empty panel serves empty rooms and every outcome message.
    /// </summary>
    public GameObject objectFight;
    public TextMeshProUGUI fightText;
    public GameObject objectTreasure;
    public TextMeshProUGUI treasureBoxText;
    public GameObject objectEmpty;
    public TextMeshProUGUI emptyRoomText;
    /// <summary>
    /// The Show methods never touch this overlay; only Hide, ShowLevelUp and ClickCloseLevelup
    /// change it.
    /// </summary>
    public GameObject levelUpPrompt;

    /// <summary>
    /// Also closes the level-up prompt, so calling Hide while the prompt is open removes it as
    /// well.
    /// </summary>
    public void Hide() {
        objectFight.SetActive(false);
        objectTreasure.SetActive(false);
        objectEmpty.SetActive(false);
        levelUpPrompt.SetActive(false);
    }
    
    /// <summary>
    /// The boss room reuses the fight panel with its own text, and upgrade and shop rooms reuse the
    /// treasure panel. An unrecognised value only logs an error and leaves the panels as they were.
    /// </summary>
    public void ShowEvent(RoomData.RoomType roomType) {
        switch(roomType) {
            case RoomData.RoomType.EMPTY:
                ShowNoEvent();
                break;
            case RoomData.RoomType.FIGHT:
                ShowFightEvent();
                break;
            case RoomData.RoomType.TREASURE:
                ShowTreasureEvent();
                break;
            case RoomData.RoomType.UPGRADE:
                ShowUpgradeEvent();
                break;
            case RoomData.RoomType.SHOP:
                ShowShopEvent();
                break;
            case RoomData.RoomType.BOSS:
                ShowBossEvent();
                break;
            default:
                Debug.LogError("Invalid event hud type: " + roomType);
                break;
        }
    }

    public void ShowFightEvent() {
        fightText.text = "An enemy is blocking the path forward.";
        objectFight.SetActive(true);
        objectTreasure.SetActive(false);
        objectEmpty.SetActive(false);
    }

    public void ShowBossEvent() {
        fightText.text = "You have found the boss on this floor.";
        objectFight.SetActive(true);
        objectTreasure.SetActive(false);
        objectEmpty.SetActive(false);
    }

    /// <summary>
    /// Treasure, upgrade and shop rooms share this panel and its Open button, so whoever listens to
    /// onOpen has to tell the room types apart.
    /// </summary>
    public void ShowTreasureEvent() {
        treasureBoxText.text = "You found a treasure chest.";
        objectFight.SetActive(false);
        objectTreasure.SetActive(true);
        objectEmpty.SetActive(false);
    }

    public void ShowUpgradeEvent() {
        treasureBoxText.text = "You found an upgrade station.";
        objectFight.SetActive(false);
        objectTreasure.SetActive(true);
        objectEmpty.SetActive(false);
    }
    
    public void ShowShopEvent() {
        treasureBoxText.text = "Welcome to the shop!";
        objectFight.SetActive(false);
        objectTreasure.SetActive(true);
        objectEmpty.SetActive(false);
    }

    public void ShowRestEvent() {
        emptyRoomText.text = "You take your time and rest.";
        objectFight.SetActive(false);
        objectTreasure.SetActive(false);
        objectEmpty.SetActive(true);
    }

    public void ShowNoEvent() {
        emptyRoomText.text = "The room is empty.";
        objectFight.SetActive(false);
        objectTreasure.SetActive(false);
        objectEmpty.SetActive(true);
    }

    /// <summary>
    /// Outcome messages such as this one reuse the empty-room panel and only swap its text.
    /// </summary>
    public void ShowTreasureOpenEvent(int moneyGained) {
        emptyRoomText.text = $"Gained {moneyGained} coins.";
        objectFight.SetActive(false);
        objectTreasure.SetActive(false);
        objectEmpty.SetActive(true);
    }

    public void ShowUpgradeFinishedEvent() {
        emptyRoomText.text = "Card upgraded.";
        objectFight.SetActive(false);
        objectTreasure.SetActive(false);
        objectEmpty.SetActive(true);
    }

    public void ShowShopFinishedEvent() {
        emptyRoomText.text = "The merchant went on.";
        objectFight.SetActive(false);
        objectTreasure.SetActive(false);
        objectEmpty.SetActive(true);
    }

    public void ShowBossDefeated() {
        emptyRoomText.text = "Floor cleared!";
        objectFight.SetActive(false);
        objectTreasure.SetActive(false);
        objectEmpty.SetActive(true);
    }

    public void ShowLevelUp() {
        levelUpPrompt.SetActive(true);
    }

    /// <summary>
    /// Button handlers forward to their actions and change no panel themselves.
    /// </summary>
    public void ClickFight() {
        onFight?.Invoke();
    }
    
    public void ClickPrepare() {
        onPrepare?.Invoke();
    }

    public void ClickOpen() {
        onOpen?.Invoke();
    }
    
    public void ClickContinue() {
        onContinue?.Invoke();
    }

    /// <summary>
    /// Closes only the prompt; the event panel under it stays as it was.
    /// </summary>
    public void ClickCloseLevelup() {
        levelUpPrompt.SetActive(false);
    }
}
