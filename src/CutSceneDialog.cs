/*
 * Serializable dialog: a name and the phrase keys shown in order.
 */
using System;

[Serializable]
public class CutSceneDialog
{
    public string dialogName;
    public string[] phraseKeys;
}
