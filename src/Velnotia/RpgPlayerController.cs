/*
 * Controls the locally owned player creature: Awake registers it as the static Instance and caches
 * sibling components, while a remote multiplayer copy only turns off its camera and skips all
 * later setup and per-frame work. Update regenerates health and energy after a delay and drains
 * energy while running; FixedUpdate picks the nearest living mob in hit range, feeds the enemy
 * health bar and passes one-shot action flags, set by public methods such as Eat or Roar, to
 * PlayerInput before clearing them. Attack handlers turn stats, crits and stealth into damage on
 * that mob, and events subscribed in OnEnable push health, mana, XP and level to UI singletons.
 */
using Velnotia.SimEngine;
using Assets.Scripts.Input;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityLogger;

namespace Velnotia
{

    [SelectionBase]
    public class RpgPlayerController : Photon.MonoBehaviour
    {
        #region Constants

        public const float DestroyLableTime = 4;

        #endregion


        #region Static fields

        private static UnityLogger.ILog Log = LogManager.GetLogger("RpgPlayerController");
        /// <summary>
        /// Nothing sets this, so it stays false.
        /// </summary>
        private static bool IsBrawl;

        /// <summary>
        /// Set in Awake only by the local player, in single player or when the photonView is ours,
        /// so remote copies never overwrite it.
        /// </summary>
        public static RpgPlayerController Instance;

        #endregion


        #region Inspector fields


        [Header("Family")]
        [Space(10)]
        public FamilyPointStats FamilyPoint;

        [Header("Grab The In the mouth")]
        [Space(10)]
        		public Transform MouthParent;

        #endregion


        #region Fields

        /// <summary>
        /// Raised by ManaLevelChanged with the new mana value after every AddMana or ReduceMana
        /// call, even when clamping left the value unchanged.
        /// </summary>
        public Action<int> OnManaLevelChanged;

        private float _angleCorection = 30;
        /// <summary>
        /// Flips after each game over, so deaths alternate between restarting with an ad prompt and
        /// restarting without one.
        /// </summary>
        private bool _askForVideoAds = true;

        [HideInInspector]
        public IGrabbable GrabTheVictimGO = null;
        /// <summary>
        /// One-shot requests set by the public action methods and consumed at the end of
        /// CheckFixedUpdate; _grab is the exception, held true by GrabTheVictimWithDelay for the
        /// whole grab delay.
        /// </summary>
        private bool _layDown;
        private bool _eat;
        private bool _grab;
        private bool _endEat;
        private bool _sleep;
        private bool _roar;
        private bool _paused;
        private bool _isRunningAnimationPlaying;
        /// <summary>
        /// Seconds left before regeneration resumes; exactly 0 means health and energy are
        /// regenerating.
        /// </summary>
        private float _restoreTimer;
        /// <summary>
        /// Accumulators carry the fractional part of per-frame regeneration or drain, so integer
        /// points still change at fractional rates: at 2 points per second and 60 fps each frame
        /// adds about 0.033, and one point is applied roughly every 30 frames.
        /// </summary>
        private float _hpAccum;
        private float _manaAccum;
        private float _manaAccumRunning;

        private Animator _animator;
        private List<UnityEngine.GameObject> _closeTargets = new List<UnityEngine.GameObject>();
        private List<PetAi> _pets = new List<PetAi>();

        /// <summary>
        /// Kept between 0 and MaxMana by the clamps in AddMana and ReduceMana; Start fills it to
        /// the maximum.
        /// </summary>
        private int _mana;
        private bool _miss;
        private bool _isAlive = true;
        /// <summary>
        /// Current mob target, refreshed every fixed step unless the target is pounced.
        /// </summary>
        private MobAi _nearest;
        /// <summary>
        /// Cached between AttackOtherPlayers calls so a player still in range is hit again without
        /// rescanning.
        /// </summary>
        private NetworkPlayerController _nearestPlayer;
        private bool _canSpawnNoManaLabel = true;
        /// <summary>
        /// Set in Awake from the active scene name; at home or in the tutorial ReduceMana does
        /// nothing, and at home targeting and running drain are skipped too.
        /// </summary>
        private bool _isAtHome = false;
        private bool _isMoving = false;
        private bool _isTutorial = false;
        private Quaternion _targetRotationToCorpse = Quaternion.identity;
        private bool _isRotateToCorpse = false;

