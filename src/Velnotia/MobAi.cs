/*
 * Runs a mob's wandering, fleeing, chasing and attacking, keeps the players that damaged it as
 * targets, and handles death, rewards, being grabbed and a timed pounce stun. FixedUpdate calls
 * CheckFixedUpdate, which removes invalid targets, picks the nearest one and steps the state
 * machine. Update counts down _timeLeft, which ChangeState and the flee or chase transitions set.
 * In multiplayer only the owning client runs the AI. Hits from other clients go to the master
 * client, which applies them and broadcasts health, and RPCs copy the target list to the other
 * clients. In single-player the mob follows game pause events and rewards the local player
 * directly.
 */
using UnityEngine;
using System.Collections;
using Velnotia.SimEngine;
using System.Collections.Generic;
using Velnotia;
using System;
using Random = UnityEngine.Random;

namespace Velnotia {

    /// <summary>
    /// SelectionBase makes a click on any child in the Scene view select this object.
    /// </summary>
    [SelectionBase]
    public class MobAi : IGrabbable {

        /// <summary>
        /// Seconds after death or a drop before HideBodyIn adds the BodyHider.
        /// </summary>
        const float TimeHideUneatenEnemy = 60;
        /// <summary>
        /// Length of the pounce stun, in seconds, passed to PouncedMode.
        /// </summary>
        const float POUNCED_TIME = 3.0f;

        /// <summary>
        /// Must equal the name of the [PunRPC] method SpawnDamageLabel, because PUN finds RPC
        /// methods by name.
        /// </summary>
        const string SpawnDamageLabelRpc = "SpawnDamageLabel";

        public bool IsEaten { get; set; }

        public bool AutoTrack = true;
        public bool IsShowHealth = true;
        /// <summary>
        /// Top-level AI state. Only wandering has the idle and walking sub-states held in _state.
        /// </summary>
        enum AiState {
            STATE_WANDERING,
            STATE_RUNNUNG_AWAY,
            STATE_CHASING,
            STATE_ATTACKING
        }

        public enum WanderState {
            STATE_IDLE,
            STATE_WALKING,
        }

        public bool isScared = false;
        Coroutine _hideBodyCoroutine;
        WanderState _state;

        AnimalBehaviorTest _behavior;
        AnimalMotor _motor;
        Stats _stats;
        Vector3 _runDir;
        Animator _animator;
        LiveSystem _liveSys;
        PouncedEnemy _pouncedEnemy;
        /// <summary>
        /// Seconds left in the current wander sub-state. UpdateTimer counts it down and clamps it
        /// at zero.
        /// </summary>
        float _timeLeft = 0.0f;
        bool _paused;
        CharacterController _charController;
        bool _isBeenPounced;
        QuestItem _questItem;
        AiState _aiState;
        GameObject _pouncedSign;
        private Transform _animalGroup;
        /// <summary>
        /// Photon IDs of players that damaged the mob. When the list first holds exactly one entry,
        /// that player becomes _lastTarget.
        /// </summary>
        List<int> _targets = new List<int>();

        /// <summary>
        /// _lastTarget is the player being followed and is null when _targets is empty.
        /// _lastAttackTarget is fixed when an attack starts, so DamageTarget hits that player even
        /// if _lastTarget changes mid-swing.
        /// </summary>
        int? _lastTarget;
        int? _lastAttackTarget;


        public float runAwayTime = 5.0f;
        public float chaseTime = 5.0f;


        public LiveSystem LS {
            get {
                return _liveSys;
            }
        }

        public MapMarker MapMarker { get; private set; }

        public Stats Stats {
            get {
                return _stats;
            }
        }
        public bool IsPounced {
            get {
                return _isBeenPounced;
            }
        }

        /// <summary>
        /// Subscribes only in single-player, so multiplayer mobs ignore pause. OnDisable removes
        /// the same handlers, so re-enabling does not add them twice.
        /// </summary>
        void OnEnable() {
            if (GameController.Instance != null && !LoadingSceneController.IsMultiplayerScene) {
                GameController.Instance.OnResumed += OnResumed;
                GameController.Instance.OnPaused += OnPaused;
            }
        }

