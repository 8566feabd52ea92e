/*
 * Tracks an object's health in anti-cheat obscured types, against a maximum held in its Stats
 * component. decHealth clamps at zero, caps multiplayer hits at MAX_DMG and fires onDied once per
 * life, guarded by hasDied. incHealth clamps at the maximum and is refused after death until
 * Resurrect clears the flag. The NoCallbacks variants change health without notifying listeners.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

namespace Velnotia.SimEngine {
	public class LiveSystem : MonoBehaviour {
		const int MAX_DMG = 50;

		Stats _stats;
		public ObscuredInt CurrentHealth {
			get {
				return currentHealth;
			}
		}
		public ObscuredInt MaxHealth {
			get {
				return GetMaxHealth();
			}
		}
		ObscuredInt currentHealth;
		ObscuredBool hasDied = false;

		public Action onDied;
		public Action onHealthChanged;

		#region Mono

		public virtual void Awake() {
			_stats = GetComponent<Stats>();
			// Health starts full, and Stats must be on the same object because every
			// maximum-health read goes through it.
			currentHealth = GetMaxHealth();
		}

		public virtual void OnDestroy() {
		}

		#endregion

		#region Public API

		public virtual ObscuredInt GetMaxHealth() {
			return _stats.maxHealth;
		}

		public void RestoreHealth() {
			incHealth(GetMaxHealth());
		}

		public void DecHealthNoCallbacks(int amount) {
			if (amount < 0) {
				return;
			}

			currentHealth -= amount;

			if (currentHealth <= 0) {
				// Clamping at 1 instead of 0 means this path can never make isDead true or set
				// hasDied.
				currentHealth = 1;
			}
		}

		public void SetMaxHealth(int maxHealth) {
			_stats.maxHealth = maxHealth;
		}
		
		public void SetHealthNoCallbacks(int amount) {
			currentHealth = amount;
		}

		public void decHealth(int amount) {
			if (amount < 0) {
				Debug.LogError("Health amount must be a positive number");
				return;
			}

			if (LoadingSceneController.IsMultiplayerScene && amount > MAX_DMG) {
				// For example, a hit of 120 in a multiplayer scene removes only 50.
				amount = MAX_DMG;
			}

			currentHealth -= amount;

			if (currentHealth <= 0) {
				currentHealth = 0;

				if (!hasDied) {
					hasDied = true;
					if (onDied != null) {
						onDied();
					}
				}
			}

			if (onHealthChanged != null) {
				onHealthChanged();
			}
		}

		public void incHealth(int amount) {
			if (hasDied) {
				return;
			}

			if (amount < 0) {
				Debug.LogError("Life amount must be a positive number");
				return;
			}

			currentHealth = currentHealth + amount;
			if (currentHealth > GetMaxHealth()) {
				currentHealth = GetMaxHealth();
			}

			if (onHealthChanged != null) {
				onHealthChanged();
			}
		}

		public float getHealthLevel() {
			// Returns the fraction of maximum health; 30 of 120 gives 0.25.
			return ((float)CurrentHealth) / (float)GetMaxHealth();
		}

		public bool isDead() {
			return CurrentHealth == 0;
		}

		public bool takeDamage(int amount) {
			decHealth(amount);
			return isDead();
		}

		public bool FullHealth() {
			return CurrentHealth == MaxHealth;
		}

		public void Resurrect(bool fullHP) {
			// Clearing hasDied first is what lets the following incHealth run; from 0 health with
			// a maximum of 120, fullHP false restores 60.
			hasDied = false;
			if (fullHP) {
				incHealth(GetMaxHealth());
			}
			else {
				incHealth(GetMaxHealth() / 2);
			}
		}

		#endregion

		#region Multiplayer ONLY

		public int Id {
			 get {
				// In multiplayer, the PhotonView's viewID is read on first use and cached in _id;
				// offline, every instance reports 1.
				if (LoadingSceneController.IsMultiplayerScene) {
					if (_id == null) {
						_id = GetComponent<PhotonView>().viewID;
					}
					return _id.GetValueOrDefault();
				}
				else {
					return 1;
				}
			}
		}
		int? _id;

		#endregion
	}
}
