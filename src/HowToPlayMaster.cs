/*
 * Pages through a tutorial in which at most one page object is active. Show resets to the first
 * page, GoToPage jumps to a given index, and Hide, which also runs at start, deactivates every
 * page.
 */
using UnityEngine;

public class HowToPlayMaster : MonoBehaviour {
    public GameObject[] pages;
    int pageIndex;

	void Start() {
        Hide();
	}

    public void Hide() {
        for(int i = 0; i < pages.Length; ++i) {
            pages[i].SetActive(false);
        }
    }

    public void Show() {
        pageIndex = 0;
        // Requires the pages array to hold at least one page.
        pages[0].SetActive(true);
        for(int i = 1; i < pages.Length; ++i) {
            pages[i].SetActive(false);
        }
    }

    public void GoToPage(int index) {
        // An index outside the array leaves every page hidden instead of failing.
        pageIndex = index;
        for(int i = 0; i < pages.Length; ++i) {
            pages[i].SetActive(i == pageIndex);
        }
    }
}