        void OnDisable() {
            if (GameController.Instance != null && !LoadingSceneController.IsMultiplayerScene) {
                GameController.Instance.OnResumed -= OnResumed;
                GameController.Instance.OnPaused -= OnPaused;
            }
        }

        void Awake() {
            // The int overload of Random.Range excludes its upper bound, so the first wander phase
            // lasts 3 or 4 seconds.
            _timeLeft = Random.Range(3, 5);

            _behavior = GetComponent<AnimalBehaviorTest>();
            _motor = GetComponent<AnimalMotor>();
            _stats = GetComponent<Stats>();
            _animator = GetComponent<Animator>();
            _liveSys = GetComponent<LiveSystem>();
            _questItem = GetComponent<QuestItem>();
            MapMarker = GetComponent<MapMarker>();

            // onDied handlers run in the order they were added: the quest reward first, then
            // OnDied, then the behavior's Die.
            if (_questItem != null) {
                _liveSys.onDied += OnRewardQuestItem;
            }

            _behavior.OnAttackEnded += OnAttackEnded;

            _liveSys.onDied += OnDied;
            _liveSys.onDied += _behavior.Die;

            // Saved so BeenDropped can put the body back under its original parent.
            _parent = gameObject.transform.parent;

            if (LoadingSceneController.IsMultiplayerScene) {
                // Must happen before OnPhotonInstantiate, which reparents the mob under
                // _animalGroup.
                FindAnimalGroup();
            }           
        }

        void Start() {
            if (AutoTrack && !LoadingSceneController.IsMultiplayerScene) {
                AnimalEnabler.I.StartTracking(gameObject);
            }
        }
        void Update() {
            if (LoadingSceneController.IsMultiplayerScene) {
                // Remote copies do not count time down, and paused single-player games freeze the
                // timer.
                if (photonView != null && !photonView.isMine) {
                    return;
                }            
            } else if (_paused) {
                return;
            }
            UpdateTimer();       
        }

        private void FixedUpdate() {
            if (LoadingSceneController.IsMultiplayerScene) {
                if (!photonView.isMine) {
                    return;
                }            
            } 

            else {
                if (_paused) { return; }
                if (GameController.Instance != null && GameController.Instance.IsOpenedCharacterScreen) {
                    return;
                }
            }

            // A dead or mid-attack mob does not step. OnAttackEnded picks the next state when the
            // swing ends.
            if (!_behavior.IsAlive || _behavior.IsAttacking) {
                return;
            }
            CheckFixedUpdate();
        }

        void OnDestroy() {
        }

        public override void BeenGrabbed() {
            if (!IsCanGrabInMouth) { return; }
            // Cancels the pending body hide so a carried body does not disappear, then snaps it to
            // the grab pose.
            StopCoroutine(_hideBodyCoroutine);
            transform.localPosition = GrabPossition.localPosition;
            transform.localRotation = GrabPossition.localRotation;
            IsCanGrabInMouth = false;
        }

        public override void BeenDropped() {
            IsCanGrabInMouth = true;
            gameObject.transform.SetParent(_parent);

            Vector3 pos = gameObject.transform.position;
            // Puts the dropped body on the terrain surface; without an active terrain, the y value
            // stays as it is.
            if (Terrain.activeTerrain != null) {
                pos.y = Terrain.activeTerrain.SampleHeight(pos);
            }
            transform.position = pos;
            // Restarts the full hide delay from the moment of the drop.
            _hideBodyCoroutine = StartCoroutine(HideBodyIn(TimeHideUneatenEnemy));
        }


