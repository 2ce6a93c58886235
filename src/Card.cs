/*
 * Pairs one sign side with an optional effect side; a null effectSide means the card has only its
 * sign.
 */
using System;
using UnityEngine;

[Serializable]
public class Card
{
    public CardSignData signSide;
    public CardEffectData effectSide;
}
