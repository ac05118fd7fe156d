// Stand-in for the chain's record of holdings behind the game backend and the Algorand indexer: per address, the
// amount of each asset (asset 0 is the chain's own currency, counted in micro-units). It starts empty; only the game
// backend's transaction routes change it.
using System.Collections.Generic;

namespace WebServices
{
    internal sealed class Ledger
    {
        private readonly Dictionary<string, SortedDictionary<ulong, ulong>> accounts =
            new Dictionary<string, SortedDictionary<ulong, ulong>>();

        /// <summary>The holdings of an address; null when nothing was ever sent to it.</summary>
        internal IReadOnlyDictionary<ulong, ulong> Holdings(string address)
        {
            return accounts.TryGetValue(address, out SortedDictionary<ulong, ulong> held) ? held : null;
        }

        internal ulong Give(string address, ulong asset, ulong amount)
        {
            if (!accounts.TryGetValue(address, out SortedDictionary<ulong, ulong> held))
            {
                accounts[address] = held = new SortedDictionary<ulong, ulong>();
            }
            held.TryGetValue(asset, out ulong had);
            return held[asset] = had + amount;
        }

        /// <summary>Takes an amount back; false, changing nothing, when the address holds less.</summary>
        internal bool Take(string address, ulong asset, ulong amount, out ulong left)
        {
            left = 0;
            IReadOnlyDictionary<ulong, ulong> held = Holdings(address);
            if (held == null || !held.TryGetValue(asset, out ulong had) || had < amount)
            {
                return false;
            }
            left = accounts[address][asset] = had - amount;
            return true;
        }
    }
}