        /// <summary>
        /// In multiplayer, every client shows the label. The master applies the damage and
        /// broadcasts health. Any other client forwards the hit to the master and lowers its local
        /// health at once, and the master's SetHealthLevel later overwrites that value.
        /// Single-player applies the damage directly.
        /// </summary>
        public void GetDamage(int damage, int playerId) {
            if (LoadingSceneController.IsMultiplayerScene) {
                photonView.RPC(SpawnDamageLabelRpc, PhotonTargets.All, damage);
                if (PhotonNetwork.isMasterClient) {
                    DamageAndSycHealth(damage, playerId);
                } else {
                    photonView.RPC("TakeDmgRpc", PhotonTargets.MasterClient, damage, playerId);
                    LS.DecHealthNoCallbacks(damage);
                }
            } else {
                DamageMob(damage, playerId);
            }
        }

        [PunRPC]
        private void SpawnDamageLabel(int damage) {
            RpgUtils.SpawnDamageLabelTMPro(gameObject, PrefabManager.DamageLabel, damage);
        }

        /// <summary>
        /// Duplicate IDs are ignored, and only the owner copies a new target to the other clients.
        /// For example, with an empty list, a hit from player 7 gives _targets [7] and _lastTarget
        /// 7.
        /// </summary>
        private void AddTarget(int playerId) {
            if (!_targets.Contains(playerId)) {
                _targets.Add(playerId);
                if (LoadingSceneController.IsMultiplayerScene && photonView.isMine) {
                    photonView.RPC("AddRemoteTarget", PhotonTargets.Others, playerId);
                }
            }
            // This checks the count after the add, so the first player ever added becomes the
            // followed target.
            if (_targets.Count == 1) {
                _lastTarget = playerId;
            }
        }

        void OnMobDiedOnline() {
            if (photonView.isMine) {
                // The RPC is buffered, so clients that join later also see the mob as dead.
                photonView.RPC("OnMobDiedRpc", PhotonTargets.OthersBuffered);
                // Random.Range(0, Count) excludes Count, so exactly one target gets meat; with 3
                // targets the index is 0, 1 or 2. With no targets, the loop does not run and no
                // one is rewarded.
                int meatIndex = UnityEngine.Random.Range(0, _targets.Count);
                for (int i = 0; i < _targets.Count; i++) {
                    var getsMeat = (meatIndex == i);
                    RewardPlayer(_targets[i], getsMeat);
                }
                HideAndDestroyMobSceneObject();
            }
        }

        /// <summary>
        /// The body starts sinking after 3 seconds, and the networked object is destroyed after 6
        /// seconds.
        /// </summary>
        private void HideAndDestroyMobSceneObject() {
            StartCoroutine(HideMobRoutine());
            StartCoroutine(DestoryPhotonView());
        }

       
        private IEnumerator DestoryPhotonView() {
            yield return  new WaitForSeconds(6f);
            PhotonNetwork.Destroy(gameObject);
        }

        private IEnumerator HideMobRoutine() {   
            yield return new WaitForSeconds(3f);    
            while (true) {
                // Sinks one unit per unscaled second, so a time scale of zero does not stop it.
                // The loop ends only when the object is destroyed.
                transform.position += Vector3.down * Time.unscaledDeltaTime;
                yield return null;
            }
        }

        void RewardPlayer(int photonId, bool getsMeat) {
            // Players missing from the Players map get nothing. Mana and score are sent as zero,
            // and the quest name stays empty when there is no quest item.
            if (Assets.Scripts.PlayerController.Players.ContainsKey(photonId)) {
                int mana = 0;
                int score = 0;
                PlayerLiveSystem pr = Assets.Scripts.PlayerController.Players[photonId];
                string quest = string.Empty;
                if (_questItem != null) {
                    quest = _questItem.name.name;
                }
                pr.GetComponent<PhotonView>().RpcSecure("GiveRewardRpc", PhotonTargets.All, true, mana, score, quest, getsMeat);
            }
        }

        private void DamageAndSycHealth(int damage, int playerId) {
            DamageMob(damage, playerId);
            // Health is cast to int before it is sent, so fractions are lost on the other clients.
            var health = (int) LS.CurrentHealth;
            photonView.RPC("SetHealthLevel", PhotonTargets.Others, health);
        }

