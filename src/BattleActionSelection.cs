/*
 * Shows a popup that lets the player play either side of a card, then reports the choice through
 * onActionSelected as an int code: 1 for the sign side, 2 for the effect side and -1 for cancel.
 * ShowSelection fills both halves and opens the screen. Each click handler closes the screen
 * before it invokes the callback, so a listener that reopens it is not undone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleActionSelection : MonoBehaviour
{
    public Action<int> onActionSelected;

    public GameObject selectScreen;
    public CardSignUI signSide;
    public CardSignUI effectSide;
    public Button signButton;
    public Button effectButton;
    public Color signColor;
    public Color effectColor;
    public Color unavailableColor = Color.grey;

    void Start()
    {
        Hide();
    }

    public void ShowSelection(Card card)
    {
        signButton.interactable = true;
        signSide.background.color = signColor;
        signSide.SetSign(card.signSide);

        // A card with no effect side gets a grey, blank half whose button can't be clicked, so
        // code 2 only arrives for a card that has an effect.
        if (card.effectSide != null)
        {
            effectSide.background.color = effectColor;
            effectSide.SetEffect(card.effectSide);
            effectButton.interactable = true;
        }
        else
        {
            effectSide.background.color = unavailableColor;
            effectSide.SetEmpty();
            effectButton.interactable = false;
        }

        selectScreen.SetActive(true);
    }

    public void Hide()
    {
        selectScreen.SetActive(false);
    }

    public void ClickSignSide()
    {
        Hide();
        onActionSelected?.Invoke(1);
    }

    public void ClickEffectSide()
    {
        Hide();
        onActionSelected?.Invoke(2);
    }

    public void ClickCancel()
    {
        Hide();
        onActionSelected?.Invoke(-1);
    }
}
