/*
 * A creatable asset that holds a serialized array of actions or emotions, each a name with an
 * integer ID.
 */
using UnityEngine;

namespace MalbersAnimations
{
    [System.Serializable]
    public class ActionsEmotions
    {
        public string name;
        public int ID;
    }

	[CreateAssetMenu(menuName = "MalbersAnimations/ActionsEmotions")]
    public class Actions : ScriptableObject {

        [SerializeField]
        public ActionsEmotions[] actions;
    }
}