        [PunRPC]
        private void TakeDmgRpc(int damage, int playerId) {
            // A hit that arrives after this client stopped being master is dropped.
            if (PhotonNetwork.isMasterClient) {
                DamageAndSycHealth(damage, playerId);
            }
        }

        [PunRPC]
        private void SetHealthLevel(int health) {
            // Remote copies only mirror the value. Their death state comes from OnMobDiedRpc.
            LS.SetHealthNoCallbacks(health);
        }

        [PunRPC]
        void OnMobDiedRpc() {
            ConfigureDeadAnimal();
            _behavior.Die();
        }

        [PunRPC]
        private void AddRemoteTarget(int playerId) {
            _targets.Add(playerId);
        }

        [PunRPC]
        private void RemoveRemoteTargets(int[] playerIds) {
            for (int i = 0; i <  playerIds.Length; i++) {
                _targets.Remove(playerIds[i]);
            }
        }

        [PunRPC]
        private void RequestLastStateRpc() {
            if (photonView.isMine) {
                var health = (int)LS.CurrentHealth;
                photonView.RPC("UpdateState", PhotonTargets.Others, _targets.ToArray(), health);
            }
        }

        [PunRPC]
        private void UpdateState(int[] targets, int currentHealth) {
            // Adds only the IDs that are missing, so entries already present are not duplicated,
            // and then takes the owner's health.
            if (!photonView.isMine) {
                for (int i = 0; i < targets.Length; i++) {
                    if (!_targets.Contains(targets[i])) {
                        _targets.Add(targets[i]);
                    }
                }
                LS.SetHealthNoCallbacks(currentHealth);
            }
        }

        void DamageTarget(int dmg) {
         
            // Single-player always hits the local player. Multiplayer sends the hit to every
            // client through the PhotonView of the player recorded in _lastAttackTarget.
            if (!LoadingSceneController.IsMultiplayerScene) {
                RpgPlayerController.Instance.TakeDamage(dmg);
            } else {
                PlayerLiveSystem pr = Assets.Scripts.PlayerController.Players[_lastAttackTarget.GetValueOrDefault()];
                pr.GetComponent<PhotonView>().RPC("TakeDamageRpc", PhotonTargets.All, dmg);            
            }
        }

        void DamageMob(int damage, int playerId) {
            LS.takeDamage(damage);
            AddTarget(playerId);
            // In multiplayer, the label already came from the SpawnDamageLabel RPC in GetDamage,
            // so spawning it here would show it twice.
            if (!LoadingSceneController.IsMultiplayerScene) {
                RpgUtils.SpawnDamageLabelTMPro(gameObject, PrefabManager.DamageLabel, damage);
            }
        }

        bool HasTargets() {
            return _targets.Count > 0;
        }

        float DistanceToTarget(int id) {
            return Vector3.Distance(Assets.Scripts.PlayerController.Players[id].transform.position, transform.position);
        }

        void UpdateTargets() {
            // Invalid targets are removed first, so the checks below only see live players in
            // sense range.
            ClearTargets();
            if (_targets.Count == 0) {
                _lastTarget = null;
            } else if (_lastTarget == null || 
                !_targets.Contains(_lastTarget.Value) || 
                DistanceToTarget(_lastTarget.Value) > _stats.hitDistance) {
                FindNearestTarget();
            }
        }

        public void RemoveTarget(int id) {
            if (_targets.Contains(id)) {
                _targets.Remove(id);
            }
        }

        /// <summary>
        /// Drops targets that are missing from Players, dead, or at or beyond senseDistance. The
        /// loop reads the original list while removing from a copy, so no entry is skipped. The
        /// owner then tells the other clients to drop the same IDs.
        /// </summary>
        private void ClearTargets() {
            List<int> newTargets = new List<int>(_targets);
            List<int> toRemoteOnly = new List<int>();
            for (int i = 0; i< _targets.Count; i++) {       
                int id = _targets[i];
                if (!Assets.Scripts.PlayerController.Players.ContainsKey(id)) {
                    newTargets.Remove(id);
                    toRemoteOnly.Add(id);
                    continue;
                }
                PlayerLiveSystem pr = Assets.Scripts.PlayerController.Players[id];
                if (pr.isDead()) {
                    newTargets.Remove(id);
                    toRemoteOnly.Add(id);
                } else if (Vector3.Distance(this.transform.position, pr.transform.position) >= _stats.senseDistance) {
                    newTargets.Remove(id);
                    toRemoteOnly.Add(id);
                }
            }
            _targets = newTargets;

            if (toRemoteOnly.Count > 0 && LoadingSceneController.IsMultiplayerScene && photonView.isMine) {
                photonView.RPC("RemoveRemoteTargets", PhotonTargets.Others, toRemoteOnly.ToArray());
            }
        }