        #endregion
        #region Properties
        public bool IsGrabbing { get; private set; }
        public LiveSystem LS { get; private set; }
        public PlayerInput BEHAVIOR { get; private set; }
        public Stats STATS { get; private set; }
        public RpgSystem RPGSYS { get; private set; }
        public List<UnityEngine.GameObject> CloseTargets { get { return _closeTargets; } }

        /// <summary>
        /// False in single player; true only for a copy owned by another client in a multiplayer
        /// scene.
        /// </summary>
        private bool NotMine
        {
            get { return LoadingSceneController.IsMultiplayerScene && !photonView.isMine; }
        }

        #endregion


        private void OnDrawGizmos()
        {
        }

        /// <summary>
        /// Relies on Awake having cached LS and RPGSYS; a remote copy returns from Awake before
        /// caching them, so it must return here too. GameController.Instance must already exist.
        /// </summary>
        void OnEnable()
        {
            if (LoadingSceneController.IsMultiplayerScene && !photonView.isMine) return;

            LS.onHealthChanged += UpdateHealthData;
            LS.onDied += OnPlayerDied;
            RPGSYS.onXpChanged += UpdatePlayerXp;
            RPGSYS.OnLevelUp += OnLvlUp;
            RPGSYS.onStatsChanged += UpdateHealthData;
            RPGSYS.onStatsChanged += UpdateManaData;
            GameController.Instance.OnResumed += OnResumed;
            GameController.Instance.OnPaused += OnPaused;
        }

        void OnDisable()
        {
            // The photonView null check lets this run during teardown; otherwise it removes
            // exactly the handlers OnEnable added.
            if (LoadingSceneController.IsMultiplayerScene && (photonView != null && !photonView.isMine)) return;

            LS.onHealthChanged -= UpdateHealthData;
            LS.onDied -= OnPlayerDied;
            RPGSYS.onXpChanged -= UpdatePlayerXp;
            RPGSYS.OnLevelUp -= OnLvlUp;
            RPGSYS.onStatsChanged -= UpdateHealthData;
            RPGSYS.onStatsChanged -= UpdateManaData;
            GameController.Instance.OnResumed -= OnResumed;
            GameController.Instance.OnPaused -= OnPaused;
        }

        void Awake()
        {
            if (LoadingSceneController.IsMultiplayerScene)
            {
                if (photonView.isMine) Instance = this;
                else
                {
                    // Passing true includes inactive children; only the local player's camera
                    // stays active.
                    var cam = GetComponentInChildren<Camera>(true);
                    cam.gameObject.SetActive(false);
                    return;
                }
            }
            else Instance = this;

            BEHAVIOR = GetComponent<PlayerInput>();
            LS = GetComponent<PlayerLiveSystem>();
            STATS = GetComponent<Stats>();
            RPGSYS = GetComponent<RpgSystem>();
            _animator = GetComponent<Animator>();

            // Both flags change game rules later: no energy use at home or in the tutorial, and no
            // targeting or running drain at home.
            _isAtHome = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "HomeSceneIsland";
            _isTutorial = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "TutorialSceneIsland";
        }

        void Start()
        {
            // Remote copies skip setup as they skipped Awake; their state comes over the network.
            if (NotMine) return;

            // Mana starts full; the UI refresh calls that follow need
            // PlayerBarUIController.Instance to exist for UpdateManaData.
            _mana = MaxMana();
            UpdateManaData();
            UpdatePlayerLvl(RPGSYS.CurrentLevel);
            UpdatePlayerXp();

            FindPets();

            // Moves the player to the scene's PlayerPosMarker, which must exist or
            // FindObjectOfType returns null and the call throws.
            SetInitialPosition();

            UpdateHealthData();

            if(!LoadingSceneController.IsMultiplayerScene || (LoadingSceneController.IsMultiplayerScene && photonView.isMine)) SetupTransforms();

            // Restores the last skin saved for this object's id.
            string currentObjId = GetComponent<ObjectId>().Id;
            GetComponent<PlayerSkinChanger>().ChangeSkin(SkinManager.GetLastSkinById(currentObjId));
        }

