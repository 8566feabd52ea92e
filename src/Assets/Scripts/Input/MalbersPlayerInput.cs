/*
 * Drives a MalbersAnimations Animal from player input. Each frame the base PlayerInput reads the
 * axes and animator states and calls SetInput, which passes turn, forward movement, attack and
 * jump to the animal. Actions such as Eat, Roar or LayDown set the animal's flags and IDs.
 * ResetInput clears Action and Damaged at the end of every frame, so those flags last for about
 * one frame. After Ressurect, a coroutine forces a small forward input for 0.1 s.
 */
using UnityEngine;
using System.Collections;
using UnityLogger;
using System;
using Velnotia;

namespace Assets.Scripts.Input
{
    public class MalbersPlayerInput : PlayerInput
    {
        #region Statics
        private static readonly UnityLogger.ILog Log;

        /// <summary>
        /// Forward input used in place of the stick's vertical axis for 0.1 s after Ressurect.
        /// </summary>
        private const float CorrectVertialToRessurect = 0.32f;

        /// <summary>
        /// LAY_DOWN and ROAR are passed to SetIntID, while EAT, DRINK and SLEEP are passed to
        /// ActionEmotion after setting Action.
        /// </summary>
        const int EAT = 2;
        const int DRINK = 7;
        const int SLEEP = 6;
        const int LAY_DOWN = -100;
        const int ROAR = -3;

        /// <summary>
        /// Animator tag hashes, computed once in the static constructor and compared with tagHash
        /// in the state queries.
        /// </summary>
        static readonly int AttackHash;
        static readonly int JumpHash;

        #endregion

        static MalbersPlayerInput()
        {
            AttackHash = Animator.StringToHash("Attack Melee");

            JumpHash = Animator.StringToHash("Jump");

            Log = LogManager.GetLogger("MalbersPlayerInput");
        }

        /// <summary>
        /// A single cached wait, reused by every CorrectVertical run.
        /// </summary>
        readonly WaitForSeconds CorrectVerticalInterval = new WaitForSeconds(0.1f);

        MalbersAnimations.Animal _animal;
        
        bool _isCorrectVertical;

        Vector3 _moveAxis = Vector3.zero;

        float _turnSensitivity;

        protected override void Init()
        {
            _animal = GetComponent<MalbersAnimations.Animal>();
            // Takes the current saved value here, because the OnChangeSensitivity subscription
            // only updates it when that event is raised.
            OnTurnSensitivityChanged();
        }

        void OnEnable()
        {
            RpgData.OnChangeSensitivity += OnTurnSensitivityChanged;
        }

        void OnDisable()
        {
            RpgData.OnChangeSensitivity -= OnTurnSensitivityChanged;
        }

        void OnTurnSensitivityChanged()
        {
            _turnSensitivity = RpgData.TurnSensitivity;
        }

        protected override void SetInput()
        {
            // While dead, none of the animal's inputs or movement are updated this frame.
            if (_animal.Death)
            {
                return;
            }

            if (_isCorrectVertical)
            {
                _vertical = CorrectVertialToRessurect;
            }

            // The saved turn sensitivity scales the stick's turn; its default 0.5 leaves it as it is.
            _moveAxis.x = _horizontal * _turnSensitivity * 2;
            // With sensitivity 0.75 and the stick at 0.8, x above is 0.8 × 0.75 × 2 = 1.2. z is
            // the vertical axis, or 0.32 during the window after resurrection.
            _moveAxis.z = _vertical;

            _animal.Attack1 = InputController.IsAction(InputAction.Attack);
            _animal.Attack2 = InputController.IsAction(InputAction.SpecialAttack1);
            _animal.Jump = InputController.IsAction(InputAction.Jump);

            // Each frame that IsAction reports Run, the global running state flips once.
            if(InputController.IsAction(InputAction.Run))
            {
                GeneralActions.Instance.ToggleRunningState();
            }

            _animal.Move(_animal.MovementAxis = _moveAxis);
        }

        protected override void ResetInput()
        {
            _animal.Action = false;
            _animal.Damaged = false;
        }

        protected override void StartRunning()
        {
            _animal.Speed2 = false;
            _animal.Speed3 = true;
        }

        protected override void StartWalking()
        {
            _animal.Speed2 = true;
            _animal.Speed3 = false;
        }

        public override void LayDown()
        {
            _animal.Action = false;
            _animal.Stand = false;

            _animal.SetIntID(LAY_DOWN);
        }

        public override void Eat()
        {
            _animal.Action = true;
            _animal.ActionEmotion(EAT);
        }

        public override void Grab()
        {
            _animal.Action = true;
            _animal.ActionEmotion(DRINK);
        }

        public override void Roar()
        {
            _animal.Action = false;
            _animal.Damaged = true;
            _animal.SetIntID(ROAR);
        }

        public override void Sleep()
        {
            _animal.Action = true;
            _animal.ActionEmotion(SLEEP);
        }

        public override void Die()
        {
            _animal.Death = true;
        }

        public override void Ressurect()
        {
            _animal.Death = false;
            _animal.Stand = true;

            StartCoroutine(CorrectVertical());
        }

        /// <summary>
        /// Keeps _isCorrectVertical true for one 0.1 s wait, and SetInput reads it every frame. If
        /// Ressurect is called again inside that window, a second coroutine starts, and whichever
        /// finishes first clears the flag.
        /// </summary>
        IEnumerator CorrectVertical()
        {
            _isCorrectVertical = true;

            yield return CorrectVerticalInterval;

            _isCorrectVertical = false;
        }

        protected override bool IsSwimmingImpl()
        {
            return _currentState.IsTag("Swim");
        }

        protected override bool IsAttackingImpl()
        {
            // True while in an attack-tagged state, while moving into one, or while in a
            // jump-tagged state.
            return 
                _currentState.tagHash == AttackHash || 
                _nextState.tagHash == AttackHash ||
                _currentState.tagHash == JumpHash;
        }

        protected override bool IsJumpingImpl()
        {
            return _currentState.tagHash == JumpHash;
        }

        protected override bool IsRoaringImpl()
        {
            return _currentState.IsTag("Damage");
        }

        protected override bool IsSleepingImpl()
        {
            return _currentState.IsTag("Sleep");
        }

        protected override bool IsRunningImpl()
        {
            // Needs the Locomotion tag plus Speed3, the flag that StartRunning sets.
            return _currentState.IsTag("Locomotion") && _animal.Speed3;
        }
    }
}
