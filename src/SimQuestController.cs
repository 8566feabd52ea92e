/*
 * Component type that defines a serializable quest record with an integer Id and State.
 */
using UnityEngine;

public class SimQuestController : MonoBehaviour
{
    [System.Serializable]
    public class QuestDto
    {
        public int Id;
        public int State;
    }
}
