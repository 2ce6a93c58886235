/*
 * Runs the shop screen. ShowSelection builds six offers, SelectShop records the player's choice,
 * and Buy charges the player and applies it. Slots 0 to 2 are fixed upgrades (heal, money bonus,
 * hand size) priced from the player's current stats. Slots 3 to 5 are cards, each built from a
 * random sign and a random effect of the level. The prices and shopCards lists share indices with
 * shopSlots, and a price of -1 marks a slot that cannot be bought.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopMaster : MonoBehaviour
{
    public System.Action onBuyComplete;
    public System.Action onLeaveComplete;
    public PlayerController playerController;
    public Canvas menuCanvas;
    public ShopItemUI[] shopSlots;
    public StatusHud statusHud;
    public DeckHud deckHud;

    public Color normalColor;
    public Color effectColor;
    public Color highlightedColor;
    public Color highlightedEffectColor;

    List<int> prices = new List<int>();
    List<Card> shopCards = new List<Card>();
    /// <summary>
    /// -1 means no slot is selected, and Buy does nothing in that state.
    /// </summary>
    int shopIndex = -1;

    private void Start()
    {
        Hide();
    }

    public void ShowSelection(LevelData level)
    {
        prices.Clear();
        // Three null placeholders keep the indices aligned, so the generated cards land at 3 to 5
        // and match their slots.
        shopCards = new List<Card>() { null, null, null };

        if (playerController.health < playerController.maxHealth)
        {
            prices.Add(30);
            shopSlots[0].SetItem("Heal 1", null, prices[0]);
        }
        else
        {
            prices.Add(-1);
            shopSlots[0].SetUnavailable("Heal 1", "Already full");
        }
        // The Money Up cost grows with the current bonus: a bonus of 20 gives 20 * 5 + 50 = 150.
        // Hand Up costs 50 per card of hand size, so a hand size of 4 gives 200.
        prices.Add((playerController.bonusMoney) * 5 + 50);
        prices.Add(playerController.fightHandSize * 50);
        shopSlots[1].SetItem("Money Up", null, prices[1]);
        shopSlots[2].SetItem("Hand Up", null, prices[2]);

        int count = level.shopCardSigns.Length;
        List<int> choices = new List<int>();
        for (int i = 0; i < count; i++)
        {
            choices.Add(i);
        }
        choices.Shuffle();
        // Uses the first three shuffled indices, so the level needs at least three card signs. The
        // same holds for card effects below.
        for (int i = 0; i < 3; i++)
        {
            shopCards.Add(new Card()
            {
                signSide = level.shopCardSigns[choices[i]]
            });
            prices.Add(level.shopCardSigns[choices[i]].price);
        }

        count = level.shopCardEffects.Length;
        choices.Clear();
        for (int i = 0; i < count; i++)
        {
            choices.Add(i);
        }
        choices.Shuffle();
        for (int i = 0; i < 3; i++)
        {
            shopCards[i + 3].effectSide = level.shopCardEffects[choices[i]];
            // A card's price is its sign price plus its effect price.
            prices[i + 3] += level.shopCardEffects[choices[i]].price;
        }

        for (int i = 3; i < 6; i++)
        {
            shopSlots[i].SetCard(shopCards[i], prices[i]);
        }

        statusHud.SetHearts(playerController.health, playerController.maxHealth);
        statusHud.SetGains(playerController.money, playerController.bonusMoney, playerController.xp, playerController.maxXp);
        deckHud.SetCards(playerController.deck);

        SelectShop(-1);

        menuCanvas.enabled = true;
    }

    public void Hide()
    {
        menuCanvas.enabled = false;
    }

    public void SelectShop(int index)
    {
        shopIndex = index;
        for (int i = 0; i < shopSlots.Length; i++)
        {
            shopSlots[i].background.color = (i == shopIndex) ? highlightedColor : normalColor;
            shopSlots[i].effectBackground.color = (i == shopIndex) ? highlightedEffectColor : effectColor;
        }
    }

    public void Buy()
    {
        // The -1 check rejects a heal at full health and cards already sold, before money is
        // compared.
        if (shopIndex != -1 && prices[shopIndex] != -1 && playerController.money >= prices[shopIndex])
        {
            playerController.Pay(prices[shopIndex]);
            if (shopIndex == 0)
            {
                playerController.Heal(1);
                statusHud.SetHearts(playerController.health, playerController.maxHealth);
                if(playerController.health == playerController.maxHealth)
                {
                    // Once health reaches the maximum, the heal offer stays locked until the next
                    // ShowSelection.
                    prices[0] = -1;
                    shopSlots[0].SetUnavailable("Heal 1", "Already full");
                }
            }
            else if (shopIndex == 1)
            {
                playerController.bonusMoney += 10;
                playerController.GainMoney(0);
                // Each purchase adds 10 to the bonus, which raises the next price by 50.
                prices[1] = (playerController.bonusMoney) * 5 + 50;
                shopSlots[1].SetItem("Money Up", null, prices[1]);
            }
            else if (shopIndex == 2)
            {
                playerController.fightHandSize++;
                prices[2] = playerController.fightHandSize * 50;
                shopSlots[2].SetItem("Hand Up", null, prices[2]);
            }
            else
            {
                playerController.AddToDeck(shopCards[shopIndex]);
                deckHud.SetCards(playerController.deck);
                // Cards can be bought once: the price is locked and the highlight cleared, so the
                // sold slot cannot be bought again.
                prices[shopIndex] = -1;
                shopSlots[shopIndex].SetSoldOut("");
                SelectShop(-1);
            }
            statusHud.SetGains(playerController.money, playerController.bonusMoney, playerController.xp, playerController.maxXp);
            onBuyComplete?.Invoke();
        }
    }

    public void Leave()
    {
        Hide();
        onLeaveComplete?.Invoke();
    }
}
