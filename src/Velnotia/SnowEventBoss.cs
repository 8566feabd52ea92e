/*
 * Reports this boss's death to SnowmanBossController when _ai.LS raises onDied.
 */
using UnityEngine;

namespace Velnotia
{
	public class SnowEventBoss : MonoBehaviour
	{
		private MobAi _ai;

		void Start()
		{
			_ai = GetComponent<MobAi>();
			_ai.LS.onDied += OnDied;
		}

		void OnDied()
		{
			SnowmanBossController.I.RegisterMobDead(gameObject);
		}


	}
}
