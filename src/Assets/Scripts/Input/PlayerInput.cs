/*
 * Base component that samples animator state and the movement axes once per frame and hands them
 * to a subclass. Update caches layer 0's current and next state info and reads both axes. It then
 * refreshes the six Is* properties from the subclass checks, calls SetInput, and queues ResetInput
 * for the end of the frame. Awake fetches the Animator before calling Init, so subclasses can use
 * it there. ToggleRun keeps the run/walk flag and calls StartRunning or StartWalking.
 */
using System.Collections;

using UnityEngine;

using UnityLogger;

namespace Assets.Scripts.Input
{
    [RequireComponent(typeof(Animator))]
    public abstract class PlayerInput : MonoBehaviour
    {

        #region Static fields

        private static readonly ILog Log;

        #endregion

        /// <summary>
        /// A single cached end-of-frame wait, shared by every ResetInputRoutine that Update starts.
        /// </summary>
        readonly WaitForEndOfFrame EndOfFrameInterval = new WaitForEndOfFrame();

        protected Animator _animator;

        protected float _horizontal;
        protected float _vertical;

        protected AnimatorStateInfo _currentState;
        protected AnimatorStateInfo _nextState;

        bool _isRunning;

        static PlayerInput()
        {
            Log = LogManager.GetLogger("PlayerInput");
        }

        void Awake()
        {
            _animator = GetComponent<Animator>();

            Init();
        }

        void Update()
        {
            _currentState = _animator.GetCurrentAnimatorStateInfo(0);
            _nextState = _animator.GetNextAnimatorStateInfo(0);

            _vertical = InputController.GetVerticalAxis();
            _horizontal = InputController.GetHorizontalAxis();

            // Refreshes the Is* properties from the states just read, so outside readers see this
            // frame's values.
            CacheVals();

            SetInput();

            // Starts one coroutine per Update. Each one waits until the end of that frame, after
            // rendering, and then calls ResetInput.
            StartCoroutine(ResetInputRoutine());
        }

        IEnumerator ResetInputRoutine()
        {
            yield return EndOfFrameInterval;

            ResetInput();
        }

        void CacheVals()
        {
            IsSwimming = IsSwimmingImpl();
            IsAttacking = IsAttackingImpl();
            IsJumping = IsJumpingImpl();
            IsRoaring = IsRoaringImpl();
            IsSleeping = IsSleepingImpl();
            IsRunning = IsRunningImpl();
        }

        protected abstract void SetInput();

        protected virtual void ResetInput()
        {
        }

        protected virtual void Init()
        {
        }

        public void ToggleRun()
        {
            // _isRunning starts false, so the first call switches to running.
            if(_isRunning)
            {
                _isRunning = false;
                StartWalking();
            }
            else
            {
                _isRunning = true;
                StartRunning();
            }
        }

        protected abstract void StartRunning();

        protected abstract void StartWalking();

        public abstract void LayDown();
        public abstract void Eat();
        public abstract void Grab();
        public abstract void Roar();
        public abstract void Sleep();

        public abstract void Die();
        public abstract void Ressurect();

        protected abstract bool IsSwimmingImpl();
        protected abstract bool IsAttackingImpl();
        protected abstract bool IsJumpingImpl();
        protected abstract bool IsRoaringImpl();
        protected abstract bool IsSleepingImpl();
        protected abstract bool IsRunningImpl();

        public bool IsSwimming { get; private set; }
        public bool IsAttacking { get; private set; }
        public bool IsJumping { get; private set; }
        public bool IsRoaring { get; private set; }
        public bool IsSleeping { get; private set; }
        public bool IsRunning { get; private set; }
    }
}
