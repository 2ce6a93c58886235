// Stand-in for the TextMeshPro package (not the package): a UI text whose string the host prints.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}
