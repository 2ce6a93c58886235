/*
 * Fills one card face from a whole card, a sign, an effect or nothing. Each setter sets the name,
 * the image's visibility and the effect marker, so nothing from an earlier call stays visible.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CardSignUI : MonoBehaviour
{
    public Image background;
    [SerializeField] TextMeshProUGUI cardName;
    [SerializeField] Image cardImage;
    [SerializeField] Image cardHasEffect;
    public Button button;

    public void SetCard(Card data)
    {
        cardName.text = data.signSide.cardName;
        cardImage.sprite = data.signSide.cardIcon;
        cardImage.enabled = true;
        cardHasEffect.enabled = data.effectSide != null;
    }

    public void SetSign(CardSignData data)
    {
        cardName.text = data.cardName;
        cardImage.sprite = data.cardIcon;
        cardImage.enabled = true;
        cardHasEffect.enabled = false;
    }

    /// <summary>
    /// Effect halves have no icon, so the image is hidden and only the name shows.
    /// </summary>
    public void SetEffect(CardEffectData data)
    {
        cardName.text = data.effectName;
        cardImage.enabled = false;
        cardHasEffect.enabled = false;
    }

    public void SetEmpty()
    {
        cardName.text = "";
        cardImage.enabled = false;
        cardHasEffect.enabled = false;
    }
}
