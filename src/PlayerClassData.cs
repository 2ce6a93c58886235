/*
 * Defines a selectable character: its name, sprites, menu texts for strong and weak points, and
 * the starting deck that PlayerController copies when a run starts.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu]
public class PlayerClassData : ScriptableObject {
    public string className;
    public Sprite sprite;
    public Sprite spriteWalk1;
    public Sprite spriteWalk2;
    [TextArea]
    public string strongPoints;
    [TextArea]
    public string weakPoints;
    public Card[] startingDeck;
}
