/*
 * Holds one chat row's icon, author and text widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMsg : MonoBehaviour
{
    public Image icon;
    public Text authorName;
    public Text msgText;
}
