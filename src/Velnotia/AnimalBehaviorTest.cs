/*
 * Drives an Animator through named triggers in response to gameplay calls. Each action method
 * calls EnableState, which turns an AnimalState into a trigger and records it as State, then
 * clears every Is* latch with TurnAllStatesOff and sets its own, so repeating the same action is
 * ignored until a different action runs. While IsAttacking is true, EnableState drops every
 * request. Attack and Attack2 set that flag, and a coroutine clears it when the attack clip ends
 * and then raises OnAttackEnded. Die sets its trigger directly, and the exit helpers set integer
 * parameters that select which locomotion state the animator returns to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Velnotia
{
    /// <summary>
    /// Unity adds an Animator alongside this component, so the reference cached in Awake is
    /// available to every later call.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class AnimalBehaviorTest : MonoBehaviour
    {
        /// <summary>
        /// Invoked after IsAttacking is cleared, so a handler can start the next Attack straight
        /// away.
        /// </summary>
        public Action OnAttackEnded;
        /// <summary>
        /// Values are explicit. setUpExit writes the first four (0–3) as the exit integer, and the
        /// serialized _state field stores the number, so renumbering changes what saved inspector
        /// values mean.
        /// </summary>
        public enum AnimalState
        {
            //walking
            ANIMAL_IDLE = 0,                        //0
            ANIMAL_WALKING = 1,                     //1
            ANIMAL_RUNNING = 2,                     //2
            ANIMAL_WALKING_BACK = 3,                //3

            ANIMAL_ROARING = 4,                     //4
            ANIMAL_ATTACKING = 5,                   //5

            ANIMAL_DEAD = 6,                        //6

            //elephant & bear
            ANIMAL_LAY_DOWN = 7,                    //7
            ANIMAL_EATING = 8,                      //8
            ANIMAL_END_EAT = 9,                      //9
            //bear
            ANIMAL_SLEEP = 10,                      //10
            ANIMAL_WOKE_UP = 11,                    //11
            //tp animator 
            //shared
            ANIMAL_JUMP = 12,                       //12
            //child
            ANIMAL_OPEN_MOUSE = 13,                 //13
            ANIMAL_START_JOY = 14,                  //14
            ANIMAL_END_JOY = 15,                    //15
            ANIMAL_START_CHEW = 16,                //16
            ANIMAL_END_CHEW = 17,                  //17
            //adult tiger
            ANIMAL_ATTACK2 = 18,                 //18
            ANIMAL_CHILD_BEEN_GRABBED = 19,   //19
            ANIMAL_POUNCED=20,
        }

        /// <summary>
        /// Holds the last state EnableState sent a trigger for, or DEAD after Die.
        /// </summary>
        [SerializeField]
        AnimalState _state;
        private Animator _animator;

        bool _isAlive = true;
        public AnimalState State
        {
            get { return _state; }
            // Assigning State fires no trigger, and a later EnableState for the same value is
            // skipped unless it is forced.
            set
            {
                _state = value;
            }
        }
        public bool IsAlive
        {
            get { return _isAlive; }
            set { _isAlive = value; }
        }
        /// <summary>
        /// These latches are cleared together by TurnAllStatesOff. IsEat and IsAttacking can only
        /// be set inside this class.
        /// </summary>
        public bool IsEndEat { get; set; }
        public bool IsJump { get; set; }
        public bool IsSleep { get; set; }
        public bool IsRoar { get; set; }
        public bool IsEat { get; private set; }
        public bool IsLayDown { get; set; }
        public bool IsAttacking { get; private set; }

        void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
        }

        public void BeenPounced()
        {
            EnableState(AnimalState.ANIMAL_POUNCED);
        }

        public void Grabbed()
        {
            EnableState(AnimalState.ANIMAL_CHILD_BEEN_GRABBED);
        }

        public void OpenMouse()
        {
            EnableState(AnimalState.ANIMAL_OPEN_MOUSE);
        }

        public void Chew()
        {
            EnableState(AnimalState.ANIMAL_START_CHEW);
        }

        public void Joy()
        {
            // EndJoyID is set before the StartJoy trigger. Joy is not forced, so while State is
            // already START_JOY only the integer changes.
            SetExitJoy(2);
            EnableState(AnimalState.ANIMAL_START_JOY);
        }

        public void EndJoy(int ID)
        {
            // The caller's ID is written to EndJoyID before the EndJoy trigger fires.
            SetExitJoy(ID);
            EnableState(AnimalState.ANIMAL_END_JOY);
        }

        /// <summary>
        /// Clears all seven latches, IsAttacking included, but leaves State and IsAlive unchanged.
        /// </summary>
        public void TurnAllStatesOff()
        {
            IsLayDown = false;
            IsEat = false;
            IsEndEat = false;
            IsAttacking = false;
            IsSleep = false;
            IsRoar = false;
            IsJump = false;
        }

        public void LayDown()
        {
            if (!IsLayDown && !IsAttacking)
            {
                // IsSleep is read before TurnAllStatesOff clears it. A sleeping animal gets
                // StartWokeUp instead of StartLayDown, and IsLayDown is set either way.
                EnableState(IsSleep ? AnimalState.ANIMAL_WOKE_UP : AnimalState.ANIMAL_LAY_DOWN, true);
                TurnAllStatesOff();
                IsLayDown = true;
            }
        }

        public void Eat()
        {
            // This guard stops StartEating from refiring while eating. Any other action's
            // TurnAllStatesOff reopens it. A call during an attack is dropped, as EnableState
            // would drop its trigger.
            if (!IsEat && !IsAttacking)
            {
                EnableState(AnimalState.ANIMAL_EATING, true);
                TurnAllStatesOff();
                IsEat = true;
            }
        }

        public void EndEat()
        {
            if (!IsEndEat && !IsAttacking)
            {
                // Not forced: if State is already END_EAT, the flag is still set but no EndEating
                // trigger fires.
                EnableState(AnimalState.ANIMAL_END_EAT);
                TurnAllStatesOff();
                IsEndEat = true;
            }
        }

        public void Sleep()
        {
            if (!IsSleep && !IsAttacking)
            {
                // Forced, so StartSleeping fires even when State is still SLEEP.
                EnableState(AnimalState.ANIMAL_SLEEP, true);
                TurnAllStatesOff();


                IsSleep = true;
            }
        }

        public void Roar()
        {
            if (!IsRoar && !IsAttacking)
            {
                EnableState(AnimalState.ANIMAL_ROARING, true);
                TurnAllStatesOff();

                IsRoar = true;
            }
        }

        public void Jump()
        {
            if (!IsJump && !IsAttacking)
            {
                // Not forced, unlike the other guarded actions, so a Jump while State is already
                // JUMP sets IsJump without a trigger.
                EnableState(AnimalState.ANIMAL_JUMP);
                TurnAllStatesOff();
                IsJump = true;
            }
        }

        public void Attack()
        {
            if (!IsAttacking)
            {
                // The trigger is sent before IsAttacking becomes true. If the order were swapped,
                // EnableState would return early and no attack would play.
                EnableState(AnimalState.ANIMAL_ATTACKING, true);
                TurnAllStatesOff();
                // The coroutine body runs up to its first yield inside StartCoroutine, before
                // IsAttacking is set. Its initial wait keeps it from clearing the flag before it
                // has been raised.
                StartCoroutine(WaitForAttackToEnd());

                IsAttacking = true;
            }
        }

        public void Attack2()
        {
            if (!IsAttacking)
            {
                // Forced because EnableState's same-state exception covers only ANIMAL_ATTACKING.
                // Without force, a second Attack2 would send no trigger.
                EnableState(AnimalState.ANIMAL_ATTACK2, true);
                TurnAllStatesOff();
                StartCoroutine(WaitForAttackToEnd());

                IsAttacking = true;
            }
        }

        public void Die()
        {
            // Clearing the latches also clears IsAttacking, and the trigger is set directly rather
            // than through EnableState.
            TurnAllStatesOff();
            IsAlive = false;
            State = AnimalState.ANIMAL_DEAD;
            _animator.SetTrigger("StartDead");
        }

        public void ExitFromJump(AnimalState state)
        {
            // ExitFromJump and ExitFromAttack differ only in which integer parameter setUpExit
            // writes.
            setUpExit("ExitFromJump", state);
        }

        public void ExitFromAttack(AnimalState state)
        {
            setUpExit("ExitFromAttack", state);
        }

        public void EnableState(AnimalState s, bool force = false)
        {
            // Every trigger request made during an attack is discarded, not queued.
            if (IsAttacking)
            {
                return;
            }
            // State stays ATTACKING after an attack ends. Without this exception a second Attack
            // would never fire its trigger. A forced request likewise fires again in the same State.
            if (State != s || s == AnimalState.ANIMAL_ATTACKING || force)
            {
                // Every enum value has a case here. These names must match the trigger parameters
                // in the Animator controller.
                switch (s)
                {
                    case AnimalState.ANIMAL_IDLE:
                        _animator.SetTrigger("StartIdle");
                        break;
                    case AnimalState.ANIMAL_WALKING:
                        _animator.SetTrigger("StartWalk");
                        break;
                    case AnimalState.ANIMAL_RUNNING:
                        _animator.SetTrigger("StartRun");
                        break;
                    case AnimalState.ANIMAL_WALKING_BACK:
                        _animator.SetTrigger("StartWalkBack");
                        break;
                    case AnimalState.ANIMAL_ATTACKING:
                        _animator.SetTrigger("StartAttack");
                        break;
                    case AnimalState.ANIMAL_ATTACK2:
                        _animator.SetTrigger("StartAttack2");
                        break;
                    case AnimalState.ANIMAL_DEAD:
                        _animator.SetTrigger("StartDead");
                        break;
                    case AnimalState.ANIMAL_LAY_DOWN:
                        _animator.SetTrigger("StartLayDown");
                        break;
                    case AnimalState.ANIMAL_EATING:
                        _animator.SetTrigger("StartEating");
                        break;
                    case AnimalState.ANIMAL_END_EAT:
                        _animator.SetTrigger("EndEating");
                        break;
                    case AnimalState.ANIMAL_ROARING:
                        _animator.SetTrigger("StartRoar");
                        break;
                    case AnimalState.ANIMAL_SLEEP:
                        _animator.SetTrigger("StartSleeping");
                        break;
                    case AnimalState.ANIMAL_WOKE_UP:
                        _animator.SetTrigger("StartWokeUp");
                        break;
                    case AnimalState.ANIMAL_JUMP:
                        _animator.SetTrigger("StartJump");
                        break;
                    case AnimalState.ANIMAL_START_JOY:
                        _animator.SetTrigger("StartJoy");
                        break;
                    case AnimalState.ANIMAL_END_JOY:
                        _animator.SetTrigger("EndJoy");
                        break;
                    case AnimalState.ANIMAL_OPEN_MOUSE:
                        _animator.SetTrigger("StartOpenMouse");
                        break;
                    case AnimalState.ANIMAL_START_CHEW:
                        _animator.SetTrigger("StartChew");
                        break;
                    case AnimalState.ANIMAL_END_CHEW:
                        _animator.SetTrigger("EndChew");
                        break;
                    case AnimalState.ANIMAL_CHILD_BEEN_GRABBED:
                        _animator.SetTrigger("BeenGrabbed");
                        break;
                    case AnimalState.ANIMAL_POUNCED:
                        _animator.SetTrigger("StartStan");
                        break;
                }
                // State changes only when a trigger was sent. For example, State WALKING with
                // EnableState(WALKING) does nothing, while EnableState(RUNNING) fires StartRun and
                // makes State RUNNING.
                State = s;
            }
        }

        void setUpExit(string exitParam, AnimalState state)
        {
            // Only the four locomotion states map to a value (0–3). Any other state leaves the
            // parameter at its previous value.
            if (state == AnimalState.ANIMAL_IDLE)
            {
                _animator.SetInteger(exitParam, 0);
            }
            if (state == AnimalState.ANIMAL_WALKING)
            {
                _animator.SetInteger(exitParam, 1);
            }
            if (state == AnimalState.ANIMAL_RUNNING)
            {
                _animator.SetInteger(exitParam, 2);
            }
            if (state == AnimalState.ANIMAL_WALKING_BACK)
            {
                _animator.SetInteger(exitParam, 3);
            }
        }

        void SetExitJoy(int ID)
        {
            // A plain integer parameter that the animator reads when the joy triggers fire.
            _animator.SetInteger("EndJoyID", ID);
        }

        void EndRoar()
        {
            IsRoar = false;
        }

        void EndJump()
        {
            IsJump = false;
        }

        void EndAttack()
        {
        }

        /// <summary>
        /// Waits a fixed 0.8 s first. After that it keeps waiting while layer 0 is in a transition,
        /// or while the current state is "Attack" or "Attack 2" and has not reached 99% of its
        /// clip. For a 2 s attack entered right away, the wait ends near 1.98 s. If neither state
        /// is current once the 0.8 s are up, it ends at once.
        /// </summary>
        IEnumerator WaitForAttackToEnd()
        {
            yield return new WaitForSeconds(0.8f);
            // normalizedTime advances with animator speed, so ChangeAnimatorSpeed stretches or
            // shortens this loop but not the fixed wait.
            while (_animator.IsInTransition(0) ||
                   ((_animator.GetCurrentAnimatorStateInfo(0).IsName("Attack") || _animator.GetCurrentAnimatorStateInfo(0).IsName("Attack 2")) &&
                    _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f))
            {
                yield return null;
            }

            // Cleared before the callback so that handlers see the animal as free to act.
            IsAttacking = false;
            if (OnAttackEnded != null)
            {
                OnAttackEnded();
            }
        }

        public void ChangeAnimatorSpeed(float speed)
        {
            // Scales playback for every layer of this Animator. At 0.5, an attack clip takes twice
            // as long before WaitForAttackToEnd releases.
            _animator.speed = speed;
        }
    }
}
