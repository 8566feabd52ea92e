/*
 * Logs a success message through a named logger when BtnPress runs.
 */
using UnityEngine;

using UnityLogger;
public class Testeee : MonoBehaviour {
    private static ILog Log = LogManager.GetLogger("Testeee");

    public void BtnPress () {
        Log.Info("SUCCESS!");
    }
}
