// Stand-in for ExitGames.Client.Photon.Hashtable (Photon's property table): a dictionary whose indexer gives null
// for a missing key instead of throwing.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }

        // Applies a property change set as the server does: a null value removes the key.
        internal void Merge(Hashtable changes)
        {
            if (changes == null) return;
            foreach (KeyValuePair<object, object> pair in changes)
            {
                if (pair.Value == null) Remove(pair.Key);
                else base[pair.Key] = pair.Value;
            }
        }
    }
}