        public override void OnPhotonInstantiate(PhotonMessageInfo info) {
            // If FindAnimalGroup found nothing, _animalGroup is null and the mob goes to the scene
            // root.
            transform.SetParent(_animalGroup);
            if (!photonView.isMine) {
                // A copy that joins late asks the master for the current targets and health.
                photonView.RPC("RequestLastStateRpc", PhotonTargets.MasterClient);
            }
        }

        private void FindAnimalGroup() {
            GameObject groupObject = GameObject.FindGameObjectWithTag("NetworkAnimals");

            if (groupObject == null) {
                UnityLogger.Log.Err("Group object not found");
                return;
            }
            _animalGroup = groupObject.transform;
        }

        /// <summary>
        /// Needs at least one target; UpdateTargets calls it only in that case. On a tie, the
        /// earlier entry wins.
        /// </summary>
        void FindNearestTarget() {
            _lastTarget = _targets[0];
            float dist = DistanceToTarget(_targets[0]);
            for (int i = 1; i < _targets.Count; i++) {
                float newDist = DistanceToTarget(_targets[i]);
                if (newDist < dist) {
                    dist = newDist;
                    _lastTarget = _targets[i];
                }
            }
        }

        Transform NearestTargetTransform() {
            // Throws if _lastTarget is null or not a key in Players, so callers check HasTargets
            // first.
            return Assets.Scripts.PlayerController.Players[_lastTarget.Value].transform;
        }


        /// <summary>
        /// Single-player skips the attack while the character screen is open, the game is paused or
        /// the mob is stunned; multiplayer has no such guard.
        /// </summary>
        public void OnAttack(float scale) {
            if (!LoadingSceneController.IsMultiplayerScene) {
                if (GameController.Instance.IsOpenedCharacterScreen || _paused || _isBeenPounced) {
                    return;
                }
            }
            // The result is truncated: with attack 10, a scale of 1.5 gives 15 and a scale of 0.25
            // gives 2.
            var hit = (int)((int)_stats.attack * scale);
            if (Assets.Scripts.PlayerController.Players.ContainsKey(_lastAttackTarget.GetValueOrDefault())) {
                DamageTarget(hit);
                GlobalAudioManager.PlaySound("enemy_attack");
            }
        }

        public void SetEaten() {
            IsEaten = true;
            // Meat is only added below the cap, and the body starts hiding at once.
            if (RpgData.MeatCount < RpgData.MeatCountMax) {
                RpgData.AddMeat(1);
            }
            AddBodyHider();
        }

        /// <summary>
        /// A wandering mob switches to walking, turns around, and keeps going for 4 to 9 seconds.
        /// </summary>
        public void TurnBack() {
            if (_aiState == AiState.STATE_WANDERING) {
                _state = WanderState.STATE_WALKING;
            }
            float angle = 180;
            this.transform.Rotate(0, angle, 0);
            _timeLeft = UnityEngine.Random.Range(4, 10);
        }

        public void OnBeenPounced() {
            if (LoadingSceneController.IsMultiplayerScene) {
                // Sent to all clients including this one, so every copy runs DoPounce.
                photonView.RPC("OnPounceRpc", PhotonTargets.All);
            } else {
                DoPounce();
            }
        }

        void DoPounce() {
            // A pounce during the stun is ignored and does not extend it.
            if (!_isBeenPounced) {
                StartCoroutine(PouncedMode(POUNCED_TIME));
            }
        }

