/*
 * Asset for a card's effect half: BattleMaster branches on effectType and uses power as the amount
 * and sign as the slot to raise.
 */
using UnityEngine;

[CreateAssetMenu]
public class CardEffectData : ScriptableObject
{
    public enum EffectType { NOTHING, DRAW, BOOST, DEFENSE, HEAL, SCRY }

    public EffectType effectType;
    public string effectName;
    public int power;
    public CardSignData.Sign sign = CardSignData.Sign.PASS;
    public int price = 30;
}
