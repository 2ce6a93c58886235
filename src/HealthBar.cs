/*
 * Draws health as a row of heart images. Slots beyond the maximum are hidden, slots below the
 * current health show a full heart, and the rest show an empty heart.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {
    public Image[] hearts;
    public Sprite fullHeart;
    public Sprite emptyHeart;

	public void SetHearts(int current, int max) {
        for(int i = 0; i < hearts.Length; ++i) {
            // For example, with current 2 and max 3 on five slots the row is full, full, empty,
            // followed by two hidden slots.
            if(i >= max) {
                hearts[i].gameObject.SetActive(false);
            } else if(i >= current) {
                hearts[i].sprite = emptyHeart;
                hearts[i].gameObject.SetActive(true);
            } else {
                hearts[i].sprite = fullHeart;
                hearts[i].gameObject.SetActive(true);
            }
        }
    }
}
