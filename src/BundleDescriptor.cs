/*
 * Serializable per-bundle descriptor holding an MD5 hash string and a completion flag; a null or
 * empty hash makes it count as empty.
 */
using System;

[Serializable]
public class BundleDescriptor
{
    public string Md5Hash;
    public bool DownloadedCompletely;

    public BundleDescriptor()
    {
            
    }

    public BundleDescriptor(string md5)
    {
        Md5Hash = md5;
    }

    public bool IsEmpty()
    { 
        return String.IsNullOrEmpty(Md5Hash);
    }

    public override string ToString()
    {
        return "Hash: " + Md5Hash + ", downloaded completely? " + DownloadedCompletely;
    }
}
