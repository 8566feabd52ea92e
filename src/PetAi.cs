/*
 * Drives a companion creature with a state machine that runs in FixedUpdate. While wandering it
 * alternates timed idle and walking sub-states. While chasing it either follows a spot near the
 * player or runs at an attack target. It also has attacking and eating states, each of which faces
 * _closeTarget. Update counts down the wander timer and the attack-mode timer. Pause events from
 * GameController stop both loops and freeze the animator. Other code calls AttackEnemy, Eat,
 * EndEating and Idle to steer the state. The behaviour component reports each finished attack back
 * through OnAttackEnded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velnotia;
using Velnotia.SimEngine;

[SelectionBase]
public class PetAi : MonoBehaviour
{
    /// <summary>
    /// Layer names; Start uses them to turn off physics collisions between these two layers.
    /// </summary>
    const string CUBS = "Cubs";
    const string ANIMALS = "Animals";

    /// <summary>
    /// Follow speeds for RunToPlayerForward while the player runs on land. The small value applies
    /// inside the big radius once the inner radius has been reached; the big value applies while
    /// approaching.
    /// </summary>
    public const float CHASING_SPEED_SMALL_RANGE = 6.3f;
    public const float CHASING_SPEED_BIG_RANGE = 8.8f;

    /// <summary>
    /// Swimming follow speeds. When the player swims but is not moving, both are scaled by 0.1,
    /// giving 0.25 and 0.39.
    /// </summary>
    public const float SWIMMING_SPEED_SMALL_RANGE = 2.5f;
    public const float SWIMMING_SPEED_BIG_RANGE = 3.9f;

    /// <summary>
    /// Sub-state that only matters while _aiState is STATE_WANDERING.
    /// </summary>
    public enum WanderState
    {
        STATE_IDLE = 0,
        STATE_WALKING = 1,
    }

    public enum AiState
    {
        STATE_WANDERING = 0,
        STATE_CHASING,
        STATE_ATTACKING,
        STATE_EATING
    }

    public float runAwayTime = 5.0f;
    public GameObject damageLabelPrefab;
    public bool IsInteractNotFound;
    public SkinnedMeshRenderer mobBodyRenderer;

    AnimalBehaviorTest _behavior;
    AnimalMotor _motor;
    Stats _stats;
    WanderState _wanderingState;
    Vector3 _runDir;
    Animator _animator;
    LiveSystem _liveSys;
    TextMesh _name;
    AiState _aiState = AiState.STATE_WANDERING;
    /// <summary>
    /// Timers at or below this value count as expired.
    /// </summary>
    const float EPS = 0.01f;
    /// <summary>
    /// Seconds of attack mode granted by each AttackEnemy call; CheckUpdate counts them down.
    /// </summary>
    const float ATTACK_TIME = 3.0f;
    List<GameObject> _closeTargets = new List<GameObject>();
    /// <summary>
    /// Set only by AttackEnemy. OnAttack, OnAttackEnded and the range check use it without a null
    /// check, so it must be set before the attack states run; only LookAtTarget tolerates null.
    /// </summary>
    MobAi _closeTarget;

    Vector3 _prevPlayerPos;
    /// <summary>
    /// Per-pet random offset around the family point, so that several pets do not crowd one spot.
    /// Start sets x in [-10, 10] and z in [-7, 7].
    /// </summary>
    Vector3 _localOffset = new Vector3();

    /// <summary>
    /// Set by GameController pause events; while true, CheckUpdate and CheckFixedUpdate return at
    /// once.
    /// </summary>
    bool _paused;
    /// <summary>
    /// Hysteresis flag for RunToPlayerForward: set on entering the small radius and cleared only
    /// after leaving the big radius.
    /// </summary>
    bool _reachedInner;
    bool _isAttackMode;
    float _attackTimeLeft;
    AnimalBehaviorTest.AnimalState _lastPlayerState;
    /// <summary>
    /// Wander timer in seconds. UpdateTimer counts it down and clamps it at 0, and ChangeState acts
    /// once it is at or below EPS.
    /// </summary>
    float _timeLeft;

    /// <summary>
    /// Handlers are added here and removed in OnDisable, so each enable/disable pair stays
    /// balanced. If no GameController exists at enable time, this pet never receives pause events.
    /// </summary>
    void OnEnable()
    {
        if (GameController.Instance != null)
        {
            GameController.Instance.OnResumed += OnResumed;
            GameController.Instance.OnPaused += OnPaused;
        }
    }

    void OnDisable()
    {
        if (GameController.Instance != null)
        {
            GameController.Instance.OnResumed -= OnResumed;
            GameController.Instance.OnPaused -= OnPaused;
        }
    }

    /// <summary>
    /// Assumes these components sit on the same object; _behavior and _liveSys are dereferenced
    /// straight away.
    /// </summary>
    void Start()
    {
        _behavior = GetComponent<AnimalBehaviorTest>();
        _motor = GetComponent<AnimalMotor>();
        _stats = GetComponent<Stats>();
        _animator = GetComponent<Animator>();
        _liveSys = GetComponent<LiveSystem>();
        _name = GetComponentInChildren<TextMesh>();

        _behavior.OnAttackEnded += OnAttackEnded;
        _liveSys.onDied += OnDied;

        // Keeps the pet from physically pushing the player. IgnoreLayerCollision applies globally,
        // to every object on the Animals and Cubs layers, not just this pet.
        var cc = GetComponent<CharacterController>();
        var pCC = RpgPlayerController.Instance.GetComponent<CapsuleCollider>();
        Physics.IgnoreCollision(cc, pCC);
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer(ANIMALS), LayerMask.NameToLayer(CUBS));

        _localOffset = new Vector3(Random.Range(-10f, 10f), 0, Random.Range(-7f, 7f));

        SetUpLastSkin();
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
    /// Does not interrupt attacking or eating, but each call retargets and restarts the ATTACK_TIME
    /// countdown. Repeated calls therefore keep attack mode alive.
    /// </summary>
    public void AttackEnemy(MobAi closeTarget)
    {
        _closeTarget = closeTarget;

        if(_aiState != AiState.STATE_ATTACKING && _aiState != AiState.STATE_EATING)
            _aiState = AiState.STATE_CHASING;
        _isAttackMode = true;
        _attackTimeLeft = ATTACK_TIME;
    }

    public void Eat()
    {
        if(_aiState != AiState.STATE_EATING)
            _aiState = AiState.STATE_EATING;
    }

    /// <summary>
    /// Eat and StartEating both end up in STATE_EATING. There, each fixed step turns toward
    /// _closeTarget and calls the behaviour's Eat.
    /// </summary>
    public void StartEating()
    {
        _aiState = AiState.STATE_EATING;
    }

    /// <summary>
    /// Returns to wandering idle without touching _timeLeft. If the timer has already run out,
    /// ChangeState picks the next sub-state on the following fixed step.
    /// </summary>
    public void EndEating()
    {
        _behavior.EndEat();

        Idle();
    }

    public void Idle()
    {
        _aiState = AiState.STATE_WANDERING;
        _wanderingState = WanderState.STATE_IDLE;
    }
    #region Event

    void OnResumed()
    {
        _paused = false;
        _animator.speed = 1;

        if (_name)
        {
            _name.gameObject.SetActive(true);
        }
    }

    void OnPaused()
    {
        _paused = true;
        _animator.speed = 0;

        if (_name)
        {
            _name.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Damage is _stats.attack truncated to int, so 7.8 deals 7. A target that is already dead ends
    /// attack mode instead.
    /// </summary>
    void OnAttack()
    {
        if(!_closeTarget.LS.isDead())
        {
            _closeTarget.LS.takeDamage((int)_stats.attack);

            GlobalAudioManager.PlaySound("attack");
        }
        else
        {
            StopAttack();
        }
    }

    /// <summary>
    /// Needs a BloodSpawner on this object. The map marker image is destroyed only when a MapMarker
    /// exists.
    /// </summary>
    void OnDied()
    {
        BodyHider bh = gameObject.AddComponent<BodyHider>();
        bh.Activate();

        var map = GetComponent<MapMarker>();
        if (map != null)
            Destroy(map.MarkerImage.gameObject);

        //spawn blood
        GetComponent<BloodSpawner>().SpawnBlood();

        GlobalAudioManager.PlaySound("hero_die");
    }

    /// <summary>
    /// Hooked to the behaviour's OnAttackEnded in Start. For a dead target, the wander timer is
    /// zeroed so ChangeState reacts immediately. Otherwise the pet goes back to chasing, and
    /// ChasingAndAttack re-checks the range on the next step.
    /// </summary>
    void OnAttackEnded()
    {
        if(_closeTarget.LS.isDead())
        {
            _timeLeft = 0;
            StopAttack();
        }
        else
        {
            _aiState = AiState.STATE_CHASING;
        }
    }

    #endregion

    #region Method

    /// <summary>
    /// Treats the FamilyPoint's local position plus this pet's offset as coordinates in the
    /// player's space, so the spot moves and turns with the player. With FamilyPoint at (0,0,-3)
    /// and offset (4,0,2), the spot is (4,0,-1) relative to the player.
    /// </summary>
    Vector3 FamilyPointPos()
    {
        return RpgPlayerController.Instance.transform.TransformPoint(RpgPlayerController.Instance.FamilyPoint.transform.localPosition + _localOffset);
    }

    float DistanceToPlayer()
    {
        return Vector3.Distance(transform.position, RpgPlayerController.Instance.transform.position);
    }

    /// <summary>
    /// True only when the player and the target are both alive and the target is within this pet's
    /// hitDistance.
    /// </summary>
    bool PlayerTargetInAttackRange()
    {
        return !RpgPlayerController.Instance.LS.isDead() && !_closeTarget.LS.isDead() && Vector3.Distance(transform.position, _closeTarget.transform.position) <= _stats.hitDistance;
    }

    /// <summary>
    /// Only applies when a CubIdHolder is present; a CubSkinChanger is then required as well.
    /// </summary>
    void SetUpLastSkin()
    {
        var cubId = GetComponent<CubIdHolder>();
        if (cubId != null)
        {
            var skin = SkinManager.GetLastSkinById(cubId.Id);
            GetComponent<CubSkinChanger>().ChangeSkin(skin);
        }
    }

    #endregion

    /// <summary>
    /// Reapplies the animation state on every fixed step; walking also drives the motor forward.
    /// </summary>
    void CheckWanderSubState()
    {
        switch(_wanderingState)
        {
            case WanderState.STATE_IDLE:
                _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_IDLE, false);
                break;
            case WanderState.STATE_WALKING:
                _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_WALKING, false);
                _motor.Walk();
                break;
        }
    }

    /// <summary>
    /// Leaves attack mode and falls back to wandering, keeping whichever wander sub-state was last
    /// set.
    /// </summary>
    void StopAttack()
    {
        _isAttackMode = false;
        _aiState = AiState.STATE_WANDERING;
        _attackTimeLeft = 0.0f;
    }

    /// <summary>
    /// Acts only when the wander timer has expired. From idle, a pet farther from the player than
    /// the player's senseDistance switches to chasing. A closer pet turns to a random heading and
    /// walks for 2 or 3 seconds, because the integer Random.Range excludes its upper bound. From
    /// walking it goes idle for 3 to 5 seconds, with no distance check.
    /// </summary>
    void ChangeState()
    {
        if(_timeLeft <= EPS)
        {
            switch(_wanderingState)
            {
                case WanderState.STATE_IDLE:

                    var dist = DistanceToPlayer();
                    if (dist > RpgPlayerController.Instance.STATS.senseDistance)
                    {
                        _aiState = AiState.STATE_CHASING;
                    }
                    else
                    {
                        transform.Rotate(0, Random.Range(0, 360), 0);
                        _timeLeft = Random.Range(2, 4);
                        _wanderingState = WanderState.STATE_WALKING;
                    }
                    break;

                case WanderState.STATE_WALKING:
                    _timeLeft = Random.Range(3, 6);
                    _wanderingState = WanderState.STATE_IDLE;
                    break;
            }
        }
    }

    /// <summary>
    /// Used when the player is neither running nor swimming. The pet faces the player on the
    /// horizontal plane while farther than the player's hitDistance; once within it, the pet drops
    /// back to wandering.
    /// </summary>
    void RunToPlayer()
    {
        var dist = DistanceToPlayer();
        if (dist > RpgPlayerController.Instance.STATS.hitDistance)
        {
            var dir = RpgPlayerController.Instance.transform.position - transform.position;
            dir.y = 0;

            transform.forward = dir;
        }
        else
        {
            _aiState = AiState.STATE_WANDERING;
        }
    }

    /// <summary>
    /// Example with SmallRadius 3 and BigRadius 8. At distance 10 the pet heads for the spot at the
    /// big speed. At 2.5 it only sets _reachedInner on that step. After that, anywhere within 8, it
    /// uses the small speed and copies the player's facing. Beyond 8 the flag clears, and on the
    /// next step it heads back toward the spot.
    /// </summary>
    void RunToPlayerForward(float SmallRangeSpeed, float BigRangeSpeed)
    {
        var dist = Vector3.Distance(transform.position, FamilyPointPos());

        var isInBigRadius = dist < RpgPlayerController.Instance.FamilyPoint.BigRadius;
        var isInSmallRadius = dist < RpgPlayerController.Instance.FamilyPoint.SmallRadius;

        if (_reachedInner)
        {
            if (!isInBigRadius)
            {
                _reachedInner = false;
            }
            else
            {
                ChangeRunningSpeed(SmallRangeSpeed);
                transform.forward = RpgPlayerController.Instance.transform.forward;
            }
        }
        else if (isInSmallRadius)
        {
            _reachedInner = true;
        }
        else
        {
            // Zeroing y keeps the pet turning only around the vertical axis; the same is done in
            // RunToPlayer and LookAtTarget.
            var dir = FamilyPointPos() - transform.position;
            dir.y = 0;

            transform.forward = dir;
            ChangeRunningSpeed(BigRangeSpeed);
        }
    }

    void LookAtTarget()
    {
        if (_closeTarget == null) return;

        var dir = _closeTarget.transform.position - transform.position;
        dir.y = 0;

        transform.forward = dir;
    }

    /// <summary>
    /// The speed is written into the shared Stats component rather than passed to the motor.
    /// </summary>
    void ChangeRunningSpeed(float speed)
    {
        _stats.runSpeed = speed;
    }

    /// <summary>
    /// After t seconds, switches to chasing only if the player is running at that moment.
    /// </summary>
    IEnumerator StartRunIn(float t)
    {
        yield return new WaitForSeconds(t);

        if(RpgPlayerController.Instance.IsRunning())
        {
            _aiState = AiState.STATE_CHASING;
        }
    }

    void CheckChasing()
    {
        if(!_isAttackMode)
        {
            SimpleChasing();
        }
        else
        {
            ChasingAndAttack();
        }
    }

    /// <summary>
    /// The range check comes first and already requires a living target. Only a target that is out
    /// of range and dead sends the pet back to wandering; any other target is run toward.
    /// </summary>
    void ChasingAndAttack()
    {
        if(PlayerTargetInAttackRange())
        {
            _aiState = AiState.STATE_ATTACKING;
        }
        else if(_closeTarget.LS.isDead())
        {
            _aiState = AiState.STATE_WANDERING;
        }
        else
        {
            LookAtTarget();

            _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING, false);
            _motor.Run();
        }
    }

    /// <summary>
    /// Picks follow parameters from the player's state: running on land uses chase speeds with
    /// animator speed 1; swimming while moving uses swim speeds at animator speed 0.5; swimming
    /// while still uses a tenth of those speeds. Any other case falls back to RunToPlayer. Every
    /// branch still plays running and calls Run, even on a step where the state has just changed.
    /// </summary>
    void SimpleChasing()
    {
        if (RpgPlayerController.Instance.IsRunning() && !RpgPlayerController.Instance.BEHAVIOR.IsSwimming)
        {
            RunToPlayerForward(CHASING_SPEED_SMALL_RANGE, CHASING_SPEED_BIG_RANGE);

            _behavior.ChangeAnimatorSpeed(1.0f);
            _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING, false);
            _motor.Run();
        }
        else if (RpgPlayerController.Instance.BEHAVIOR.IsSwimming && RpgPlayerController.Instance.IsMoving)
        {
            RunToPlayerForward(SWIMMING_SPEED_SMALL_RANGE, SWIMMING_SPEED_BIG_RANGE);

            _behavior.ChangeAnimatorSpeed(0.5f);
            _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING, false);
            _motor.Run();
        }
        else if (RpgPlayerController.Instance.BEHAVIOR.IsSwimming && !RpgPlayerController.Instance.IsMoving)
        {
            RunToPlayerForward(SWIMMING_SPEED_SMALL_RANGE * 0.1f, SWIMMING_SPEED_BIG_RANGE * 0.1f);

            _behavior.ChangeAnimatorSpeed(0.5f);
            _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING, false);
            _motor.Run();
        }
        else
        {
            RunToPlayer();

            _behavior.ChangeAnimatorSpeed(1.0f);
            _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING, false);
            _motor.Run();
        }
    }

    void CheckUpdate()
    {
        if(_paused)
            return;

        UpdateTimer();

        // Counting only while above EPS makes StopAttack fire exactly once, on the frame the timer
        // crosses it. For example, 0.012 minus a 0.016 frame gives -0.004, which stops the attack.
        if(_attackTimeLeft > EPS)
        {
            _attackTimeLeft -= Time.deltaTime;

            if(_attackTimeLeft <= EPS)
            {
                StopAttack();
            }
        }
    }

    void UpdateTimer()
    {
        if(_timeLeft > 0)
        {
            _timeLeft -= Time.deltaTime;

            if(_timeLeft < 0)
                _timeLeft = 0;
        }
    }

    /// <summary>
    /// Pets flagged IsInteractNotFound are blocked only by an open character screen. Others also
    /// wait until RpgData.FindMate is true. Without a GameController, neither gate applies.
    /// </summary>
    void CheckFixedUpdate()
    {
        if(_paused)
            return;

        if (GameController.Instance != null)
        {
            if (IsInteractNotFound)
            {
                if (GameController.Instance.IsOpenedCharacterScreen)
                    return;
            }
            else
            {
                if (GameController.Instance.IsOpenedCharacterScreen || !RpgData.FindMate)
                    return;
            }
        }

        switch(_aiState)
        {
            case AiState.STATE_WANDERING:
                ChangeState();
                CheckWanderSubState();
                break;

            case AiState.STATE_CHASING:
                CheckChasing();

                break;

            // This state is left through OnAttackEnded, through OnAttack finding a dead target, or
            // through the attack timer running out in CheckUpdate.
            case AiState.STATE_ATTACKING:
                LookAtTarget();

                _behavior.Attack();

                break;
            case AiState.STATE_EATING:
                LookAtTarget();

                _behavior.Eat();

                break;
        }
    }
}
