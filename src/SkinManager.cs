/*
 * Selects, previews, buys and saves skins. Ownership and the last chosen skin are kept in
 * ObscuredPrefs under keys suffixed with the skin changer's Id: a semicolon-separated list of
 * owned skin ids and one int for the current skin. ChangeSkin previews any skin on MenuSkinChanger
 * but only applies and saves it when it is owned or free; otherwise it shows the price. BuySkin
 * then spends coins on the last selected skin. Instance is a singleton, and a duplicate removes
 * its own component in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Velnotia;
using Assets.Scripts;
using UnityLogger;

public class SkinManager : MonoBehaviour
{

	public static SkinManager Instance;

    public static System.Action<int> OnSkinChanged;

	private static readonly ILog Log = LogManager.GetLogger("SkinManager");

	public AbstractSkinChanger MenuSkinChanger;
	public AbstractSkinChanger GameSkinChanger;
    
	private SkinData selectedSkinData;

	private const string skin_prefix = "velnotia_skin_";
	private const string skin_storage_prefix = "velnotia_skins_storage_";

	private void Awake()
	{
		// Destroy(this) removes only this component, not its GameObject.
		if (Instance != null && Instance != this)
		{
			Debug.LogFormat("[{0}] : copy was deleted", name);
			Destroy(this);
			return;
		}

		Instance = this;
	}


	private void Start()
	{
		// GameSkinChanger is taken from the player at Start, overwriting any inspector value;
		// MenuSkinChanger keeps its assigned value.
		GameSkinChanger = RpgPlayerController.Instance.GetComponent<AbstractSkinChanger>();
		SetStateSkinPrice(false);
	}

	public void ChangeSkin(int index, bool isChangeInGame)
	{
		if (index < 0 || index >= SkinsConfig.SkinsData.Count)
		{
			Log.InfoF("Index {0} is out of bounds", index);
			return;
		}

		selectedSkinData = SkinsConfig.SkinsData[index];

		
		// Ownership is checked against GameSkinChanger.Id even for the menu preview. For example,
		// an unowned skin priced 100 shows its price, while a price of 0 or less applies at once.
		if (!IsInStorage(GameSkinChanger.Id, selectedSkinData.skinId) && selectedSkinData.price > 0)
		{
			SetStateSkinPrice(true);
			SetPriceForSkin(selectedSkinData.price);
		}
		else
		{
			SetStateSkinPrice(false);
			// Saved as the last skin even when isChangeInGame is false, so GetLastSkinById returns
			// it later.
			SetLastSkinById(GameSkinChanger.Id, selectedSkinData.skinId);
			if(isChangeInGame)
			{
				GameSkinChanger.ChangeSkin(selectedSkinData);

                Extensions.TryInvoke(OnSkinChanged, selectedSkinData.skinId);
			}
		}
		// The menu preview runs in both branches, so unowned skins can be seen before purchase.
		MenuSkinChanger.ChangeSkin(selectedSkinData);
	}

	public void OnModifyWindowClose()
	{
		// Restores the selection to the skin the game changer wears; if that data isn't in
		// SkinsConfig, IndexOf gives -1 and ChangeSkin logs and returns.
		ChangeSkin(SkinsConfig.SkinsData.IndexOf(GameSkinChanger.CurrentSkinData), true);
	}

	public void BuySkin(bool isChangeInGame)
	{
		// Uses selectedSkinData from an earlier ChangeSkin. An exact balance is enough: 100 coins
		// buys a skin priced 100.
		if (RpgData.CoinsAmount - selectedSkinData.price >= 0)
		{

			MenuSkinChanger.ChangeSkin(selectedSkinData);

			// SaveSkin both makes the skin the last used one and adds it to the owned list.
			SaveSkin(GameSkinChanger.Id, selectedSkinData);

			if (isChangeInGame)
			{
				GameSkinChanger.ChangeSkin(selectedSkinData);
			}

			// Purchases made on the shared cub menu object are reported apart from player skin
			// purchases.
			if (MenuSkinChanger.gameObject == GeneralActions.Instance.SharedCubMenuGO)
			{
				AnalyticsController.PurchaseSkinsCub(selectedSkinData.skinId);
			}
			else
			{
				AnalyticsController.PurchaseSkins(selectedSkinData.skinId);
			}

			SetStateSkinPrice(false);
			// Coins are deducted only after the skin is saved and applied.
			RpgData.ReduceCoins(selectedSkinData.price);
		}
		else
		{
			if (OutOfMoneyUIController.I != null)
				OutOfMoneyUIController.I.Open();
		}
	}

	/// <summary>
	/// True when GameSkinChanger's object has no RpgPlayerController.
	/// </summary>
	public bool IsCubAndInstantiated()
	{
		RpgPlayerController playerController = GameSkinChanger.gameObject.GetComponent<RpgPlayerController>();
		return playerController == null;
	}

	private void SetStateSkinPrice(bool state)
	{
		if (CharacterWindowUIController.Instance != null)
			CharacterWindowUIController.Instance.SetStateSkinPrice(state);

		if (CubSkinChangerUIController.Instance != null)
			CubSkinChangerUIController.Instance.SetStateSkinPrice(state);
	}

	private void SetPriceForSkin(int price)
	{
		if (CharacterWindowUIController.Instance != null)
			CharacterWindowUIController.Instance.SetPriceForSkin(price);

		if (CubSkinChangerUIController.Instance != null)
			CubSkinChangerUIController.Instance.SetPriceForSkin(price);
	}

	/// <summary>
	/// Picks uniformly among the skins not yet owned for this id and adds one to storage without
	/// making it current; does nothing when every skin is owned.
	/// </summary>
	public static void GiveFreeRandomSkin(string id)
	{
		List<int> notFoundedSkins = new List<int>();

		List<SkinData> skins = SkinsConfig.SkinsData;
		foreach (var data in skins)
		{
			if (!IsInStorage(id, data.skinId))
				notFoundedSkins.Add(data.skinId);
		}

		if (notFoundedSkins.Count == 0)
			return;

		int randomSkinId = notFoundedSkins[Random.Range(0, notFoundedSkins.Count)];

		AddToStorage(id, randomSkinId);
	}

	private static void SaveSkin(string id, SkinData data)
	{
		string skinKey = skin_prefix + id;
		ObscuredPrefs.SetInt(skinKey, data.skinId);

		AddToStorage(id, data.skinId);
	}

	private static void AddToStorage(string id, int skinId)
	{
		string keyStorage = skin_storage_prefix + id;
		string val = ObscuredPrefs.GetString(keyStorage, string.Empty);

		// Each skin id is stored at most once. For example, '3;7;' plus 7 stays unchanged, while
		// plus 9 it becomes '3;7;9;'.
		if (IsInStorage(id, skinId))
			return;

		val += skinId + ";";

		ObscuredPrefs.SetString(keyStorage, val);
	}

	private static bool IsInStorage(string id, int skindId)
	{
		string keyStorage = skin_storage_prefix + id;
		string storage = ObscuredPrefs.GetString(keyStorage, string.Empty);
		// The trailing separator leaves an empty last item, which TryParse rejects; an empty
		// storage string matches nothing.
		string[] items = storage.Split(';');
		for (int i = 0; i < items.Length; i++)
		{
			int val;
			if (!int.TryParse(items[i], out val))
				continue;

			if (val == skindId)
				return true;
		}

		return false;
	}

	public static void SetLastSkinById(string id, int skinId)
	{
		string key = skin_prefix + id;
		ObscuredPrefs.SetInt(key, skinId);
	}

	public static SkinData GetLastSkinById(string id)
	{
		string key = skin_prefix + id;
		// With no saved key this falls back to skin id 0; if no config entry has that id,
		// GetSkinData returns null, which AbstractSkinChanger.ChangeSkin logs and ignores.
		int skindId = ObscuredPrefs.GetInt(key, 0);
		return GetSkinData(skindId);
	}

	public static SkinData GetSkinData(int skinId)
	{
		// Linear scan in which the first entry with a matching skinId wins.
		for (int i = 0; i < SkinsConfig.SkinsData.Count; i++)
		{
			if (SkinsConfig.SkinsData[i].skinId == skinId)
			{
				return SkinsConfig.SkinsData[i];
			}
		}

		Log.InfoF("No skinData with id {0}", skinId);
		return null;
	}
}