        /// <summary>
        /// Points the map marker and the follow camera at this player; a missing one is only
        /// logged.
        /// </summary>
        private void SetupTransforms()
        {
            var map = FindObjectOfType<MapCanvasController>();
            if (map != null) map.playerTransform = this.transform;
            else Log.Err("Map not found");

            var camera = FindObjectOfType<Velnotia.SimEngine.SmoothFollow>();
            if (camera != null) camera.target = this.transform;
            else Log.Err("Camera follow not found");
        }

        /// <summary>
        /// Taking a hit restarts the regeneration delay, so health and energy stop recovering for
        /// RestoreStatsDelay seconds.
        /// </summary>
        public void TakeDamage(int dmg)
        {
            LS.takeDamage(dmg);
            ResetRestoreTimer();
        }

        /// <summary>
        /// Sends the raw attack value, with no crit, to the other clients over RPC and shows the
        /// damage label locally.
        /// </summary>
        private void AttackPlayer()
        {
            int attack = GetCurrentAttack();

            _nearestPlayer.GetComponent<PhotonView>().RPC("TakeDamageRpc", PhotonTargets.Others, attack);

            RpgUtils.SpawnDamageLabelTMPro(_nearestPlayer.gameObject, PrefabManager.DamageLabel, attack);
        }

        /// <summary>
        /// First retries the cached player if still within hit distance and angle; otherwise it
        /// scans every NetworkPlayerController, skips its own object and keeps the smallest
        /// distance, so players at 5 and 3 units give the one at 3, then faces it and attacks only
        /// if it is in range.
        /// </summary>
        void AttackOtherPlayers()
        {
            if (_nearestPlayer != null)
            {
                LookAtPos(_nearestPlayer.gameObject.transform.position);
                var combatData = RpgUtils.GetCombatData(gameObject, _nearestPlayer.gameObject, STATS.hitDistance, STATS.hitAngle);
                if (combatData.CanAttack)
                {
                    AttackPlayer();
                    return;
                }
            }

            _nearestPlayer = null;

            var allplayers = GameObject.FindObjectsOfType<NetworkPlayerController>();
            if (allplayers.Length == 0) return;

            int minIndex = -1;
            float minDist = float.MaxValue;
            for (int i = 0; i < allplayers.Length; i++)
            {
                if (allplayers[i].gameObject == gameObject) continue;

                var curDist = Vector3.Distance(transform.position, allplayers[i].transform.position);
                if (curDist < minDist)
                {
                    minDist = curDist;
                    minIndex = i;
                }
            }

            if (minIndex < 0) return;

            _nearestPlayer = allplayers[minIndex];

            LookAtPos(_nearestPlayer.gameObject.transform.position);
            var combatData2 = RpgUtils.GetCombatData(gameObject, _nearestPlayer.gameObject, STATS.hitDistance, STATS.hitAngle);
            if (combatData2.CanAttack)
            {
                AttackPlayer();
            }
        }

        void Update()
        {
            CheckUpdate();
        }

        void FixedUpdate()
        {
            CheckFixedUpdate();
        }

        /// <summary>
        /// Base energy plus a bonus per spent mana point; with a base of 100, 3 points and 10 per
        /// point the result is 130.
        /// </summary>
        public int MaxMana()
        {
            return PlayerConfig.MaxEnergy + RPGSYS.ManaPts * PlayerConfig.EnergyPerPoint;
        }

        public int CurrentMana()
        {
            return _mana;
        }

        /// <summary>
        /// Ignored while dead; anything above MaxMana is dropped, so adding 50 at 120 of 130 leaves
        /// 130.
        /// </summary>
        public void AddMana(int amount)
        {
            if (LS.isDead()) return;

            _mana += amount;

            var maxMana = MaxMana();
            if (_mana > maxMana) _mana = maxMana;

            ManaLevelChanged();
        }

        public void ReduceMana(int amount)
        {
            if (_isAtHome || _isTutorial) return;

            _mana -= amount;
            if (_mana < 0) _mana = 0;

            ManaLevelChanged();
        }

        /// <summary>
        /// True when the cost equals the current mana, for example 5 of 5.
        /// </summary>
        public bool HasEnoughMana(int amount)
        {
            return (_mana - amount) >= 0;
        }

        public void ManaLevelChanged()
        {
            UpdateManaData();

            if (OnManaLevelChanged != null)
            {
                OnManaLevelChanged(_mana);
            }
        }

