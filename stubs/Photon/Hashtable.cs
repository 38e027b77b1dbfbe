// Stand-in for ExitGames.Client.Photon.Hashtable: the property table of rooms and players; a missing key reads as null.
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

        /// <summary>A copy with the string keys only: custom properties are keyed by strings.</summary>
        internal Hashtable StringKeys()
        {
            var copy = new Hashtable();
            foreach (KeyValuePair<object, object> pair in this)
                if (pair.Key is string) copy.Add(pair.Key, pair.Value);
            return copy;
        }

        /// <summary>Takes the string-keyed changes: a null value removes its key.</summary>
        internal void Merge(Hashtable changes)
        {
            foreach (KeyValuePair<object, object> pair in changes)
            {
                if (!(pair.Key is string)) continue;
                if (pair.Value == null) Remove(pair.Key);
                else base[pair.Key] = pair.Value;
            }
        }
    }
}
