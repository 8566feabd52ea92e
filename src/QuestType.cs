public partial class Quest
{
    /// <summary>
    /// COLLECT quests count items; TALK quests end at talkTarget.
    /// </summary>
    public enum QuestType
    {
        QUEST_COLLECT,
        TALK
    }
}