        /// <summary>
        /// Base attack, truncated to int, plus a flat bonus once the statue home item is unlocked,
        /// plus the attack points times their per-point value.
        /// </summary>
        public int GetCurrentAttack()
        {
            var masterCheeBonus = RpgData.IsHomeElementUnlocked(HomeItemType.ISLAND_STATUE_OF_MASTER_CHEE) ? PlayerConfig.MasterCheeAttackInc : 0;

            return (int)STATS.attack + masterCheeBonus + RPGSYS.AttackPts * PlayerConfig.AttackPerPoint;
        }

        public int GetCurrentCrit()
        {
            return (int)STATS.critPercents;
        }

        public void LoadMenu()
        {
            LoadingSceneController.LoadScene("StartSceneIsland");
        }

        public void PlaySound(string soundKey)
        {
            GlobalAudioManager.PlaySound(soundKey);
        }

        public void StopSound(string soundKey)
        {
            GlobalAudioManager.StopSound(soundKey);
        }

        /// <summary>
        /// Needs both the running mode in RpgSystem and stick movement from the latest fixed step.
        /// </summary>
        public bool IsRunning()
        {
            return RPGSYS.IsRunning && _isMoving;
        }

        public bool IsMoving { get { return _isMoving; } }

        /// <summary>
        /// Setting _isAlive lets CheckFixedUpdate run again, since it stops once death has been
        /// detected.
        /// </summary>
        public void Ressurect(bool fullHP = false)
        {
            _isAlive = true;
            BEHAVIOR.Ressurect();
            GeneralActions.Instance.SetJoystick(true);

            LS.Resurrect(fullHP);
        }

        public void SetInitialPosition()
        {
            var spawnMarker = FindObjectOfType<PlayerPosMarker>().transform;
            transform.position = spawnMarker.position;
            transform.rotation = spawnMarker.rotation;
        }

        /// <summary>
        /// Negative dot between the other's forward and the vector from it to the player means the
        /// player is on its back side; exactly beside counts as not behind.
        /// </summary>
        bool IsPlayerBehind(Transform other)
        {
            Vector3 toPlayer = transform.position - other.position;
            float dot = Vector3.Dot(other.transform.forward, toPlayer);

            return dot < 0;
        }

        /// <summary>
        /// Angle between the other's backward direction and the direction to the player: 0 is
        /// directly behind and 180 directly in front.
        /// </summary>
        float GetAngleBehind(Transform other)
        {
            Vector3 direction = -other.forward;
            Vector3 toPlayer = transform.position - other.position;
            float result = Mathf.Abs(Vector3.Angle(direction, toPlayer));
            return result;
        }

        /// <summary>
        /// ShowAdsAfterDied in OnPlayerDied reads the flag before this three-second wait, so both
        /// see the same value before it flips.
        /// </summary>
        IEnumerator ShowGameOverScreen()
        {
            yield return new WaitForSeconds(3);
            if (_askForVideoAds)
                GameController.Instance.RestartGameAndAskForAdsWatching();
            else
                GameController.Instance.RestartGame();

            _askForVideoAds = !_askForVideoAds;
        }

