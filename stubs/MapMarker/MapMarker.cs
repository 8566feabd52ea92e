// Stand-in for the minimap asset's MapMarker and MapCanvasController: they hold what is set; a marker's image is made on first use.
using UnityEngine;
using UnityEngine.UI;

public class MapCanvasController : MonoBehaviour
{
    public Transform playerTransform;
}

public class MapMarker : MonoBehaviour
{
    public Sprite markerSprite;
    public float markerSize = 6.5f;
    public bool isActive = true;
    public bool isPermanent;
    public bool isPulsing;

    Image markerImage;

    public Image MarkerImage
    {
        get
        {
            if (markerImage == null)
            {
                var go = new GameObject(name + " marker");
                var map = FindObjectOfType<MapCanvasController>();
                if (map != null)
                {
                    go.transform.SetParent(map.transform);
                }
                markerImage = go.AddComponent<Image>();
                markerImage.sprite = markerSprite;
            }
            return markerImage;
        }
    }

    public void UpdateSprite()
    {
        MarkerImage.sprite = markerSprite;
    }
}
