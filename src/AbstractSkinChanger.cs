/*
 * Base for components that reskin a SkinnedMeshRenderer from a SkinData and remember what they
 * applied; subclasses set Id, which keys the saved skins.
 */
using UnityEngine;

public abstract class AbstractSkinChanger : MonoBehaviour
{
    public string Id { get; set; }
    public SkinData CurrentSkinData { get; set; }
    public SkinnedMeshRenderer MeshRenderer;
    public bool IsUnlited;

    public void ChangeSkin(SkinData skinData)
    {
        if (skinData == null)
        {
            Debug.LogFormat("[{0}] : Skindata null", name);
            return;
        }

        CurrentSkinData = skinData;

        // Replaces the whole material array with a single material, picked by IsUnlited.
        MeshRenderer.materials = new[]
        {
            IsUnlited ? skinData.materialUnlited : skinData.materialReal
        };
    }
}
