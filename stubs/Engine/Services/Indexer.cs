// Stand-in for the Algorand Unity SDK indexer client (Algorand.Unity, Algorand.Unity.Indexer): asks the indexer
// through WebTransport and answers (error, result) on the main loop on a later frame; the body is read with
// Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine.Networking;

namespace Algorand.Unity
{
    /// <summary>An extra HTTP header sent with every request of a client.</summary>
    public struct Header
    {
        public string Key;
        public string Value;
    }

    /// <summary>The error part of an answer; true in a condition when the request failed.</summary>
    public struct ErrorResponse
    {
        internal ErrorResponse(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public static implicit operator bool(ErrorResponse error)
        {
            return error.Message != null;
        }
    }
}

namespace Algorand.Unity.Indexer
{
    public class IndexerClient
    {
        private readonly string address;
        private readonly Header[] headers;

        public IndexerClient(string address, Header[] headers)
        {
            this.address = address.TrimEnd('/');
            this.headers = headers ?? Array.Empty<Header>();
        }

        public UniTask<(ErrorResponse, HealthCheck)> MakeHealthCheck()
        {
            return Get<HealthCheck>("/health");
        }

        public UniTask<(ErrorResponse, AccountResponse)> LookupAccountByID(string accountId)
        {
            return Get<AccountResponse>("/v2/accounts/" + Uri.EscapeDataString(accountId ?? ""));
        }

        private UniTask<(ErrorResponse, T)> Get<T>(string path)
        {
            TaskCompletionSource<(ErrorResponse, T)> answer = new TaskCompletionSource<(ErrorResponse, T)>();
            Dictionary<string, string> sent = new Dictionary<string, string>();
            foreach (Header header in headers)
            {
                sent[header.Key] = header.Value;
            }
            WebTransport.Send("GET", address + path, sent, null, reply =>
            {
                if (!reply.connected)
                {
                    answer.SetResult((new ErrorResponse(reply.statusText), default(T)));
                }
                else if (reply.statusCode >= 400)
                {
                    answer.SetResult((new ErrorResponse(reply.Text), default(T)));
                }
                else
                {
                    try
                    {
                        answer.SetResult((default(ErrorResponse), JsonConvert.DeserializeObject<T>(reply.Text)));
                    }
                    catch (JsonException e)
                    {
                        answer.SetResult((new ErrorResponse(e.Message), default(T)));
                    }
                }
            });
            return new UniTask<(ErrorResponse, T)>(answer.Task);
        }
    }

    /// <summary>The indexer's health answer; the game reads only whether it failed.</summary>
    public class HealthCheck
    {
    }

    public class AccountResponse
    {
        [JsonProperty("account")]
        public Account Account;
    }

    public class Account
    {
        [JsonProperty("assets")]
        public AssetHolding[] Assets = Array.Empty<AssetHolding>();
    }

    public struct AssetHolding
    {
        [JsonProperty("asset-id")]
        public ulong AssetId;

        [JsonProperty("amount")]
        public ulong Amount;
    }
}
