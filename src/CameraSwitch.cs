/*
 * Cycles through the objects array, keeping only the selected one active and showing its name in
 * the text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSwitch : MonoBehaviour
{
    public GameObject[] objects;
    public Text text;

    private int m_CurrentActiveObject;

    private void OnEnable()
    {
        text.text = objects[m_CurrentActiveObject].name;
    }

    public void NextCamera()
    {
        // Wraps to 0 past the last entry: with 3 objects, index 2 moves to 0.
        var nextactiveobject = m_CurrentActiveObject + 1 < objects.Length ? m_CurrentActiveObject + 1 : 0;
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == nextactiveobject);
        }
        m_CurrentActiveObject = nextactiveobject;
        text.text = objects[m_CurrentActiveObject].name;
    }
}
