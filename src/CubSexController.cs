using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the boy or girl sign of a cub on the first Image of this object or its children.
/// </summary>
public class CubSexController : MonoBehaviour
{
    public Sprite boy;
    public Sprite girl;

    public void SetImage(bool isBoy)
    {
        GetComponentInChildren<Image>().sprite = isBoy ? boy : girl;
    }
}
