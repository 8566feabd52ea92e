// Stand-in for Unity Standard Assets' PauseMenu: turning the menu off resumes time.
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public void MenuOff()
    {
        Time.timeScale = 1f;
    }
}
