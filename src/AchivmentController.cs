/*
 * Fills one shared achievement detail panel from a BadgeData. Awake publishes the component
 * through the static Instance field, and SetDescription sets the localized title and description,
 * the reward numbers and the badge sprite. The unlocked marker is shown only when isOpened is
 * true.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class AchivmentController : MonoBehaviour
{
    public static AchivmentController Instance;
    public Text Title;
    public Text Description;
    public Text RewardXp;
    public Text RewardCoins;
    public Text  DoneOrNot;
    public GameObject DoneOrNotRoot;
    public Image Image;
    
    void Awake()
    {
        Instance = this;
    }

    public void SetDescription(BadgeData data, bool isOpened)
    {
        Title.GetComponent<Localize>().SetTerm(data.titleKey);
        Description.GetComponent<Localize>().SetTerm(data.descriptionKey);

        if (isOpened)
        {
            DoneOrNotRoot.SetActive(true);
            DoneOrNot.GetComponent<Localize>().SetTerm("UnlockedKey");
        }
        else
        {
            DoneOrNotRoot.SetActive(false);
        }
        RewardXp.text = data.experiance+string.Empty;
        RewardCoins.text = data.coins+string.Empty;
        Image.sprite = data.image;
        // Image.color is a struct, so the alpha is changed on a local copy and written back; alpha
        // 1 makes the sprite fully opaque.
        Color col = Image.color;
        col.a = 1f;
        Image.color = col;
    }
}
