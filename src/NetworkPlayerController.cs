/*
 * Synchronises one player's health, skin and level between Photon clients and applies the RPCs
 * aimed at that player. The owning client hooks its own health, death, skin and level-up events
 * and pushes them out: health and skin by RPC to others, and level through a room custom property
 * keyed by view id plus a level-up RPC. Remote copies update their progress bar, skin, level label
 * and chat, while damage and reward RPCs act only on the owner. When a new player joins, the owner
 * resends health and skin, because RPCs sent to others before the join never reach the newcomer.
 */
using UnityEngine;
using UnityEngine.UI;
using Velnotia;
using UnityEngine.Assertions;

public class NetworkPlayerController : Photon.PunBehaviour
{
	private static readonly UnityLogger.ILog Log;
	
    private Image _progressBar;
    private PlayerSkinChanger _skinChanger;
    private RpgPlayerController _pc;
    private NetworkPlayerWorldUi _worldUi;
    private string _name;
    
    static NetworkPlayerController()
	{
		Log = UnityLogger.LogManager.GetLogger("NetworkPlayerController");
	}	

    private PlayerSkinChanger SkinChanger
    {
        get
        {
            if (_skinChanger == null)
            {
                _skinChanger = GetComponent<PlayerSkinChanger>();
                if (_skinChanger == null)
                {
                    Log.Err("Skin changer not found");
                }
            }
            
            return _skinChanger;
        }
    }

    private void Awake()
    {
        // _pc is fetched only for the owner, so every use of it must stay behind an isMine check.
        // Awake runs before OnEnable, which needs _pc to subscribe.
        if (photonView.isMine)
        {
            _pc = GetComponent<RpgPlayerController>();
        }
    }

    private void Start()
    {
        if (photonView.isMine)
        {
            BroadcastHealth();
            BroadcastLevel(RpgPlayerController.GetPlayerLevelUgly());
        }
        else
        {
            // Level lives in room properties rather than in an RPC, so a copy created after the
            // owner broadcast still reads the current value here.
            UpdateLevelLabel(PhotonNetwork.room.CustomProperties);
        }
    }

    private void OnEnable()
    {
        if (photonView.isMine)
        {
            _pc.LS.onHealthChanged += BroadcastHealth;
			_pc.LS.onDied += OnDied;
			SkinManager.OnSkinChanged += BroadcastSkin;

			_pc.RPGSYS.OnLevelUp += BroadcastLevel;
			_pc.RPGSYS.OnLevelUp += OnLevelUp;
		}
	}

	private void OnDisable()
    {
        if (photonView.isMine)
        {
			_pc.LS.onHealthChanged -= BroadcastHealth;
			_pc.LS.onDied -= OnDied;
			SkinManager.OnSkinChanged -= BroadcastSkin;

			_pc.RPGSYS.OnLevelUp -= BroadcastLevel;
			_pc.RPGSYS.OnLevelUp -= OnLevelUp;
		}
	}

    private void OnDestroy()
    {
        
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (photonView.isMine)
        {
            BroadcastHealth();
            BroadcastSkin(RpgPlayerController.GetPlayerSkinUgly());
        }
    }

    public void SetProgressBar(Image bar)
    {
        _progressBar = bar;
    }

    public void SetWorldUi(NetworkPlayerWorldUi ui)
    {
        _worldUi = ui;
    }

    public void SetName(string playerName)
    {
        _name = playerName;
        _worldUi.SetName(playerName);
    }

    public void SetLevel(int lvl)
    {
        _worldUi.SetLevel(lvl);
    }

    private string LevelKey
    {
        // Example: view id 1001 gives the key 1001_lvl, so each player has its own room property.
        get { return photonView.viewID + "_lvl"; }
    }

