using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class QuestId
{
    public string id;
}

[System.Serializable]
public class ItemName
{
    public string name;
}

[System.Serializable]
public class QuestItems
{
    /// <summary>
    /// имя итема, по которому собирается ключ счётчика в PlayerPrefs
    /// </summary>
    public ItemName           itemName;         //имя итема, которое хранится в PlayerPrefs
    public Sprite             iconForQuests;    // иконечка чтобы показать что нибудь красивое в окне квеста
    public int                itemNumber;       //количество итемов которые надо собрать
    public string             description;
}

[System.Serializable]
public class QuestUIItem
{
    public UnityEngine.UI.Image    itemsImage; // ссылка на картинку, которая отображается в окне квеста
    public UnityEngine.UI.Text     itemCount;  // количество итемов, которое отображается в окне квеста
    /// <summary>
    /// не используется в показанных методах
    /// </summary>
    public int                     NumberOfKilledMobs; //количество убитых монстров для квеста на убийство 
    public ItemName                itemName; // ссылка на ID итема, для того чтобы можно было ссылаться из кода

    /// <summary>
    /// Fades the icon and count to half alpha to mark the target as met; Refresh sets alpha back to
    /// 1.
    /// </summary>
    public void SetKilledEnough()
    {
        itemsImage.color = new Color(itemsImage.color.r, itemsImage.color.g, itemsImage.color.b, 0.5f);
        itemCount.color = new Color(itemCount.color.r, itemCount.color.g, itemCount.color.b, 0.5f);
    }
    public void Refresh()
    {
        itemsImage.color = new Color(itemsImage.color.r, itemsImage.color.g, itemsImage.color.b, 1f);
        itemCount.color = new Color(itemCount.color.r, itemCount.color.g, itemCount.color.b, 1f);
    }
    public string ItemCountText
    {
        get { return itemCount.text; }
        set { itemCount.text = value; }
    }
}

[System.Serializable]
public partial class Quest 
{
    /// <summary>
    /// Part of the PlayerPrefs keys, so changing it drops saved state and counts.
    /// </summary>
    public string questId; //  ID квеста
    [HideInInspector]
    public NpcName talkTarget; // цель с которой квест начинается или заканчивается
    [HideInInspector]
    public DialogName talkDialog; // окно с текстом, который начинает квест

    [Space(10)]
    [Header("Other settings")] // настройки для квеста: имя, описание, то что пишут когда квест только взят и когда завершен
    public string questName;
    public string questDescription;
    public string questActivatedMessage;
    public string questOverMessage;
    [HideInInspector]
    public NpcName npcName;
    [HideInInspector]
    public DialogName startDialog;
    [HideInInspector]
    public DialogName endDialog;

    [Header("Reward")] // награда за квест
    [Space(10)]
    public int    Experience;
    public int    Coins;

    [HideInInspector]
    public QuestType type = QuestType.QUEST_COLLECT; // тип квеста
    [Space(10)] // здесь список итемов
    [Header("Items to collect - if quest type is COLLECT")] 
    public List<QuestItems> items = new List<QuestItems>();
}
