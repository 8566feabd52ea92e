// Game's own canvas behaviour for the other locations (downloaded and multiplayer scenes).
using UnityEngine;

public class WinterfellCanvasController : GameCanvasController
{
    public WinterfellCanvasController(UILinkSaver links, RectTransform canvas) : base(links, canvas)
    {
    }
}
