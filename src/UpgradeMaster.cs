/*
 * Runs the upgrade screen. ShowSelection offers random deck cards that lack an effect, plus three
 * random effects of the level. SelectCard and SelectAttribute record the player's choice, and
 * Upgrade writes the chosen effect onto the chosen deck card. The picks list maps card slot
 * positions back to deck indices, so it must not change between ShowSelection and Upgrade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeMaster : MonoBehaviour
{
    public System.Action onUpgradeComplete;
    public PlayerController playerController;

    [Header("UI")]
    public Canvas menuCanvas;
    public CardSignUI[] cardSlots;
    public Image[] attributeColors;
    public TextMeshProUGUI[] attributeSlots;
    public DeckHud deckHud;

    public Color normalColor;
    public Color highlightedColor;

    List<int> picks = new List<int>();
    List<CardEffectData> attributeChoices = new List<CardEffectData>();
    int cardIndex = -1;
    int attributeIndex = -1;

    private void Start()
    {
        Hide();
    }

    public void ShowSelection(LevelData data)
    {
        int count = playerController.deck.Count;
        picks.Clear();
        for (int i = 0; i < count; i++)
        {
            if(playerController.deck[i].effectSide == null)
            {
                picks.Add(i);
            }
        }
        picks.Shuffle();
        // Needs at least as many effectless deck cards as card slots, since slot i shows picks[i].
        for (int i = 0; i < cardSlots.Length; i++)
        {
            cardSlots[i].SetCard(playerController.deck[picks[i]]);
        }

        // Copying into a new list lets the shuffle reorder the choices without touching the
        // level's own array.
        attributeChoices = new List<CardEffectData>(data.shopCardEffects);
        attributeChoices.Shuffle();
        attributeSlots[0].text = attributeChoices[0].effectName;
        attributeSlots[1].text = attributeChoices[1].effectName;
        attributeSlots[2].text = attributeChoices[2].effectName;

        deckHud.SetCards(playerController.deck);
        SelectCard(-1);
        SelectAttribute(-1);
        menuCanvas.enabled = true;
    }

    public void Hide()
    {
        menuCanvas.enabled = false;
    }

    public void SelectCard(int index)
    {
        cardIndex = index;
        for (int i = 0; i < cardSlots.Length; i++)
        {
            cardSlots[i].background.color = (i == cardIndex) ? highlightedColor : normalColor;
        }
    }

    public void SelectAttribute(int index)
    {
        attributeIndex = index;
        for (int i = 0; i < cardSlots.Length; i++)
        {
            attributeColors[i].color = (i == attributeIndex) ? highlightedColor : normalColor;
        }
    }

    public void Upgrade()
    {
        if (cardIndex != -1 && attributeIndex != -1)
        {
            // The slot index goes through picks to reach the deck: with picks {3, 1, 2}, choosing
            // slot 0 upgrades deck[3].
            playerController.deck[picks[cardIndex]].effectSide = attributeChoices[attributeIndex];
            Hide();
            onUpgradeComplete?.Invoke();
        }
    }
}
