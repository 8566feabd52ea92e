/*
 * Static helpers that spawn floating text or objects above a GameObject, plus simple player and
 * combat checks. Positions come from the target's collider bounds. Several helpers read the
 * RpgPlayerController or GameController singletons, so those must exist when the helpers are
 * called.
 */
using UnityEngine;
using Velnotia;

public class RpgUtils
{
    /// <summary>
    /// Builds text such as "Crit! -25" or "-25", then forces a mesh rebuild so the TextMeshPro
    /// geometry matches the new text right away.
    /// </summary>
    public static void SpawnDamageLabelTMPro(GameObject o, GameObject prefab, int damage, bool crit = false)
    {
        string s = string.Empty;
        if (crit)
        {
            s += "Crit! ";
        }
        s += "-" + damage;
        var gameObject = SpawnTMProLabelOverObject(o, prefab);

        var tmpro = gameObject.GetComponent<TMPro.TextMeshPro>();
        tmpro.text = s;
        tmpro.ForceMeshUpdate();
    }

    public static void SpawnDamageLabel(GameObject o, GameObject prefab, int damage, bool crit = false)
    {
        string s = string.Empty;
        if (crit)
        {
            s += "Crit! ";
        }
        s += "-" + damage;
        SpawnLabelOverObject(o, prefab, s);
    }

    /// <summary>
    /// Spawns at the pivot raised by half the collider height, so a 2-unit-tall target at y 0 puts
    /// the label at y 1. The target needs a Collider, and the prefab needs a TextMesh in its
    /// children.
    /// </summary>
    public static void SpawnLabelOverObject(GameObject o, GameObject prefab, string textVal)
    {
        var collider = o.GetComponent<Collider>();
        float yOffset = collider.bounds.size.y / 2;
        var spawnPosition = o.transform.position;
        spawnPosition.y += yOffset;

        var damageLabel = GameObject.Instantiate(prefab);
        damageLabel.transform.position = spawnPosition;

        var damageText = damageLabel.GetComponentInChildren<TextMesh>();
        damageText.text = textVal;
    }

    public static GameObject SpawnTMProLabelOverObject(GameObject o, GameObject prefab)
    {
        var collider = o.GetComponent<Collider>();
        float yOffset = collider.bounds.size.y / 2;
        var spawnPosition = o.transform.position;
        spawnPosition.y += yOffset;

        var label = GameObject.Instantiate(prefab);
        label.transform.position = spawnPosition;
        // Aligns the label with the camera's forward direction so its text faces the view.
        label.transform.forward = GameController.Instance.PlayerCamera.transform.forward;
        
        return label;
    }

    /// <summary>
    /// Prefers a BoxCollider when one exists and raises by the full height, so a 2-unit-tall target
    /// at y 0 gets the object at y 2.
    /// </summary>
    public static GameObject SpawnGOOverObject(GameObject o, GameObject prefab)
    {
        var box_collider = o.GetComponent<BoxCollider>();
        var collider = box_collider != null ? o.GetComponent<BoxCollider>() : o.GetComponent<Collider>();

        float yOffset = collider.bounds.size.y;
        var spawnPosition = o.transform.position;
        spawnPosition.y += yOffset;

        var gameObject = GameObject.Instantiate(prefab);
        gameObject.transform.position = spawnPosition;
        return gameObject;
    }

    public static float DistanceToPlayer (GameObject o) {
        return Vector3.Distance(o.transform.position, RpgPlayerController.Instance.transform.position);
    }

	public static bool IsPlayer (GameObject o) {
        return RpgPlayerController.Instance.gameObject == o;
    }

	public static bool IsHomeCub (GameObject o) {
        return o.GetComponent<CubController>() != null;
    }

	/// <summary>
	/// The out value is set in both cases; it is null when the component is missing.
	/// </summary>
	public static bool IsWaterSystem(GameObject o, out AbstractWaterSystem abstractWaterSystem)
	{
		var waterSystem = o.GetComponent<AbstractWaterSystem>();
		abstractWaterSystem = waterSystem;
		return waterSystem != null;
	}

	/// <summary>
	/// Vector3.Angle gives 0 to 180 degrees with no sign, so hitAngle applies on both sides of
	/// forward, and height difference counts in both checks. With hitDistance 2 and hitAngle 45, a
	/// target 1.5 away at 30 degrees can be attacked, but one at 60 degrees cannot.
	/// </summary>
	public static CombatData GetCombatData(GameObject main, GameObject nearest, float hitDistance, float hitAngle)
    {
        var data = new CombatData();
        var distance = Vector3.Distance(main.transform.position, nearest.transform.position);

        var forward = main.transform.forward;
        var toOther = nearest.transform.position - main.transform.position;
        var angle = Vector3.Angle(forward, toOther);

        data.Distance = distance;
        data.Angle = angle;
        data.CanAttack = distance <= hitDistance && angle <= hitAngle;

        return data;
    }
}