        [PunRPC]
        void OnPounceRpc() {
            DoPounce();
        }

        IEnumerator PouncedMode(float time) {
            _isBeenPounced = true;
            PounceSign(true);
            Collider[] colliders = GetComponents<Collider>();
            // The colliders stay off during the stun.
            foreach (Collider c in colliders) {
                c.enabled = false;
            }

            yield return new WaitForSeconds(time);
            _isBeenPounced = false;

            // Colliders come back only on a living mob, because death keeps them disabled.
            if (!_liveSys.isDead()) {
                foreach (Collider c in colliders) {
                    c.enabled = true;
                }
            }
            PounceSign(false);
        }


        void PounceSign(bool state) {
            if (state) {
                _pouncedSign = PouncedEnemySystem.SpawnSign(gameObject);
            } else {
                Destroy(_pouncedSign);
            }
        }


        public bool IsWandering() {
            return _aiState == AiState.STATE_WANDERING;
        }

        void OnRewardQuestItem() {
            _questItem.RewardItem();
        }

        void OnDied() {
            // ConfigureDeadAnimal runs in both modes. Multiplayer then rewards and removes the
            // networked object. Single-player stops AnimalEnabler tracking, rewards the local
            // player and schedules the hide.
            ConfigureDeadAnimal();
            if (LoadingSceneController.IsMultiplayerScene) {
                OnMobDiedOnline();
            } else {
                AnimalEnabler.I.StopTracking(gameObject);
                RewardPlayer();
                _hideBodyCoroutine = StartCoroutine(HideBodyIn(TimeHideUneatenEnemy));
            }
        }

        void ConfigureDeadAnimal() {
            // Cancels a running stun or hide timer before the mob is set up as dead. OnMobDiedRpc
            // also reaches this method on remote copies.
            StopAllCoroutines();
            PounceSign(false);
            _isBeenPounced = false;
            GlobalAudioManager.PlaySound("hero_die");
            GetComponent<Collider>().enabled = false;
            MapMarker marker = GetComponent<MapMarker>();
            if (marker != null) { marker.enabled = false; }
            DestroyLiveElements();
            // Only a dead mob can be picked up in the mouth.
            IsCanGrabInMouth = true;
            LandAnimalWaterSystem waterSys = GetComponentInChildren<LandAnimalWaterSystem>();
            if (waterSys != null) {
                waterSys.gameObject.SetActive(false);
            }
            // Calls EatPreySystem.SpawnTrigger with the dead mob.
            EatPreySystem.SpawnTrigger(this.gameObject);

            if (EnemyHealthUIController.Instance != null) {
                EnemyHealthUIController.Instance.Close();
            }
            AnalyticsController.KillTotal();
            AnalyticsController.KillEnemy(_stats.name);
        }


        private void OnResumed() {
            _paused = false;
            // Animator speed 0 freezes animation during a pause, and 1 restores normal speed.
            _animator.speed = 1;
        }

        private void OnPaused() {
            _paused = true;
            _animator.speed = 0;
        }

        private void OnAttackEnded() {
            // With no targets, the timer is set to zero so ChangeState picks a new wander
            // sub-state on the next step. Otherwise, chasing re-checks the distance before the
            // next swing.
            if (!HasTargets()) {
                _timeLeft = 0;
                _aiState = AiState.STATE_WANDERING;
            } else {
                _aiState = AiState.STATE_CHASING;
            }
        }

        void DestroyLiveElements() {
            MapMarker marker = GetComponent<MapMarker>();

            if (marker != null && marker.MarkerImage != null) {
                Destroy(marker.MarkerImage.gameObject);
            }
            Collider[] cols = GetComponents<Collider>();
            foreach (Collider col in cols) {
                col.enabled = false;
            }
        }


        void RewardPlayer() {
            // Gives a tenth of maxHealth as XP, plus the stats' mana and health rewards.
            RpgPlayerController.Instance.RPGSYS.IncXp(_stats.maxHealth / 10);
            RpgPlayerController.Instance.AddMana(_stats.rewardMana);
            RpgPlayerController.Instance.LS.incHealth(_stats.rewardHealth);
        }