        void SpawnLevelUpPrefab()
        {
            var levelup = Instantiate(PrefabManager.LevelUp);
            levelup.transform.SetParent(transform);
            levelup.transform.localPosition = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Copies the player's height into the target so LookAt only turns around the vertical
        /// axis.
        /// </summary>
        public void LookAtPos(Vector3 position)
        {
            Vector3 mPos = position;
            mPos.y = transform.position.y;
            transform.LookAt(mPos);
        }

        void CheckLookAt()
        {
            if (_nearest != null)
            {
                LookAtPos(_nearest.gameObject.transform.position);
            }
        }

        public void ResetRestoreTimer()
        {
            _restoreTimer = PlayerConfig.RestoreStatsDelay;
        }

        IEnumerator ResetLabelDelay()
        {
            yield return new WaitForSeconds(3);
            _canSpawnNoManaLabel = true;
        }


        /// <summary>
        /// Returns the closest living MobAi among colliders in the sphere, or null if none; the
        /// first living mob found sets the starting minimum distance.
        /// </summary>
        MobAi GetNearestObject(float radius)
        {
            Collider[] objects = Physics.OverlapSphere(transform.position, radius);
            MobAi targetEnemy = null;
            float minDistance = 0;
            foreach (var obj in objects)
            {

                var mobAi = obj.GetComponent<MobAi>();
                if (mobAi != null && !mobAi.LS.isDead())
                {
                    if (targetEnemy == null)
                    {
                        targetEnemy = mobAi;
                        minDistance = Vector3.Distance(transform.position, targetEnemy.transform.position);
                    }
                    else
                    {
                        var dist = Vector3.Distance(transform.position, obj.transform.position);
                        if (dist < minDistance)
                        {
                            minDistance = dist;
                            targetEnemy = mobAi;
                        }
                    }
                }
            }

            return targetEnemy;
        }

        #region events
        void OnResumed()
        {
            _paused = false;
            _animator.speed = 1;
        }

        /// <summary>
        /// Freezing the animator pairs with the early returns in CheckUpdate and CheckFixedUpdate,
        /// which skip all logic while paused.
        /// </summary>
        void OnPaused()
        {
            _paused = true;
            _animator.speed = 0;
        }

        /// <summary>
        /// Each frame moves 8 times deltaTime of the remaining rotation, about 13 percent at 60
        /// fps, so the turn eases in until EndEat clears the flag.
        /// </summary>
        void RotateToCorpse()
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotationToCorpse, 8f * Time.deltaTime);
        }

        /// <summary>
        /// Pets eat too; a grabbed cub returns early so the player does not turn to it, while any
        /// other victim makes the player turn toward its body.
        /// </summary>
        public void Eat()
        {
            _eat = true;
            EatPets();
            if (GrabTheVictimGO != null)
            {
                if (GrabTheVictimGO.GetComponent<CubController>() != null) return;
                SetTargetRotationToCorpse();
                _isRotateToCorpse = true;
            }
                
        }

        /// <summary>
        /// Raises the same eat request as Eat but without pets or turning.
        /// </summary>
        public void Drink()
        {
            _eat = true;
        }

        /// <summary>
        /// Uses the first bone of the victim's first skinned mesh as its center, so it needs a
        /// SkinnedMeshRenderer with at least one bone; y is zeroed so only yaw changes.
        /// </summary>
        private void SetTargetRotationToCorpse()
        {
            SkinnedMeshRenderer ren = GrabTheVictimGO.GetComponentInChildren<SkinnedMeshRenderer>();
            Transform center = ren.bones[0];
            Vector3 direction = center.transform.position - transform.position;
            direction.y = 0;
            _targetRotationToCorpse = Quaternion.LookRotation(direction);
        }

        public void EndEat()
        {
            _endEat = true;
            _isRotateToCorpse = false;
            PetsEndEat();
            PetsIdle();
        }

        public void EndDrink()
        {
            _endEat = true;
        }

        /// <summary>
        /// Toggles the grab state at once and acts after 0.6 seconds; a second call within the
        /// delay toggles back, and both coroutines then act on that final state.
        /// </summary>
        public void GrabTheVictim()
        {
            IsGrabbing = !(IsGrabbing);
            StartCoroutine(GrabTheVictimWithDelay(0.6f));
        }

        public void DropTheVictimImmediately()
        {
            IsGrabbing = false;
            GrabTheVictimGO.BeenDropped();
        }

        /// <summary>
        /// While _grab is true CheckFixedUpdate calls BEHAVIOR.Grab every fixed step, because it
        /// does not clear this flag.
        /// </summary>
        private IEnumerator GrabTheVictimWithDelay(float delay)
        {
            _grab = true;
            yield return new WaitForSeconds(delay);
            _grab = false;
            // The state is read after the delay, so the last toggle decides between parenting to
            // the mouth and dropping.
            if (IsGrabbing)
            {
                GrabTheVictimGO.gameObject.transform.SetParent(MouthParent);
                GrabTheVictimGO.BeenGrabbed();
            }
            else
            {
                GrabTheVictimGO.BeenDropped();
            }
        }

        public void Sleep()
        {
            if (!BEHAVIOR.IsSleeping)
                _sleep = true;
        }
        public void Roar()
        {
            if (!BEHAVIOR.IsRoaring)
                _roar = true;
        }

        public void LayDown()
        {
            _layDown = true;
        }

