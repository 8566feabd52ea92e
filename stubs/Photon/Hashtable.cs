// Stand-in for the Photon client library's ExitGames.Client.Photon types: Hashtable and DebugLevel.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        /// <summary>A missing key reads as null, as in Photon's Hashtable.</summary>
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }
    }

    public enum DebugLevel : byte { }
}
