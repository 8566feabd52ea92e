/*
 * On start, picks which resource objects are active from the active scene's name. The game island
 * scene shows inGame and hides inHome, and the home island scene does the reverse. Any other scene
 * leaves every object as it was.
 */
using Velnotia;
using UnityEngine;

public class ResourceController : MonoBehaviour {
    public GameObject[] inGame;
    public GameObject[] inHome;

    void Start () {
        if (LoadingSceneController.CurrentSceneName == "HomeSceneIsland") {
            foreach (var r in inGame) {
                r.SetActive(false);
            }

            foreach (var r in inHome) {
                r.SetActive(true);
            }
        }

        if (LoadingSceneController.CurrentSceneName == "GameSceneIsland") {
            foreach (var r in inGame) {
                r.SetActive(true);
            }

            foreach (var r in inHome) {
                r.SetActive(false);
            }
        }
    }
}
