/*
 * Maps card signs to sprites. PASS has its own sprite, and every other sign indexes signIcons by
 * its enum value, so the array must follow the enum's order.
 */
using UnityEngine;

[CreateAssetMenu]
public class IconLibrary : ScriptableObject {
    public Sprite healIcon;
    public Sprite[] signIcons;
    public Sprite signPass;

    public Sprite GetSignSprite(CardSignData.Sign sign) {
        if(sign == CardSignData.Sign.PASS) {
            return signPass;
        }
        return signIcons[(int)sign];
    }
}
