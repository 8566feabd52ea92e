// Game's own trigger that the "EatPreyTrigger" prefab holds, put on a killed prey by EatPreySystem:
// while the player stands by the prey the eat panel is offered, and a completed meal eats it.
using UnityEngine;
using Velnotia;

public class EatPreyTrigger : MonoBehaviour
{
    private MobAi _prey;
    private EatButtonController _eatButton;

    private void OnTriggerEnter(Collider other)
    {
        _prey = GetComponentInParent<MobAi>();
        if (!RpgUtils.IsPlayer(other.gameObject) || _prey == null || _prey.IsEaten)
        {
            return;
        }

        // The prey is what the grab button takes in the mouth and what eating turns towards.
        RpgPlayerController.Instance.GrabTheVictimGO = _prey;
        EatUIController.Instance.Open();

        // Looked up once the panel is open, so it is the eat button shown there.
        _eatButton = FindObjectOfType<EatButtonController>();
        if (_eatButton != null)
        {
            _eatButton.OnEatCompleted += OnEaten;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            Leave();
        }
    }

    private void OnEaten()
    {
        _prey.SetEaten();
        RpgPlayerController.Instance.EatEnemy();
        AnalyticsController.EatPrey();
        Leave();
    }

    private void Leave()
    {
        // The panel stays while the prey is carried in the mouth.
        if (!RpgPlayerController.Instance.IsGrabbing)
        {
            EatUIController.Instance.Close();
        }

        if (_eatButton != null)
        {
            _eatButton.OnEatCompleted -= OnEaten;
            _eatButton = null;
        }
    }
}