        IEnumerator HideBodyIn(float time) {
            yield return new WaitForSeconds(time);
            AddBodyHider();
        }

        void AddBodyHider() {
            BodyHider b = gameObject.AddComponent<BodyHider>();
            b.Activate();
        }

        void UpdateTimer() {
            if (_timeLeft > 0.0f) {
                _timeLeft -= Time.deltaTime;
                // Clamped so ChangeState's test for zero or less fires without a negative
                // carry-over.
                if (_timeLeft < 0.0f) {
                    _timeLeft = 0.0f;
                }
            }
        }

        void ChangeState() {
            if (_timeLeft <= 0.0f) {
                if (_state == WanderState.STATE_IDLE) {
                    // The turn is a whole degree from 0 to 359, and the walk lasts 4 to 9 seconds.
                    // Idle lasts 4 to 7 seconds.
                    this.transform.Rotate(0, UnityEngine.Random.Range(0, 360), 0);
                    _timeLeft = UnityEngine.Random.Range(4, 10);

                    _state = WanderState.STATE_WALKING;

                } else if (_state == WanderState.STATE_WALKING) {
                    _timeLeft = UnityEngine.Random.Range(4, 8);
                    _state = WanderState.STATE_IDLE;
                }
            }
        }

        void CheckWanderSubState() {
            switch (_state) {

                case WanderState.STATE_IDLE:
                    _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_IDLE);
                    break;

                case WanderState.STATE_WALKING:
                    _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_WALKING);
                    // Walk is called on each fixed step while the mob is in the walking state.
                    _motor.Walk();
                    break;
            }
        }

        void CheckWanderConditions() {

            if (HasTargets()) {
                // A scared mob takes the target's facing, not the direction away from the target's
                // position, and runs for runAwayTime. Otherwise it starts chasing and plays the
                // danger sound.
                if (isScared) {
                    _aiState = AiState.STATE_RUNNUNG_AWAY;
                    _timeLeft = runAwayTime;
                    transform.forward = NearestTargetTransform().forward;
                } else {
                    _aiState = AiState.STATE_CHASING;
                    _timeLeft = chaseTime;
                    GlobalAudioManager.PlaySound("danger");
                }
            }
        }

        void CheckFixedUpdate() {
            // Targets refresh on every step before any state logic. A stunned mob is held idle and
            // skips the state machine.
            UpdateTargets();
            if (_isBeenPounced) {
                _state = WanderState.STATE_IDLE;
                CheckWanderSubState();
                return;
            }

            switch (_aiState) {
                case AiState.STATE_WANDERING:                
                    ChangeState();
                    CheckWanderSubState();
                    CheckWanderConditions();
                    break;

                case AiState.STATE_RUNNUNG_AWAY:
                    if (HasTargets()) {
                        _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING);
                        _motor.Run();
                    } else {
                        _aiState = AiState.STATE_WANDERING;
                    }
                    break;

                case AiState.STATE_CHASING:
                    if (HasTargets()) {
                        Vector3 dir = NearestTargetTransform().position - transform.position;
                        // Zeroing y keeps the mob turning only around the vertical axis.
                        dir.y = 0;
                        transform.forward = dir;
                        if (DistanceToTarget(_lastTarget.Value) <= _stats.hitDistance) {
                            _aiState = AiState.STATE_ATTACKING;
                            // Records which player this attack is for, so DamageTarget hits that
                            // player.
                            _lastAttackTarget = _lastTarget;               
                        } else {
                            _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING);
                            _motor.Run();
                        }
                    } else {
                        _aiState = AiState.STATE_WANDERING;
                    }
                    break;

                case AiState.STATE_ATTACKING:
                    // Attack is called on each step until the behavior reports IsAttacking, after
                    // which FixedUpdate returns early until the attack ends.
                    _behavior.Attack();
                    break;
            }
        }
    }
}
