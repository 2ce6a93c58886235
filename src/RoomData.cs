/*
 * Runtime description of one room built by RoomController: its type, plus the enemy or money roll
 * that type uses.
 */
using UnityEngine;

[System.Serializable]
public class RoomData {
    public RoomType roomType;
    public EnemyData enemy;
    public int money;
    public CardSignData[] newCards;

    public enum RoomType {
        EMPTY,
        FIGHT,
        TREASURE,
        UPGRADE,
        SHOP,
        BOSS
    }
}
