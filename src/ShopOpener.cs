/*
 * On Start, finds a Button on this GameObject and, if one exists, subscribes a listener to its
 * onClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopOpener : MonoBehaviour
{
    void Start()
    {
        var Btn = GetComponent<Button>();
        if(Btn != null) {
            Btn.onClick.AddListener(() => {                
            });          
        }
    }
}