        /// <summary>
        /// Grants the XP, mana and health rewards from this player's own Stats.
        /// </summary>
        public void DrinkWater()
        {
            RPGSYS.IncXp(STATS.rewardXp);
            AddMana(STATS.rewardMana);
            LS.incHealth(STATS.rewardHealth);
        }

        public void EatEnemy()
        {
            if (_nearest != null)
            {
                LookAtPos(_nearest.gameObject.transform.position);
            }

            DrinkWater();
        }
        
        /// <summary>
        /// Crit rolls 0 to 99 and succeeds when the roll is at most the crit value. With attack 20
        /// and times 1.5, damage is 30, a crit adds 7 (25 percent truncated) for 37, and a stealth
        /// hit doubles it to 74.
        /// </summary>
        void OnAttack(float times = 1)
        {
            if (LoadingSceneController.IsMultiplayerScene && IsBrawl)
            {
                AttackOtherPlayers();
                return;
            }

            if (_nearest == null) return;
            // Pets are sent at the target before the range check, so they join in even when this
            // swing misses.
            PetAttack(_nearest);
            bool isCrit = UnityEngine.Random.Range(0, 100) <= GetCurrentCrit();
            int atk = (int)(GetCurrentAttack() * times);
            if (isCrit) atk = atk + (int)(atk * 0.25f);

            var combatData = RpgUtils.GetCombatData(gameObject, _nearest.gameObject, STATS.hitDistance, STATS.hitAngle);
            if (combatData.CanAttack)
            {
                if (_nearest.IsWandering())
                {
                    bool isBehind = IsPlayerBehind(_nearest.transform);
                    // Stealth damage applies only in single player, to a wandering mob, when the
                    // player is behind it and within StealthAttackAngle of straight behind.
                    if (isBehind && !LoadingSceneController.IsMultiplayerScene)
                    {
                        bool isInAngle = GetAngleBehind(_nearest.transform) <= PlayerConfig.StealthAttackAngle;
                        if (isInAngle)
                        {
                            atk *= 2;
                            StealthAttack();
                        }
                    }

                }
                _nearest.GetDamage(atk, LS.Id);

            }
        }

        void StealthAttack()
        {
            GlobalAudioManager.PlaySound("sneak_attack");
        }

        /// <summary>
        /// Reaches twice the normal hit distance but deals half damage after crit: attack 20 with a
        /// crit gives 25, then 12.
        /// </summary>
        void OnPounce()
        {
            if (_nearest == null) return;
            PetAttack(_nearest);
            bool isCrit = UnityEngine.Random.Range(0, 100) <= GetCurrentCrit();
            int atk = GetCurrentAttack();
            if (isCrit) atk = atk + (int)(atk * 0.25f);
            var range = STATS.hitDistance * 2;
            var combatData = RpgUtils.GetCombatData(gameObject, _nearest.gameObject, range, STATS.hitAngle);
            if (combatData.CanAttack)
            {
                int newAttack = (int)(atk * 0.5f);
                _nearest.OnBeenPounced();
                _nearest.GetDamage(newAttack, LS.Id);
                GlobalAudioManager.PlaySound("sweep");
            }
        }

        /// <summary>
        /// Heavy attack at 1.5 times damage through the same path as OnAttack.
        /// </summary>
        void OnAttack2()
        {
            OnAttack(times: 1.5f);
        }

        void OnStepDown()
        {
            GlobalAudioManager.PlaySound("step");
        }

        void OnSwim()
        {
            GlobalAudioManager.PlaySound("swim");
        }

        #endregion events

        #region pets
        public void PetsIdle()
        {
            foreach (var obj in _pets)
            {
                obj.Idle();
            }
        }

        public void PetsEndEat()
        {
            foreach (var obj in _pets)
            {
                obj.EndEating();
            }
        }

        public void EnablePets(bool state)
        {
            foreach (var obj in _pets)
            {
                obj.enabled = state;
            }
        }

        /// <summary>
        /// Collects every enabled PetAi in the scene; disabled pets are left out.
        /// </summary>
        public void FindPets()
        {
            var allPets = FindObjectsOfType<PetAi>();
            _pets.RemoveAll(o => o != null);
            for (int n = 0; n < allPets.Length; n++)
            {
                if (allPets[n].enabled)
                {
                    _pets.Add(allPets[n]);
                }
            }
        }

