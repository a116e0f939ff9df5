// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: the property table of players and rooms.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    // A Dictionary whose indexer gives null for a missing key (the game reads absent properties as null).
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }
    }
}
