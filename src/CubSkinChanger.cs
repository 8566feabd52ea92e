/*
 * Skin changer for a cub. At Start it copies Id from the sibling CubIdHolder and then follows that
 * holder's id changes. Whenever CubController swaps LOD group, it re-targets the renderer and
 * reapplies the last saved skin for that Id.
 */
using UnityEngine;
using Velnotia;

[RequireComponent(typeof(CubIdHolder))]
public class CubSkinChanger : AbstractSkinChanger
{
	private CubIdHolder _cubIdHolder;

    void OnEnable()
    {
        var cubController = GetComponent<CubController>();
        if (cubController != null) cubController.OnLodGroupChanged += OnLodGroupChanged;
    }

    void OnDisable()
    {
        var cubController = GetComponent<CubController>();
        if (cubController != null) cubController.OnLodGroupChanged -= OnLodGroupChanged;
    }

	private void OnDestroy()
	{
        if (_cubIdHolder != null && _cubIdHolder.OnIdChanged != null)
			_cubIdHolder.OnIdChanged -= OnIdChanged;
	}

	private void Start()
	{
		_cubIdHolder = GetComponent<CubIdHolder>();
		_cubIdHolder.OnIdChanged += OnIdChanged;
		Id = _cubIdHolder.Id;
	}

	private void OnIdChanged(string newId)
	{
		if (!Id.Equals(newId))
			Id = newId;
	}

    private void OnLodGroupChanged(CubController.LodGroup lodGroup)
    {
        // Each LOD model has its own renderer, so MeshRenderer must be fetched again before
        // ChangeSkin, or the skin would land on the previous model's mesh.
        MeshRenderer = lodGroup.Model.GetComponentInChildren<SkinnedMeshRenderer>();
        ChangeSkin(SkinManager.GetLastSkinById(Id));
    }
}
