/*
 * Singleton that collects PerkController instances as they start and, every 10 seconds of frame
 * time, has each one update its timers. When a coin or meat perk registers, its OnPerkAdded is
 * wired to the matching icon highlight on CoinsUIController.
 */
using System.Collections.Generic;
using Velnotia;
using UnityEngine;

public class PerksManager : MonoBehaviour
{
    public static PerksManager Instance;


    private const float _timerUpdateRateSecs = 10f;

    private float _timePassed;

    private readonly List<PerkController> _perkControllers = new List<PerkController>();

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogFormat("[{0}] : copy was deleted", name);
            // Removes only this duplicate component, not its GameObject.
            Destroy(this);
            return;
        }

        Instance = this;
    }

    // Update is called once per frame
    private void Update()
    {
        _timePassed += Time.deltaTime;

        if (_timePassed > _timerUpdateRateSecs)
        {
            // The modulo keeps the overshoot: at 10.3 s, 0.3 s carries over, so the ticks don't
            // drift.
            _timePassed %= _timerUpdateRateSecs;
            UpdatePerksTimers();
        }
    }

    public void AddPerk(PerkController perkController)
    {
        if (perkController != null)
        {
            _perkControllers.Add(perkController);
            if (perkController.Type == PerkController.PerkType.COINS)
            {
                // CoinsUIController.Instance must already exist when a coin or meat perk starts.
                perkController.OnPerkAdded += CoinsUIController.Instance.HiglightCoinIcon;
            }
            
            if (perkController.Type == PerkController.PerkType.MEAT)
            {
                perkController.OnPerkAdded += CoinsUIController.Instance.HiglightMeatIcon;
            }

        }
    }

    private void UpdatePerksTimers()
    {
        foreach (var perkController in _perkControllers)
        {
            perkController.UpdateTimers();
        }
    }
}