    private void UpdateLevelLabel(ExitGames.Client.Photon.Hashtable properties)
    {
        // Property changes without this player's key are ignored, so other players' updates leave
        // this label alone.
        if (properties.ContainsKey(LevelKey))
        {
            var level = (int) PhotonNetwork.room.CustomProperties[LevelKey];
            _worldUi.SetLevel(level);
        }
    }

    public void SetSkin(int id)
    {
        var skin = SkinManager.GetSkinData(id);
        SkinChanger.ChangeSkin(skin);
    }

    [PunRPC]
    private void PlayerDiedRpc()
    {
        if (!photonView.isMine)
        {
            var spawner = FindObjectOfType<NetworkAnimalSpawner>();
            // On every other client, each mob under the spawner's group drops this player's view
            // id as a target. This needs a spawner in the scene and a MobAi on each child.
            foreach (Transform t in spawner.AnimalGroup)
            {
                var mob = t.GetComponent<MobAi>();
                mob.RemoveTarget(photonView.viewID);
            }
        }
    }

    private void BroadcastHealth()
    {
        photonView.RPC("SetHealthRpc", PhotonTargets.Others, _pc.LS.getHealthLevel());
    }
    
    private void BroadcastSkin(int id)
    {
        photonView.RPC("SetSkinRpc", PhotonTargets.Others, id);
    }

    private void BroadcastLevel(int level)
    {
        var ht = new ExitGames.Client.Photon.Hashtable();
        ht[LevelKey] = level;
        
        // Only the changed key is sent, so other players' level keys in the room are kept.
        PhotonNetwork.room.SetCustomProperties(ht);
    }

    private void OnDied()
    {
        Log.Info("I just died. Ops...");
    }

    private void OnLevelUp(int lvl)
    {
        photonView.RPC("LevelUpRpc", PhotonTargets.Others, lvl);
    }

    [PunRPC]
    private void SetHealthRpc(float percent)
    {
        if (!photonView.isMine)
        {
            // The bar is drawn inverted: a percent of 0.75 gives a fillAmount of 0.25.
            _progressBar.fillAmount = 1 - percent;
        }
    }

    [PunRPC]
    private void SetSkinRpc(int id)
    {
        if (!photonView.isMine)
        {
            SetSkin(id);
            Log.InfoF("Received Skin id {0}", id);
        }
    }

    [PunRPC]
    private void TakeDamageRpc(int dmg)
    {
        if (photonView.isMine)
        {
            _pc.TakeDamage(dmg);
        }
    }

    [PunRPC]
    private void LevelUpRpc(int lvl)
    {
        if (!photonView.isMine)
        {
            SpawnLevelUpPrefab();

            if (ChatController.I != null)
            {
                string thisPlayerLevel = I2.Loc.LocalizationManager.GetTermTranslation("ChatPlayerLvlUpKeyFormatted");
                // The format receives the player name as {0} and the new level as {1}.
                ChatController.I.SystemMessage(string.Format(thisPlayerLevel, _name, lvl));
            }
        }
    }

    [PunRPC]
    private void GiveRewardRpc(int xp, int coins, string questItem, bool getsMeat)
    {
        if (photonView.isMine)
        {
            Log.InfoF("Received reward: {0} xp, {1} coins, {2} item", xp, coins, questItem);
            _pc.RPGSYS.IncXp(xp);
            RpgData.AddCoins(coins);
            // An empty value and the literal none both mean there is no quest item.
            if (!string.IsNullOrEmpty(questItem) && questItem != "none")
            {
                SimpleQuestSystem.Instance.RegisterItem(new ItemName {name = questItem});
            }

            if (getsMeat)
            {
                RpgData.AddMeat(1);
            }
        }
    }

    public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        if (!photonView.isMine)
        {
            UpdateLevelLabel(propertiesThatChanged);
        }
    }

    private void SpawnLevelUpPrefab()
    {
        var go = Instantiate(PrefabManager.LevelUp);
        go.transform.SetParent(transform);
        go.transform.localPosition = Vector3.zero;
    }
}
