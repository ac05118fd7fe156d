// Stand-in for WalletConnect (WalletConnectSharp sign models, WalletConnectUnity core and modal): a sign-in
// service whose wallet approves a connection with the address in the WALLET_ADDRESS environment variable. Ready
// fires on the next frame after a handler is added (once per handler), SessionResumed telling whether a session
// was kept; Open makes the wallet approve on the next frame; Disconnect ends the session.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WalletConnectSharp.Sign.Models;
using WalletConnectSharp.Sign.Models.Engine;

namespace WalletConnectSharp.Sign.Models
{
    /// <summary>What a dapp asks for in one namespace (e.g. "algorand").</summary>
    public class ProposedNamespace
    {
        public string[] Methods;
        public string[] Chains;
        public string[] Events;
    }

    /// <summary>The namespaces a dapp requires, by namespace key.</summary>
    public class RequiredNamespaces : Dictionary<string, ProposedNamespace>
    {
    }

    /// <summary>What the wallet granted in one namespace; accounts are "namespace:reference:address".</summary>
    public class Namespace
    {
        public string[] Accounts;
    }

    public class Namespaces : Dictionary<string, Namespace>
    {
    }

    /// <summary>A chain id and an address on it.</summary>
    public class Caip25Address
    {
        public string Address;
    }

    public struct SessionStruct
    {
        public Namespaces Namespaces;

        /// <summary>The session's address on a chain ("algorand:...") or in a namespace ("algorand").</summary>
        public Caip25Address CurrentAddress(string chainId)
        {
            string key = chainId.Split(':')[0];
            Namespace granted = Namespaces[key];
            string account = granted.Accounts.FirstOrDefault(a => chainId.Contains(':')
                    ? a.StartsWith(chainId + ":", StringComparison.Ordinal)
                    : a.StartsWith(key + ":", StringComparison.Ordinal));
            if (account == null)
            {
                throw new ArgumentException("No account for " + chainId + " in the session");
            }
            int split = account.LastIndexOf(':');
            return new Caip25Address { Address = account.Substring(split + 1) };
        }
    }
}

namespace WalletConnectSharp.Sign.Models.Engine
{
    public class ConnectOptions
    {
        public RequiredNamespaces RequiredNamespaces;
    }
}

namespace WalletConnectUnity.Core
{
    public class WalletConnect
    {
        public static WalletConnect Instance { get; } = new WalletConnect();

        static WalletConnect()
        {
            EngineHost.Resetting += () => Instance.session = null;
        }

        private SessionStruct? session;

        /// <summary>The approved session; default (no namespaces) when none is active.</summary>
        public SessionStruct ActiveSession => session ?? default(SessionStruct);

        internal bool HasSession => session.HasValue;

        internal void Approve(RequiredNamespaces required, string address)
        {
            Namespaces granted = new Namespaces();
            foreach (KeyValuePair<string, ProposedNamespace> wanted in required)
            {
                string[] chains = wanted.Value.Chains ?? Array.Empty<string>();
                granted[wanted.Key] = new Namespace { Accounts = chains.Select(chain => chain + ":" + address).ToArray() };
            }
            session = new SessionStruct { Namespaces = granted };
        }

        internal void EndSession()
        {
            session = null;
        }
    }
}

namespace WalletConnectUnity.Modal
{
    using WalletConnectUnity.Core;

    public enum ViewType
    {
        ConnectAndSign
    }

    public class WalletConnectModalOptions
    {
        public ConnectOptions ConnectOptions;
    }

    public class ModalReadyEventArgs : EventArgs
    {
        internal ModalReadyEventArgs(bool sessionResumed)
        {
            SessionResumed = sessionResumed;
        }

        public bool SessionResumed { get; }
    }

    public static class WalletConnectModal
    {
        private static readonly List<EventHandler<ModalReadyEventArgs>> waiting =
            new List<EventHandler<ModalReadyEventArgs>>();
        private static int generation;

        static WalletConnectModal()
        {
            EngineHost.Resetting += () =>
            {
                waiting.Clear();
                generation++;
            };
        }

        /// <summary>Raised for each handler once, on the frame after it was added (unless removed before).</summary>
        public static event EventHandler<ModalReadyEventArgs> Ready
        {
            add
            {
                if (value == null)
                {
                    return;
                }
                waiting.Add(value);
                EngineHost.Post(() =>
                {
                    if (waiting.Remove(value))
                    {
                        value(null, new ModalReadyEventArgs(WalletConnect.Instance.HasSession));
                    }
                });
            }
            remove
            {
                waiting.Remove(value);
            }
        }

        /// <summary>Shows the connection request; the wallet approves it on the next frame when WALLET_ADDRESS is set.</summary>
        public static void Open(WalletConnectModalOptions options, ViewType viewType)
        {
            string address = Environment.GetEnvironmentVariable("WALLET_ADDRESS");
            if (string.IsNullOrEmpty(address))
            {
                return;
            }
            int opened = generation;
            RequiredNamespaces required = options?.ConnectOptions?.RequiredNamespaces ?? new RequiredNamespaces();
            EngineHost.Post(() =>
            {
                if (opened == generation)
                {
                    WalletConnect.Instance.Approve(required, address);
                }
            });
        }

        public static void Disconnect()
        {
            WalletConnect.Instance.EndSession();
        }
    }
}
