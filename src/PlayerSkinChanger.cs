/*
 * Skin changer for the player; at Start it takes Id from the sibling ObjectId, so saved skins are
 * keyed per object.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Velnotia;
using UnityLogger;

public class PlayerSkinChanger : AbstractSkinChanger
{
	private static ILog Log = LogManager.GetLogger("PlayerSkinChanger");

	private void Start()
	{
		Id = GetComponent<ObjectId>().Id;
	}

	private void GiveSkinForPreviewPanther(int skinId)
	{
	}
}
