/*
 * Drives an animal each frame through four states: wandering, running away, chasing and attacking.
 * One countdown timer is shared by all of them and serves as wander phase length, flee time or
 * chase time. Wandering alternates idle and walking phases. It switches to fleeing or chasing,
 * depending on isScared, when the living player comes within sense distance. Chasing turns into an
 * attack in hit range, and the attack-ended event sends the AI back to chasing, or to wandering if
 * the player died. LiveSystem events update the health bar and hide markers on death.
 */
using UnityEngine;
using System.Collections;

namespace  Velnotia.SimEngine
{
	/// <summary>
	/// Animal ai.
	/// </summary>
	[RequireComponent(typeof(AnimalBehaviorTest))]
	public class AnimalAi : MonoBehaviour 
	{
		public bool isScared = false;
		public string soundName;
		public float soundDelay;
		public float runAwayTime = 5f;
		public float chaseTime = 5f;
		public GameObject damagePrefab;
		public GameObject nameLabel;

		private AnimalBehaviorTest _behavior;
		private float _timeLeft;
		private AnimalMotor _motor;
		private Stats _stats;
		private WanderState _state;
		private Vector3 _runDir;
		private Animator _animator;
		private HealthBarWorld _hpBar;
		private LiveSystem _liveSys;
		private AiState _aiState = AiState.STATE_WANDERING;

		public enum WanderState
		{
			STATE_IDLE,
			STATE_WALKING
		};


		private enum AiState
		{
			STATE_WANDERING,
			STATE_RUNNUNG_AWAY,
			STATE_CHASING,
			STATE_ATTACKING
		};


		private void Awake () 
		{
			_behavior = GetComponent<AnimalBehaviorTest>();
			_behavior.OnAttackEnded += OnAttackEnded;
			// The int overload of Random.Range excludes its maximum, so the first wander phase
			// lasts 3 or 4 seconds.
			_timeLeft = Random.Range(3, 5);
			_motor = GetComponent<AnimalMotor>();
			_stats = GetComponent<Stats>();
			_animator = GetComponent<Animator>();
			_liveSys = GetComponent<LiveSystem>();
			// Needs LiveSystem on the same object, and the handlers below also expect
			// HealthBarWorld there.
			_liveSys.onDied += OnDied;
			_liveSys.onHealthChanged += OnTakeDamage;
			_hpBar = GetComponent<HealthBarWorld>();
		}

		private void OnTakeDamage()
		{
			_hpBar.SetHealthLevel(_liveSys.getHealthLevel());
		}

		private void OnDied()
		{
			BodyHider bh = gameObject.AddComponent<BodyHider>();
			bh.Activate();
			var marker = GetComponent<MapMarker>();
			// Expects a MapMarker component with its marker image assigned.
			Destroy(marker.MarkerImage.gameObject);
			_hpBar.BarBg.SetActive(false);
			if (nameLabel != null) {
				nameLabel.SetActive(false);
			}
		}

		private void OnAttackEnded()
		{
			// With the player dead, the timer is cleared so the next wandering frame starts a new
			// phase at once.
			if (!PlayerControllerTest.playerObject.IsAlive) {
				_timeLeft = 0;
				_aiState = AiState.STATE_WANDERING;
			} else {
				_aiState = AiState.STATE_CHASING;
			}
		}

		private void OnAttack()
		{
			var pLive = PlayerControllerTest.playerObject.GetComponent<LiveSystem>();
			// Damage is dealt once, on the frame chasing reaches hit range, with a fractional
			// attack value truncated.
			pLive.takeDamage((int)_stats.attack);
			StartCoroutine(PlayAttackSound());
		}

		private IEnumerator PlayAttackSound()
		{
			yield return new WaitForSeconds(soundDelay);
            GlobalAudioManager.PlaySound("attack");
		}

		private void UpdateTimer()
		{
			// The timer is clamped at exactly 0 so that the states can test it with == 0.
			if (_timeLeft > 0f) {
				_timeLeft -= Time.deltaTime;
				if (_timeLeft < 0f) {
					_timeLeft = 0f;
				}
			}
		}

		private void ChangeState()
		{
			if (_timeLeft == 0) {
				// From idle: turn to a random direction, then walk 4 to 9 whole seconds;
				// after walking, idle 4 to 7.
				if (_state == WanderState.STATE_IDLE) {
					transform.Rotate(0, Random.Range(0, 360), 0);
					_timeLeft = Random.Range(4, 10);
					_state = WanderState.STATE_WALKING;
				} else if (_state == WanderState.STATE_WALKING) {
					_timeLeft = Random.Range(4, 8);
					_state = WanderState.STATE_IDLE;
				}
			} 
		}

		private bool PlayerInRange()
		{
			if (!PlayerControllerTest.playerObject.IsAlive) {
				return false;
			}
			// Inclusive: a player exactly at senseDistance counts as in range.
			return Vector3.Distance(transform.position, PlayerControllerTest.playerObject.transform.position) <= _stats.senseDistance;
		}

		private bool PlayerInAttackRange()
		{
			if (!PlayerControllerTest.playerObject.IsAlive) {
				return false;
			}
			return Vector3.Distance(transform.position, PlayerControllerTest.playerObject.transform.position) <= _stats.hitDistance;
		}

		private void CheckWanderSubState()
		{
			switch (_state) {
			case WanderState.STATE_IDLE:
				_behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_IDLE, false);
				break;
			case WanderState.STATE_WALKING:
				_behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_WALKING, false);
				_motor.Walk();
				break;
			}
		}

		private void CheckWanderConditions()
		{
			if (PlayerInRange()) {
				if (isScared) {
					_aiState = AiState.STATE_RUNNUNG_AWAY;
					_timeLeft = runAwayTime;
					// The animal takes the player's facing, so its run goes the way the player
					// looks.
					transform.forward = PlayerControllerTest.playerObject.transform.forward;
				} else {
					_aiState = AiState.STATE_CHASING;
					_timeLeft = chaseTime;
				}
			}
		}

		private void Update()
		{
			// Dead animals skip all AI work.
			if (!_behavior.IsAlive) {
				return;
			}

			// enable animator so wander routine play properly
			if (!_animator.enabled) {
				_animator.enabled = true;
			}

			UpdateTimer();

			switch (_aiState) {
			case AiState.STATE_WANDERING:
				ChangeState();
				CheckWanderSubState();
				CheckWanderConditions();
				break;

			case AiState.STATE_RUNNUNG_AWAY:
				// Each frame in sense range refills the timer, so fleeing ends runAwayTime seconds
				// after the player leaves range; with 5, that is 5 seconds.
				if (PlayerInRange()) {
					_timeLeft = runAwayTime;
				}
				_behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING, false);
				_motor.Run();
				if (_timeLeft == 0) {
					_aiState = AiState.STATE_WANDERING;
				} 
				break;

			case AiState.STATE_CHASING:
				if (PlayerInRange()) {
					_timeLeft = chaseTime;
				}
				transform.LookAt(PlayerControllerTest.playerObject.transform);
				_behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING, false);
				_motor.Run();
				// The hit-range check comes before the timeout, so reaching the player wins even
				// on the frame the timer runs out.
				if (PlayerInAttackRange()) {
					_aiState = AiState.STATE_ATTACKING;
					OnAttack();
				} else if (_timeLeft == 0f || !PlayerControllerTest.playerObject.IsAlive) {
					_timeLeft = 0f;
					_aiState = AiState.STATE_WANDERING;
				}
				break;

			// No range check here; the state changes only when OnAttackEnded fires.
			case AiState.STATE_ATTACKING:
				_behavior.Attack();
				break;
			}
		}
	}
}
