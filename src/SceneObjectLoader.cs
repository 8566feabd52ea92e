/*
 * Looks up a prefab by exact name in PrefabDb.I.Objects and returns null when none matches.
 */
using MalbersAnimations;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

public static class SceneObjectLoader
{
	public static GameObject LoadGameObject(string name)
	{
        return PrefabDb.I.Objects.FirstOrDefault(x => x.name == name);
    }
}
