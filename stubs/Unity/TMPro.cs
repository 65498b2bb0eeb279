// Stand-in for TextMesh Pro: a text component that holds its string.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text { get; set; }
    }
}
