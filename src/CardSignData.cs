/*
 * Asset for a card's sign half, holding damage tables keyed by enemy sign that CalculateDamage
 * reads to score a round.
 */
using System;
using UnityEngine;

[CreateAssetMenu]
public class CardSignData : ScriptableObject
{
    public enum Sign { PASS = -1, PAPER, ROCK, SCISSORS, GUN, SHIELD }

    [Serializable]
    public class DamageTuple
    {
        public Sign enemySign;
        public int damage = 1;
    }

    public string cardName;
    public Sprite cardIcon;
    public Sign sign;
    public int price = 50;
    [Header("Matchups")]
    public DamageTuple[] wins = new DamageTuple[0];
    public DamageTuple[] losses = new DamageTuple[0];

    /// <summary>
    /// Takes the first wins entry that matches the enemy's sign as damage dealt and the first
    /// matching losses entry as damage taken; with no match the value stays 0. Example: ROCK with
    /// wins {SCISSORS, 1} against SCISSORS gives enemyDamage 1 and playerDamage 0. PASS ignores
    /// both tables and costs each side 1.
    /// </summary>
    public void CalculateDamage(CardSignData enemyCard, out int playerDamage, out int enemyDamage)
    {
        if (sign == Sign.PASS)
        {
            playerDamage = 1;
            enemyDamage = 1;
        }
        else
        {
            playerDamage = 0;
            enemyDamage = 0;
            for (int i = 0; i < wins.Length; i++)
            {
                if (wins[i].enemySign == enemyCard.sign)
                {
                    enemyDamage = wins[i].damage;
                    break;
                }
            }
            for (int i = 0; i < losses.Length; i++)
            {
                if (losses[i].enemySign == enemyCard.sign)
                {
                    playerDamage = losses[i].damage;
                    break;
                }
            }
        }
    }
}
