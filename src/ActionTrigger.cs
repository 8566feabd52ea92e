/*
 * Marks a trigger zone: when the player enters, it becomes the static CurrentTrigger and the
 * shared ActionButton shows its actionName, and leaving clears both. ActionButton later calls
 * InvokeActions to fire triggerAction.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class ActionTrigger : MonoBehaviour
{
    public UnityEvent onTriggerEnter;
    public UnityEvent onTriggerExit;
    public UnityEvent triggerAction;
    public string actionName = string.Empty;

    public bool takesTime;
    public float timeRequired;

    public static ActionTrigger CurrentTrigger;

    private void Awake()
    {
        // Forced to be a trigger so OnTriggerEnter and OnTriggerExit fire instead of physical
        // collisions.
        Collider col = GetComponent<Collider>();
        col.isTrigger = true;
    }

	public void InvokeActions()
	{
        if (triggerAction != null)
        {
            triggerAction.Invoke();
        }
	}

	private void OnTriggerEnter(Collider other)
	{
		// Other colliders are ignored; only objects RpgUtils.IsPlayer accepts change the current
		// trigger.
		if (RpgUtils.IsPlayer(other.gameObject))
		{
		    CurrentTrigger = this;
			if (onTriggerEnter != null) 
			{
				onTriggerEnter.Invoke();
			}
			ActionButton.Instance.SetText(actionName);
			ActionButton.Instance.ShowButton();		
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (RpgUtils.IsPlayer (other.gameObject)) 
		{
		    CurrentTrigger = null;
			if (onTriggerExit != null) 
			{
				onTriggerExit.Invoke ();
			}
			ActionButton.Instance.HideButton ();
		}
	}
}
