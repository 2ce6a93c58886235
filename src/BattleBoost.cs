/*
 * Draws one badge in the battle's bonus list: a sign or heal icon, an amount, and at most one of
 * the boost and defense markers, set by one of three modes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleBoost : MonoBehaviour
{
    public IconLibrary iconLibrary;
    public Image typeImage;
    public TextMeshProUGUI amountText;
    public Image boostImage;
    public Image defenseImage;

    public void SetSignBoost(CardSignData.Sign sign, int amount)
    {
        typeImage.sprite = iconLibrary.GetSignSprite(sign);
        amountText.text = amount.ToString();
        boostImage.enabled = true;
        defenseImage.enabled = false;
    }

    public void SetSignDefense(CardSignData.Sign sign, int amount)
    {
        typeImage.sprite = iconLibrary.GetSignSprite(sign);
        amountText.text = amount.ToString();
        boostImage.enabled = false;
        defenseImage.enabled = true;
    }

    /// <summary>
    /// Healing has no sign or stored amount, so the badge shows the heal icon, a fixed 1 and
    /// neither marker; that 1 matches the single point of damage that healing removes in
    /// BattleMaster.
    /// </summary>
    public void SetHealBoost()
    {
        typeImage.sprite = iconLibrary.healIcon;
        amountText.text = "1";
        boostImage.enabled = false;
        defenseImage.enabled = false;
    }
}
