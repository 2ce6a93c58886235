/*
 * Holds the state of a run: health, money, experience, level, dungeon progress and the deck. Every
 * method that changes this state redraws the affected part of the status or deck HUD right away.
 * It raises onDeath when health falls to zero and onLevelUp after a level is gained. Initialize
 * resets everything for a new run and reads classData, so classData must be assigned first.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PlayerController : MonoBehaviour {
    public System.Action onDeath;
    public System.Action<int> onLevelUp;
    
    [Header("HUD")]
    public StatusHud statusHud;
    public DeckHud deckHud;
    public EventHud eventHud;
    
    [Header("Data")]
    public PlayerClassData classData;
    /// <summary>
    /// The values here are only the inspector's starting values; Initialize overwrites them for a
    /// new run.
    /// </summary>
    public int level = 1;
    public int maxHealth = 3;
    public int health = 2;
    public int money = 150;
    /// <summary>
    /// Percentage added to money gains, as applied in GainMoney.
    /// </summary>
    public int bonusMoney = 0;
    public int maxXp = 24;
    public int xp = 16;
    public int dungeonFloor = 3;
    public int dungeonRoom = 2;
    
    [Header("Fight skills")]
    public int fightHandSize = 3;

    [Header("Deck")]
    public List<Card> deck = new List<Card>();

    private void Start() {
        RefreshHud();
    }

    public void Initialize() {
        level = 1;
        maxHealth = 3;
        health = maxHealth;
        bonusMoney = 0;
        fightHandSize = 3;
        money = 100;
        xp = 0;
        maxXp = 20;
        dungeonFloor = 1;
        dungeonRoom = 0;
        deck = new List<Card>(classData.startingDeck.Length);
        for(int i = 0; i < classData.startingDeck.Length; ++i) {
            // Builds a new Card from each starting card's two sides instead of adding the asset's
            // entries themselves.
            deck.Add(new Card() { signSide = classData.startingDeck[i].signSide, effectSide = classData.startingDeck[i].effectSide });
        }
        RefreshHud();
    }

    void RefreshHud() {
        statusHud.SetHearts(health, maxHealth);
        statusHud.SetGains(money, bonusMoney, xp, maxXp);
        statusHud.SetProgress(dungeonFloor, dungeonRoom);
        deckHud.SetCards(deck);
        // Also hides every event panel, including the level-up prompt.
        eventHud.Hide();
    }

    public void NextRoom() {
        dungeonRoom++;
        statusHud.SetProgress(dungeonFloor, dungeonRoom);
    }

    public void NextFloor() {
        dungeonFloor++;
        // Rooms are counted from 1 on each floor, matching the first floor, where NextRoom takes
        // the count from 0 to 1.
        dungeonRoom = 1;
        statusHud.SetProgress(dungeonFloor, dungeonRoom);
    }

    public void TakeDamage(int damage) {
        health -= damage;
        // Health is clamped at 0, and onDeath fires on every hit that leaves it at or below zero,
        // before the hearts are redrawn.
        if(health <= 0) {
            health = 0;
            onDeath?.Invoke();
        }
        statusHud.SetHearts(health, maxHealth);
    }

    public void Heal(int heal) {
        health += heal;
        if(health > maxHealth) health = maxHealth;
        statusHud.SetHearts(health, maxHealth);
    }

    public void AddToDeck(Card card) {
        deck.Add(card);
        deckHud.SetCards(deck);
    }

    public void GainMoney(int gains) {
        // Scales the gain by the bonus percentage and rounds to a whole coin. For example, 40
        // coins with a bonus of 25 gives 40 × 125 × 0.01 = 50.
        money += Mathf.RoundToInt(gains * (100 + bonusMoney) * 0.01f);
        statusHud.SetGains(money, bonusMoney, xp, maxXp);
    }

    public void Pay(int price) {
        // Subtracts without checking the balance, so any affordability test belongs to the caller.
        money -= price;
        statusHud.SetGains(money, bonusMoney, xp, maxXp);
    }

    public void GainXp(int gains) {
        xp += gains;
        // Grants at most one level per call and carries the excess over. For example, xp 15 plus
        // 10 against a maxXp of 20 becomes a level up with xp 5 and a new maxXp of 30.
        if(xp >= maxXp) {
            level++;
            xp -= maxXp;
            maxXp += 10;
            // A level raises the maximum by one heart and refills one, so the number of missing
            // hearts stays the same.
            health++;
            maxHealth++;
            statusHud.SetHearts(health, maxHealth);
            onLevelUp?.Invoke(level);
        }
        statusHud.SetGains(money, bonusMoney, xp, maxXp);
    }

    public void ExitGame() {
        Application.Quit();
    }
}
