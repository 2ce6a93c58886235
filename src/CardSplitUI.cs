/*
 * Shows one hand card's sign name and icon and, only when the card has an effect side, the effect
 * name on its own panel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CardSplitUI : MonoBehaviour
{
    public Image background;
    public Image effectBackground;
    public TextMeshProUGUI cardNameText;
    public TextMeshProUGUI effectText;
    public Image signImage;
    public Button button;

    public void SetCard(Card card)
    {
        cardNameText.text = card.signSide.cardName;
        signImage.sprite = card.signSide.cardIcon;

        // Both the text and the panel are set in each branch, so no earlier effect name stays
        // behind.
        if (card.effectSide != null)
        {
            effectText.text = card.effectSide.effectName;
            effectBackground.gameObject.SetActive(true);
        }
        else
        {
            effectText.text = "";
            effectBackground.gameObject.SetActive(false);
        }
    }
}
