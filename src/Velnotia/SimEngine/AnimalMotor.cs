/*
 * Moves an animal with a CharacterController at the walk or run speed from its Stats, and turns it
 * by axis input scaled by turn speed and a cached turn-sensitivity setting. The setting is read
 * once in Awake and read again whenever RpgData raises its change event, which is subscribed only
 * while the component is enabled.
 */
using UnityEngine;

namespace Velnotia.SimEngine
{

	[RequireComponent( typeof(Stats))]
	public class AnimalMotor : AbstractMotor
	{
        private CharacterController _charController;
        private Stats _stats;

        private Transform _trans;

		void OnEnable()  
		{
			RpgData.OnChangeSensitivity += OnTurnSensitivityChanged;
		}

		void OnDisable() 
		{
			RpgData.OnChangeSensitivity -= OnTurnSensitivityChanged;
		}

        void Awake()
        {
            _charController = GetComponent<CharacterController>();
            _stats = GetComponent<Stats>();
            // _trans is set only when a CharacterController is present; every movement method
            // relies on it.
            if (_charController)
            {
                _trans = _charController.gameObject.transform;
            }
            OnTurnSensitivityChanged();
        }

		private float TurnSensitivityCached;
		
		private void OnTurnSensitivityChanged()
		{
			TurnSensitivityCached = RpgData.TurnSensitivity;
		}
		
		public override void Walk()
		{
			// SimpleMove applies gravity and ignores the vertical part of the velocity, so speed
			// is in units per second along the ground.
			_charController.SimpleMove(_trans.forward * _stats.walkSpeed);
		}

		public override void WalkBack()
		{
			_charController.SimpleMove(_trans.forward * _stats.walkSpeed * -1);
		}

		public override void Run()
		{
			_charController.SimpleMove(_trans.forward * _stats.runSpeed);
		}

		public override void Turn(float axisInput)
		{
			// Degrees around Y per call: an axis input of 0.5, turn speed 4 and sensitivity 2 give
			// 4 degrees.
			var rotation = axisInput*_stats.turnSpeed*TurnSensitivityCached;
			transform.Rotate(0,rotation,0);
		}
	}
}
