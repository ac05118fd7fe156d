// Stand-in for the game backend (the GAT and GLOGS routes): tells the game's version, moves assets on the ledger for
// the transaction routes, and keeps the lines the log routes send.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace WebServices
{
    internal sealed class GameBackend
    {
        /// <summary>The game's coin, which revoke_txn takes back (the id the game's code names for it).</summary>
        internal const ulong CoinAssetId = 1229820904;

        /// <summary>The code names no asset id for GMMR; the stand-in keeps it on the ledger under this one.</summary>
        internal const ulong GmmrAssetId = 1000001;

        private readonly Ledger ledger;
        private readonly Func<string> version;
        private readonly List<string> logLines = new List<string>();

        internal GameBackend(Ledger ledger, Func<string> version)
        {
            this.ledger = ledger;
            this.version = version;
        }

        internal Reply Answer(Call call)
        {
            string route = call.Path.TrimStart('/');
            if (call.Method == "GET" && route == "version")
            {
                return Reply.Text(version());
            }
            if (call.Method != "POST")
            {
                return null;
            }
            switch (route)
            {
                case "log_action":
                case "log_error":
                case "log_log_in":
                    logLines.Add(route + " " + call.Body);
                    return Reply.Json(new JsonObject { ["logged"] = logLines.Count });
                case "asset_txn":
                case "payment_txn":
                case "transfer_gmmr":
                case "revoke_txn":
                case "revoke_gmmr":
                    return Move(route, call.Json);
                default:
                    return null;
            }
        }

        private Reply Move(string route, JsonObject body)
        {
            string address;
            ulong amount, asset;
            try
            {
                address = (string)body["address"];
                amount = (ulong)body["amount"];
                asset = route switch
                {
                    "asset_txn" => (ulong)body["asset_id"],
                    "payment_txn" => 0,
                    "revoke_txn" => CoinAssetId,
                    _ => GmmrAssetId
                };
            }
            catch (Exception e) when (e is NullReferenceException || e is InvalidOperationException || e is FormatException)
            {
                return Reply.Json(new JsonObject { ["message"] = "expected amount, address (and asset_id)" }, 400);
            }
            if (string.IsNullOrEmpty(address))
            {
                return Reply.Json(new JsonObject { ["message"] = "no address" }, 400);
            }
            ulong held;
            if (route.StartsWith("revoke", StringComparison.Ordinal))
            {
                if (!ledger.Take(address, asset, amount, out held))
                {
                    return Reply.Json(new JsonObject { ["message"] = "the address holds less than " + amount }, 400);
                }
            }
            else
            {
                held = ledger.Give(address, asset, amount);
            }
            return Reply.Json(new JsonObject { ["address"] = address, ["asset_id"] = asset, ["holding"] = held });
        }
    }
}
