/*
 * Configures one dungeon floor: its treasure range, the start room and the pool of other rooms,
 * its enemies and boss, and the shop's stock.
 */
using UnityEngine;

[CreateAssetMenu]
public class LevelData : ScriptableObject {
    public int level = 1;
    /// <summary>
    /// Treasure range counted in tens; RoomController draws a value from it and multiplies that
    /// value by 10.
    /// </summary>
    public Vector2Int moneyX10;
    
    [Header("Rooms")]
    public RoomData.RoomType startRoom;
    /// <summary>
    /// Number of rooms taken from the shuffled rooms pool, so the pool must hold at least this many
    /// entries.
    /// </summary>
    public int extraRoomCount = 8;
    public RoomData.RoomType[] rooms;
    
    [Header("Enemy")]
    public EnemyData bossEnemy;
    public EnemyData[] enemies;
    
    [Header("Shop")]
    public CardSignData[] shopCardSigns;
    public CardEffectData[] shopCardEffects;
}
