// Game's own scene hub for UI actions: menus' preview objects, joystick, running, ads, previews,
// home building, drinking, grabbing and travel.
using System;
using CnControls;
using I2.Loc;
using UnityEngine;

namespace Velnotia
{
    public class GeneralActions : MonoBehaviour
    {
        public const string NoManaTerm = "NoManaKey";

        public static GeneralActions Instance;

        public OverlayStoreButtonsController Camera2Animals;
        public OverlayStoreButtonsController TabsActivator;
        public GameObject SharedCubMenuGO;
        public GameObject PlayerMenuGO;
        public SimpleJoystick Joystick;

        public int VideoCoinsReward = 100;
        public int VideoMeatReward = 5;

        private int _interstitialRequests;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Switches between walking and running, on the animal and in its RPG state together.
        /// </summary>
        public void ToggleRunningState()
        {
            var player = RpgPlayerController.Instance;
            if (player == null)
            {
                return;
            }

            player.BEHAVIOR.ToggleRun();
            player.RPGSYS.IsRunning = !player.RPGSYS.IsRunning;
        }

        public void SetJoystick(bool state)
        {
            if (Joystick == null)
            {
                return;
            }

            // Cleared first so a held direction doesn't stay after hiding.
            Joystick.ClearInput();
            Joystick.gameObject.SetActive(state);
        }

        public void ShowAds()
        {
            if (AdsController.Instance != null && RpgData.IsAllowedToShowAds
                && AdsController.Instance.IsInterstitialAdsAvailable())
            {
                AdsController.Instance.ShowInterstitial();
            }
        }

        public void ShowVideoAds()
        {
            if (AdsController.Instance != null)
            {
                AdsController.Instance.ShowRewardedVideo();
            }
        }

        /// <summary>
        /// Every second request shows an interstitial.
        /// </summary>
        public void ShowInterstitialAdsOnSecondTime()
        {
            _interstitialRequests++;
            if (_interstitialRequests % 2 == 0)
            {
                ShowAds();
            }
        }

        /// <summary>
        /// A death that will offer a video to come back shows no interstitial on top of it.
        /// </summary>
        public void ShowAdsAfterDied(bool askForVideoAds)
        {
            if (!askForVideoAds)
            {
                ShowAds();
            }
        }

        public void ShowWatchVideoForFood()
        {
            if (AdsController.Instance != null)
            {
                AdsController.Instance.ShowAdsAndReward(VideoMeatReward, AdsController.Reward.MEAT);
            }
        }

        public void ShowWatchVideoForMoney()
        {
            if (AdsController.Instance != null)
            {
                AdsController.Instance.ShowAdsAndReward(VideoCoinsReward, AdsController.Reward.COINS);
            }
        }

        public void PreviewLove(bool state)
        {
            if (MakeLoveController.Instance != null)
            {
                MakeLoveController.Instance.ShowLove(state);
            }
            SetPreviewMode(state);
        }

        public void PreviewHomeElement()
        {
            BuyableObjectsController.Instance.PreviewCurrentObject();
            SetPreviewMode(true);
        }

        public void ClosePreview()
        {
            BuyableObjectsController.Instance.ClosePreview();
            SetPreviewMode(false);
        }

        public void BuyHomeElement()
        {
            BuyableObjectsController.Instance.BuyCurrentObject();
        }

        /// <summary>
        /// Drinking restores what the player's stats give for it.
        /// </summary>
        public void CompleteDrinkWater()
        {
            if (RpgPlayerController.Instance != null)
            {
                RpgPlayerController.Instance.DrinkWater();
            }
        }

        /// <summary>
        /// Leaves for the start island, where the game goes on once the tutorial is over and the
        /// family spawns with the player.
        /// </summary>
        public void TakeToDesertWithFamily(bool isTutorialOver)
        {
            if (isTutorialOver && !RpgData.IsGameTutorialEnded)
            {
                RpgData.IsGameTutorialEnded = true;
            }
            if (CanvasController.Instance != null)
            {
                CanvasController.Instance.SetFadeInOut(true);
            }
            LoadingSceneController.LoadScene(GameController.MainSceneName);
        }

        public void PlyerGrabTheVictim()
        {
            if (RpgPlayerController.Instance != null)
            {
                RpgPlayerController.Instance.GrabTheVictim();
            }
        }

        /// <summary>
        /// Shows the shared menu cub as the given cub: its id drives the skin the menu copy wears.
        /// </summary>
        public void ShowCubInViewWindow(int cubId)
        {
            string id = cubId.ToString();
            var holder = SharedCubMenuGO.GetComponent<CubIdHolder>();
            if (holder != null)
            {
                holder.Id = id;
            }
            var skinChanger = SharedCubMenuGO.GetComponent<AbstractSkinChanger>();
            if (skinChanger != null)
            {
                skinChanger.Id = id;
            }

            if (Camera2Animals != null)
            {
                Camera2Animals.gameObject.SetActive(true);
                int index = Array.IndexOf(Camera2Animals.overlays, SharedCubMenuGO);
                if (index >= 0)
                {
                    Camera2Animals.SetActiveOverlay(index);
                }
            }
            SharedCubMenuGO.SetActive(true);
        }

        /// <summary>
        /// Points the skin manager at the player: the menu copy previews, the player in game wears.
        /// </summary>
        public void SkinManagerSetPlayer()
        {
            if (SkinManager.Instance == null || RpgPlayerController.Instance == null)
            {
                return;
            }

            var gameChanger = RpgPlayerController.Instance.GetComponent<AbstractSkinChanger>();
            SkinManager.Instance.GameSkinChanger = gameChanger;
            if (PlayerMenuGO != null)
            {
                var menuChanger = PlayerMenuGO.GetComponent<AbstractSkinChanger>();
                SkinManager.Instance.MenuSkinChanger = menuChanger;
                if (menuChanger != null && gameChanger != null)
                {
                    menuChanger.ChangeSkin(SkinManager.GetLastSkinById(gameChanger.Id));
                }
            }
        }

        public void InfoNoMana()
        {
            if (CanvasController.Instance != null)
            {
                CanvasController.Instance.SpawnInfoLabel(ScriptLocalization.Get(NoManaTerm));
            }
        }

        private void SetPreviewMode(bool state)
        {
            SetJoystick(!state);
            if (CanvasController.Instance != null)
            {
                CanvasController.Instance.SetPreviewMode(state);
            }
        }
    }
}
