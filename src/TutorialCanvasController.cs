// Game's own canvas behaviour for the tutorial island.
using UnityEngine;

public class TutorialCanvasController : GameCanvasController
{
    public TutorialCanvasController(UILinkSaver links, RectTransform canvas) : base(links, canvas)
    {
    }
}
