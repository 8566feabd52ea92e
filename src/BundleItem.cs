/*
 * Serializable catalogue entry for one bundle: its name, used for paths, URLs and lookup, plus
 * description text and a coin price used by the list UI.
 */
using System;

[Serializable]
public class BundleItem
{
    public string name;
    public string descName;
    public int price;

    #region Constructors

    public BundleItem()
    {

    }

    public BundleItem(string bundleName, string description, int price)
    {
        name = bundleName;
        descName = description;
        this.price = price;
    }

    #endregion

    public override string ToString()
    {
        return "Name: [" + name + "], desc [" + descName + "], price: ["+ price + "]";
    }
}
