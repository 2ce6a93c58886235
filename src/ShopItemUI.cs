/*
 * Drives the widgets of one shop slot and switches it between four states: a plain item for sale,
 * a card with an optional effect, a sold-out state, and an unavailable state with a custom
 * message. Each setter sets the icon, cost, effect panel and notice overlay explicitly. A slot can
 * therefore move between states in any order without keeping anything from the previous call.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopItemUI : MonoBehaviour
{
    public Image background;
    public TextMeshProUGUI itemNameText;
    public Image itemIcon;
    public TextMeshProUGUI itemEffectText;
    public Image effectBackground;
    public Image costIcon;
    public TextMeshProUGUI itemCostText;

    public TextMeshProUGUI soldOut;

    public void SetItem(string itemName, Sprite icon, int cost)
    {
        itemNameText.text = itemName;
        itemIcon.sprite = icon;
        itemIcon.enabled = true;
        costIcon.enabled = true;
        itemCostText.text = cost.ToString();
        effectBackground.gameObject.SetActive(false);
        itemEffectText.text = "";
        // Hides the notice overlay that SetSoldOut or SetUnavailable may have shown earlier on
        // this reused slot.
        soldOut.gameObject.SetActive(false);
    }

    public void SetCard(Card card, int cost)
    {
        itemNameText.text = card.signSide.cardName;
        itemIcon.sprite = card.signSide.cardIcon;
        itemIcon.enabled = true;
        costIcon.enabled = true;
        itemCostText.text = cost.ToString();
        // A card without an effect side keeps its effect panel hidden and its effect text blank.
        if(card.effectSide != null)
        {
            effectBackground.gameObject.SetActive(true);
            itemEffectText.text = card.effectSide.effectName;
        }
        else
        {
            effectBackground.gameObject.SetActive(false);
            itemEffectText.text = "";
        }
        soldOut.gameObject.SetActive(false);
    }

    public void SetSoldOut(string itemName)
    {
        itemNameText.text = itemName;
        itemIcon.enabled = false;
        costIcon.enabled = false;
        itemCostText.text = "";
        effectBackground.gameObject.SetActive(false);
        itemEffectText.text = "";
        // The sold-out and unavailable states share one overlay and differ only in its message.
        soldOut.text = "Sold Out";
        soldOut.gameObject.SetActive(true);
    }

    public void SetUnavailable(string itemName, string message)
    {
        itemNameText.text = itemName;
        itemIcon.enabled = false;
        costIcon.enabled = false;
        itemCostText.text = "";
        effectBackground.gameObject.SetActive(false);
        itemEffectText.text = "";
        soldOut.text = message;
        soldOut.gameObject.SetActive(true);
    }
}
