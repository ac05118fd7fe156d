// Stand-in for the match backend (/createGame, /gameStadistics): registers a match with a new id and keeps the
// statistics reported for it.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace WebServices
{
    internal sealed class MatchBackend
    {
        private readonly Dictionary<string, (string players, string type, string statistics)> games =
            new Dictionary<string, (string, string, string)>();

        /// <summary>The players, type and statistics kept for a game; null for an unknown id.</summary>
        internal (string players, string type, string statistics)? Game(string gameId) => games.TryGetValue(gameId, out var game) ? game : null;

        internal Reply Answer(Call call)
        {
            if (call.Method != "POST")
            {
                return null;
            }
            switch (call.Path)
            {
                case "/createGame":
                    string id = Guid.NewGuid().ToString("N").Substring(0, 24);
                    games[id] = (call.Form["players"], call.Form["type"], null);
                    return Reply.Json(new JsonObject { ["msg"] = "Juego creado correctamente", ["gameId"] = id });
                case "/gameStadistics":
                    string gameId = call.Form["gameId"] ?? "";
                    if (!games.TryGetValue(gameId, out var game))
                    {
                        return Reply.Json(new JsonObject { ["msg"] = "Juego no encontrado" }, 404);
                    }
                    games[gameId] = (game.players, game.type, call.Form["gameData"]);
                    return Reply.Json(new JsonObject { ["msg"] = "Estadisticas guardadas correctamente" });
                default:
                    return null;
            }
        }
    }
}
