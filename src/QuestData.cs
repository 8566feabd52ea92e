/*
 * Asset holding item names, NPC names and the ordered quest list that QuestController loads from
 * Resources.
 */
using UnityEngine;
using System.Collections.Generic;

[ System.Serializable]
public class QuestData : ScriptableObject
{
	public List<string>			questItemNames = new List<string>();
	[HideInInspector]
	public List<string>			npcNames = new List<string>();
	[HideInInspector]
	public List<Quest>			quests = new List<Quest>();
}
