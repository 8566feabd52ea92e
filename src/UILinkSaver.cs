// Game's own holder of the canvas parts that the canvas controllers switch and fill.
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UILinkSaver : MonoBehaviour
{
    public GameObject InfoLabelPrefab;
    public Text PlayerName;
    public GameObject FadePanel;
    public Localize ActionHint;
    public GameObject[] GameHud;
    public GameObject PreviewHud;
    public GameObject InteractionHud;
    public GameObject FeedHud;
    public GameObject LevelRequired;
}
