// Game's own cap on the length of the Text beside it, ending a cut text with an ellipsis.
using UnityEngine;
using UnityEngine.UI;

public class TextSizeLimit : MonoBehaviour
{
    private const string Ellipsis = "...";

    public void ApplyLimit(int limit)
    {
        var label = GetComponent<Text>();
        if (label.text != null && label.text.Length > limit)
        {
            label.text = label.text.Substring(0, Mathf.Max(0, limit - Ellipsis.Length)) + Ellipsis;
        }
    }
}
