// Stand-in for the REST JSON store the game reads and writes with its REST client: PUT /{key}.json keeps the body,
// GET gives it back ("null" when nothing is kept). Keyed by path alone, so every store host the code names shares it.
using System;
using System.Collections.Generic;

namespace WebServices
{
    internal sealed class JsonStore
    {
        private readonly Dictionary<string, string> kept = new Dictionary<string, string>();

        internal Reply Answer(Call call)
        {
            if (!call.Path.EndsWith(".json", StringComparison.Ordinal))
            {
                return null;
            }
            switch (call.Method)
            {
                case "PUT":
                    kept[call.Path] = call.Body;
                    return new Reply { Body = call.Body };
                case "GET":
                    return new Reply { Body = kept.TryGetValue(call.Path, out string body) ? body : "null" };
                default:
                    return null;
            }
        }
    }
}
