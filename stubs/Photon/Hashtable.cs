// Stand-in for the networking client (PUN classic) and its cloud: one local room in this process. This file: the client's Hashtable.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>The client's property table: a dictionary whose indexer gives null for a missing key.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }

        public new object this[object key]
        {
            get
            {
                object value;
                return key != null && TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }

        /// <summary>Sets every key of props here; a null value removes its key.</summary>
        internal void Merge(Hashtable props)
        {
            if (props == null) return;
            foreach (KeyValuePair<object, object> p in props)
            {
                if (p.Key == null) continue;
                if (p.Value == null) Remove(p.Key);
                else base[p.Key] = p.Value;
            }
        }

        /// <summary>True when every key of expected holds an equal value here (a null expected value: key absent).</summary>
        internal bool Matches(Hashtable expected)
        {
            if (expected == null) return true;
            foreach (KeyValuePair<object, object> p in expected)
                if (!Equals(this[p.Key], p.Value)) return false;
            return true;
        }
    }
}