        void EatPets()
        {
            foreach (var obj in _pets)
            {
                obj.Eat();
            }
        }

        void PetAttack(MobAi target)
        {
            foreach (var obj in _pets)
            {
                obj.AttackEnemy(target);
            }
        }

        #endregion

        #region elements

        /// <summary>
        /// A level up fully restores health and energy, and reaching the configured level turns on
        /// ad permission.
        /// </summary>
        void OnLvlUp(int lvl)
        {
            LS.RestoreHealth();
            AddMana(MaxMana());
            SpawnLevelUpPrefab();
            UpdatePlayerLvl(lvl);

            if (lvl >= Config.GameConfig.LevelToShowAds)
            {
                RpgData.IsAllowedToShowAds = true;
            }

            GlobalAudioManager.PlaySound("holy_sound");
        }

        void UpdatePlayerXp()
        {
            if (TotalProgressBarUIController.Instance != null)
            {
                TotalProgressBarUIController.Instance.SetPlayerXp(RPGSYS.CurrentXp, RPGSYS.MaxXp, false);
            }
            else
                Debug.Log("No TotalProgressBarUIController Instance is found");
        }

        void UpdatePlayerLvl(int lvl)
        {
            if (PlayerBarUIController.Instance != null)
            {
                PlayerBarUIController.Instance.SetPlayerLevel(lvl);
            }
            else
                Debug.Log("NULLLLLL");
        }

        /// <summary>
        /// Notifies other clients first in multiplayer, then closes any grab UI, locks the
        /// joystick, drops the target and disables this object's colliders; _isAlive is cleared
        /// later by CheckFixedUpdate.
        /// </summary>
        void OnPlayerDied()
        {
            if (LoadingSceneController.IsMultiplayerScene)
            {
                photonView.RPC("PlayerDiedRpc", PhotonTargets.Others);
            }

            if (IsGrabbing && EatUIController.Instance != null)
            {
                EatUIController.Instance.Grab();
                EatUIController.Instance.Close();
            }

            GeneralActions.Instance.SetJoystick(false);

            _nearest = null;
            if (EnemyHealthUIController.Instance != null) EnemyHealthUIController.Instance.Close();

            GlobalAudioManager.PlaySound("hero_die");
            StartCoroutine(ShowGameOverScreen());

            var colliders = GetComponents<Collider>();
            foreach (var col in colliders)
            {
                col.enabled = false;
            }

            AnalyticsController.PlayerDied();
            GeneralActions.Instance.ShowAdsAfterDied(_askForVideoAds);
        }

        void UpdateHealthData()
        {
            if (PlayerBarUIController.Instance != null) PlayerBarUIController.Instance.SetPlayerHealth(LS.CurrentHealth, LS.MaxHealth);
            else Debug.Log("NULLLLL");

            // The blood overlay appears at 40 percent health or less; its alpha grows from 0.2 at
            // 0.4 to 0.9 at 0, so 0.2 health gives 0.7 × 0.5 + 0.2 = 0.55.
            float levelHP = LS.getHealthLevel();
            if (levelHP > 0.4f)
            {
                if (BloodHudUIController.Instance != null) BloodHudUIController.Instance.Close();
            }
            else
            {
                if (BloodHudUIController.Instance != null)
                {
                    BloodHudUIController.Instance.Open();
                    var maxAlpha = 0.7f * (1 - ((levelHP / 0.4f))) + 0.2f;
                    BloodHudUIController.Instance.SetBloodMaxAlpha(maxAlpha);
                }
            }
        }

        /// <summary>
        /// Unlike the other UI updates this has no null check, so PlayerBarUIController.Instance
        /// must exist whenever mana changes.
        /// </summary>
        void UpdateManaData()
        {
            PlayerBarUIController.Instance.SetPlayerMana(CurrentMana(), MaxMana());
        }

        #endregion

