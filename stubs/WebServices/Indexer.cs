// Stand-in for the Algorand indexer's reads (/health, /v2/accounts/{address}) over the ledger the game backend moves.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace WebServices
{
    /// <summary>
    /// Serves GET /health and GET /v2/accounts/{address} from the shared Ledger, with asset 0 as
    /// the account amount; rounds stay 0 and is-frozen false, unlike the real indexer, which
    /// reports them.
    /// </summary>
    internal sealed class Indexer
    {
        private const string Accounts = "/v2/accounts/";
        private readonly Ledger ledger;

        internal Indexer(Ledger ledger)
        {
            this.ledger = ledger;
        }

        internal Reply Answer(Call call)
        {
            if (call.Method != "GET")
            {
                return null;
            }
            if (call.Path == "/health")
            {
                return Reply.Json(new JsonObject { ["db-available"] = true, ["message"] = "", ["round"] = 0 });
            }
            if (!call.Path.StartsWith(Accounts, StringComparison.Ordinal))
            {
                return null;
            }
            string address = Uri.UnescapeDataString(call.Path.Substring(Accounts.Length));
            IReadOnlyDictionary<ulong, ulong> held = ledger.Holdings(address);
            if (held == null)
            {
                return Reply.Json(new JsonObject { ["message"] = "no accounts found for address " + address }, 404);
            }
            JsonArray assets = new JsonArray();
            foreach (KeyValuePair<ulong, ulong> holding in held)
            {
                if (holding.Key != 0)
                {
                    assets.Add(new JsonObject { ["asset-id"] = holding.Key, ["amount"] = holding.Value, ["is-frozen"] = false });
                }
            }
            held.TryGetValue(0, out ulong currency);
            JsonObject account = new JsonObject { ["address"] = address, ["amount"] = currency, ["assets"] = assets };
            return Reply.Json(new JsonObject { ["account"] = account, ["current-round"] = 0 });
        }
    }
}
