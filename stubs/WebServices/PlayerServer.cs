// Stand-in for the player server's PHP routes (/src/readplayer.php, /src/createplayer.php): one record per wallet
// address, read and created from form posts.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace WebServices
{
    /// <summary>
    /// Keeps one JSON record per posted address: a read returns a copy inside a data array, and a
    /// create for a known address changes nothing and answers with plain text.
    /// </summary>
    internal sealed class PlayerServer
    {
        private readonly Dictionary<string, JsonObject> players = new Dictionary<string, JsonObject>();

        internal Reply Answer(Call call)
        {
            if (call.Method != "POST")
            {
                return null;
            }
            string address = call.Form["address"] ?? "";
            switch (call.Path)
            {
                case "/src/readplayer.php":
                    if (!players.TryGetValue(address, out JsonObject player))
                    {
                        return Reply.Json(new JsonObject { ["msg"] = "address doesn't exist" });
                    }
                    return Reply.Json(new JsonObject
                    {
                        ["msg"] = "address exists - http response code 200",
                        ["data"] = new JsonArray(player.DeepClone())
                    });
                case "/src/createplayer.php":
                    if (players.ContainsKey(address))
                    {
                        return Reply.Text("address exists");
                    }
                    players[address] = new JsonObject
                    {
                        ["_id"] = Guid.NewGuid().ToString("N").Substring(0, 24),
                        ["address"] = address,
                        ["nickname"] = call.Form["nickname"] ?? "",
                        ["playerStadistics"] = new JsonObject(),
                        ["currentData"] = new JsonObject(),
                        ["totalInfo"] = new JsonObject { ["CountLogin"] = 0, ["LastSession"] = "", ["Lose"] = 0, ["Wins"] = 0 },
                        ["totalItems"] = new JsonObject { ["characters"] = new JsonArray(), ["pets"] = new JsonArray() }
                    };
                    return Reply.Json(players[address].DeepClone());
                default:
                    return null;
            }
        }
    }
}
