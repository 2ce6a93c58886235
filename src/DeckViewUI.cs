/*
 * Shows the player's deck as a grid of card entries in a panel that starts hidden. ClickShow
 * passes the player controller's current deck to Show, which rebuilds the grid from scratch on
 * each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeckViewUI : MonoBehaviour {
    public PlayerController playerController;

    public GameObject deckViewObject;
    public TemplateRecycler cardTemplater;
    public GridLayoutGroup gridLayout;

    void Start() {
        Hide();
    }

    public void Hide() {
        deckViewObject.SetActive(false);
    }
    
    public void Show(List<Card> cards) {
        cardTemplater.Clear();
        for(int i = 0; i < cards.Count; ++i) {
            cardTemplater.CreateEntry<CardSplitUI>().SetCard(cards[i]);
        }
        // With more than 12 cards the horizontal spacing turns negative so the entries overlap: 12
        // cards sit 12 units apart, while 13 or more pull each neighbour 70 units over.
        gridLayout.spacing = cards.Count > 12 ? new Vector2(-70, 12) : new Vector2(12, 12);
        deckViewObject.SetActive(true);
    }

    public void ClickShow() {
        Show(playerController.deck);
    }
}
