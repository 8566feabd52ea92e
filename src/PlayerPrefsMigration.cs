/*
 * On Awake, finds the file where the platform stores player preferences, reads it into a
 * dictionary of keys and values, and logs every value along with the keys in reverse order. On
 * Android it also loads the shared_prefs XML and logs its top-level nodes before parsing the same
 * file with PlistCS. On iPhone it parses the preferences plist. Other platforms return no keys.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

public class PlayerPrefsMigration : MonoBehaviour
{
    void Awake()
    {
        Debug.Log("[PlayerPrefsMigration] Awake");
        var keys = GetAllKeys();

        // Logs keys from the last to the first, in reverse of the dictionary's enumeration order.
        for (int i = keys.Length - 1; i >= 0; i--)
        {
            Debug.Log(keys[i]);
        }
    }


    // Gets all of the player preferences keys
    private string[] GetAllKeys()
    {
        // Android keeps preferences in shared_prefs under the app identifier. A missing file (no
        // preference saved yet) gives no keys.
        if(Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("[PlayerPrefsMigration]: android " + Application.identifier);
            // The application identifier is used both as the package directory and as the
            // preferences file name.
            var filePath = string.Format("/data/data/{0}/shared_prefs/{1}.xml",
                Application.identifier,
                Application.identifier);

            var keys = new string[0];

            var fileInfo = new FileInfo(filePath);

            Debug.Log("[PlayerPrefsMigration]: fileInfo " + fileInfo.ToString());

            if (!fileInfo.Exists)
            {
                return keys;
            }

            XmlDocument reader = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by the
            // file.
            reader.XmlResolver = null;
            reader.Load(filePath);

            // Only the document's direct children are logged, such as the declaration and the root
            // element, not individual preferences.
            foreach (var n in reader.ChildNodes)
            {
                Debug.Log("[PlayerPrefsMigration] node: " + n.ToString());
            }


            Debug.Log("*****************************************");


            var xFile = PlistCS.Plist.readPlist(fileInfo.FullName) as Dictionary<string, object>;


            // Keys are copied in the dictionary's enumeration order, and ShowAllPlayerPrefs then
            // logs their values.
            keys = new string[xFile.Count];

            xFile.Keys.CopyTo(keys, 0);

            ShowAllPlayerPrefs(xFile);

            return keys;

        }

        // If its iPhone then the plist settings file is read and converted to a dictionary object.
        // Then convert it to an array of strings and return this to the caller.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The iPhone preferences plist sits under the app's Library/Preferences directory and
            // is named after the identifier.
            var filePath = string.Format("/Apps/{0}/Library/Preferences/{1}.plist", Application.identifier, Application.identifier);

            var keys = new string[0];

            if (!string.IsNullOrEmpty(filePath))
            {
                var fileInfo = new FileInfo(filePath);
                var xFile = PlistCS.Plist.readPlist(fileInfo.FullName) as Dictionary<string, object>;
                keys = new string[xFile.Count];

                xFile.Keys.CopyTo(keys, 0);

                ShowAllPlayerPrefs(xFile);
            }

            return keys;
        }

        // Editor, desktop and any other platform return an empty array.
        var empty = new string[] {};

        return empty;
    }



    /// <summary>
    /// Logs only string, int and float values, all in the same format; values of any other type are
    /// skipped without a message.
    /// </summary>
    void ShowAllPlayerPrefs(Dictionary<string,object> keys)
    {
        foreach (var item in keys)
        {
            var itemKey = item.Key;
            var itemValue = item.Value;

            if(itemValue is string)
            {
                Debug.Log(string.Format("[PLayerPrefsMigration]: {0} : {1}", itemKey, itemValue));
            }
            else if(itemValue is int)
            {
                Debug.Log(string.Format("[PLayerPrefsMigration]: {0} : {1}", itemKey, itemValue));
            }
            else if (itemValue is float)
            {
                Debug.Log(string.Format("[PLayerPrefsMigration]: {0} : {1}", itemKey, itemValue));
            }
        }
    }
}
