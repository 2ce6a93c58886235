/*
 * Formats the player's health, money, bonus, experience and dungeon position into the HUD text
 * fields, and hands the hearts to the health bar.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatusHud : MonoBehaviour
{
    public HealthBar healthBar;
    public TextMeshProUGUI moneyText;
    public TextMeshProUGUI moneyBonusText;
    public TextMeshProUGUI xpText;
    public TextMeshProUGUI dungeonText;

    public void SetHearts(int current, int max)
    {
        healthBar.SetHearts(current, max);
    }

    public void SetProgress(int level, int room)
    {
        dungeonText.text = string.Format("Floor {0}, Room {1}", level, room);
    }

    public void SetGains(int money, int bonusMoney, int xp, int maxXp)
    {
        // The bonus label stays blank at zero or below, and a bonus of 20 shows as "+20%".
        moneyBonusText.text = bonusMoney > 0 ? string.Format("+{0}%", bonusMoney) : "";
        moneyText.text = money.ToString();
        xpText.text = string.Format("{0}/{1}", xp, maxXp);
    }
}
