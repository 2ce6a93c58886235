/*
 * Lists a whole deck as card faces and shows its size; each call to SetCards clears the list and
 * builds it again from the given cards.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DeckHud : MonoBehaviour
{
    public TextMeshProUGUI deckCountText;
    public TemplateRecycler cardTemplater;

    public void SetCards(List<Card> deck)
    {
        deckCountText.text = deck.Count.ToString();

        cardTemplater.Clear();
        for (int i = 0; i < deck.Count; i++)
        {
            var entry = cardTemplater.CreateEntry<CardSignUI>();
            entry.SetCard(deck[i]);
            entry.gameObject.SetActive(true);
        }
    }
}