        void CheckUpdate()
        {
            if (_paused || NotMine) return;
            if (_isRotateToCorpse) RotateToCorpse();

            // Regeneration only runs once the delay has reached exactly 0, which is why the
            // countdown below clamps to 0.
            if (_restoreTimer == 0)
            {
                if (!LS.FullHealth())
                {
                    _hpAccum += Time.deltaTime * PlayerConfig.HealthRestoreSpeed;
                    int hpPart = (int)_hpAccum;
                    LS.incHealth(hpPart);
                    _hpAccum -= hpPart;
                }

                if (_mana < MaxMana())
                {
                    _manaAccum += Time.deltaTime * PlayerConfig.EnergyRestoreSpeed;
                    int manaPart = (int)_manaAccum;
                    AddMana(manaPart);
                    _manaAccum -= manaPart;
                }
            }
            else
            {
                _restoreTimer -= Time.deltaTime;
                if (_restoreTimer < 0)
                {
                    _restoreTimer = 0;
                }
            }

            // Energy drain is separate from the regeneration delay; running movement also resets
            // that delay in CheckFixedUpdate, so nothing regenerates while running.
            if (BEHAVIOR.IsRunning && !_isAtHome && !BEHAVIOR.IsAttacking)
            {
                if (_mana == 0)
                {
                    // With no energy left the running state is toggled through GeneralActions.
                    GeneralActions.Instance.ToggleRunningState();
                    if (_canSpawnNoManaLabel)
                    {
                    }
                }
                else
                {
                    _manaAccumRunning += Time.deltaTime * PlayerConfig.RunDecreaseEnergySpeed;
                    int manaPart = (int)_manaAccumRunning;
                    ReduceMana(manaPart);
                    _manaAccumRunning -= manaPart;
                }
            }
        }

        void CheckFixedUpdate()
        {
            if (_paused || !_isAlive || NotMine) return;

            if (!_isAtHome)
            {
                // A pounced target is kept rather than replaced by a closer mob.
                if (_nearest == null || !_nearest.IsPounced)
                {
                    _nearest = GetNearestObject(STATS.hitDistance);
                }

                if (_nearest != null
                    && !_nearest.LS.isDead()
                    && !LS.isDead())
                {
                    if (EnemyHealthUIController.Instance != null && _nearest.IsShowHealth)
                    {
                        EnemyHealthUIController.Instance.Open();
                        EnemyHealthUIController.Instance.SetHealth(_nearest.LS.getHealthLevel());
                        EnemyHealthUIController.Instance.SetIcon(_nearest.MapMarker.markerSprite);
                    }
                }
                else
                {
                    if (EnemyHealthUIController.Instance != null) EnemyHealthUIController.Instance.Close();
                }
            }

            // Once death is seen, _isAlive goes false and later fixed steps return early until
            // Ressurect.
            if (LS.isDead())
            {
                BEHAVIOR.Die();
                _isAlive = false;
            }

            float inputXAxis = InputController.GetHorizontalAxis();
            float inputYAxis = InputController.GetVerticalAxis();

            // Either axis beyond 0.1 counts as moving, which filters out stick drift.
            _isMoving = Mathf.Abs(inputXAxis) > 0.1f || Mathf.Abs(inputYAxis) > 0.1f;

            bool needAttack = InputController.IsAction(InputAction.Attack);
            if (!_isAtHome && RPGSYS.IsRunning && _isMoving)
            {
                ResetRestoreTimer();
            }

            if (needAttack)
            {
                CheckLookAt();
                _miss = false;
                _isRunningAnimationPlaying = false;
            }

            bool needPounce = InputController.IsAction(InputAction.SpecialAttack1);
            if (needPounce)
            {
                CheckLookAt();
                _miss = false;
                _isRunningAnimationPlaying = false;
            }

            if (_layDown) BEHAVIOR.LayDown();
            if (_eat) BEHAVIOR.Eat();
            if (_grab) BEHAVIOR.Grab();
            if (_roar) BEHAVIOR.Roar();
            if (_sleep) BEHAVIOR.Sleep();

            // Flags are cleared after forwarding so each request fires once; _grab is left to its
            // coroutine.
            _layDown = false;
            _eat = false;
            _roar = false;
            _sleep = false;
        }

        public static int GetPlayerSkinUgly()
        {
            // The key is a const, so RpgData.ModelId must be a compile-time constant; a missing
            // value reads as 0.
            const string key = "velnotia_skin_" + RpgData.ModelId;

            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(key);
        }

        public static int GetPlayerLevelUgly()
        {
            const string key = "velnotia_rpgsys_lvlforobj_" + RpgData.ModelId;
            // A missing level reads as 1, unlike the skin, which reads as 0.
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(key, 1);
        }

    }
}
