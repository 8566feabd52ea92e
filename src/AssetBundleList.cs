/*
 * Serializable bundle catalogue: the entries plus a version number, which the manager compares
 * with the saved list; ToString prints one entry per line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssetBundleList
{
    public List<BundleItem> bundles = new List<BundleItem>();
    public int version = 1;

    public override string ToString()
    {
        var result = "Bundles:";
        foreach (var item in bundles)
        {
            result += "\n" + item.ToString();
        }
        return result;
    }
}
