// Game's own reference to a dialog by its name, as quests and NPCs store it.
using System;

[Serializable]
public class DialogName
{
    public string name;
}
