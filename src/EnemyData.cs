/*
 * Asset describing one enemy: its name, its sprite and the sprite's scale, the card signs in its
 * deck, its health and its experience reward.
 */
using UnityEngine;

[CreateAssetMenu]
public class EnemyData : ScriptableObject {
    public string enemyName;
    public Sprite enemySprite;
    public float spriteScale = 1f;
    public CardSignData[] deck;
    
    [Header("Stats")]
    public int maxHealth = 2;
    public int xpYield = 10;
}
