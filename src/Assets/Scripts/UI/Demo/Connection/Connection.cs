/*
 * Keeps one persistent instance that checks the game version, connects an Algorand wallet through
 * WalletConnect, and then reads the wallet's holdings from the indexer. Awake starts the GAT
 * version coroutine. When that request succeeds, GAT writes its version field and calls back
 * VerifyVersion here through the static instance. If the versions match, SendQRCode subscribes to
 * the modal's Ready event. Either a resumed session or the continue button then leads to
 * ContinueResumedSession. That stores myAddr, loads DemoMenu and fills validatedIDs. myAddr and
 * the shared indexer client are also what GetCoinBalance uses later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Algorand.Unity;
using Algorand.Unity.Indexer;
using Cysharp.Threading.Tasks;
using Scripts.GAT;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WalletConnectSharp.Sign.Models;
using WalletConnectSharp.Sign.Models.Engine;
using WalletConnectUnity.Core;
using WalletConnectUnity.Modal;

namespace Assets.Scripts.UI.Demo.Connection
{
    public class Connection : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance's Awake. GAT reaches this object through it when its version
        /// request completes.
        /// </summary>
        public static Connection instance;
        public Button btnContinue;
        public GameObject myFrame;
        public string myAddr;
        public string IndexerHealth { get; set; }

        /// <summary>
        /// One indexer client, created with no extra headers, shared by the health check, the asset
        /// verification and the balance lookup.
        /// </summary>
        private IndexerClient indexer =
            new IndexerClient("https://mainnet-idx.algonode.cloud", Array.Empty<Header>());

        public Button btnConnect;

        [Space]
        public UnityEvent<string> onCheckIndexerStatus;

        public int assetCuantity;
        public Algorand.Unity.Indexer.AssetHolding[] Assets { get; set; }
        /// <summary>
        /// Its version field stays unset until its VerifyVersion coroutine gets a successful
        /// response. VerifyVersion below reads it only after that callback.
        /// </summary>
        private readonly GAT gat = new GAT();
        /// <summary>
        /// Filled only by VerifyWalletAssets, which appends. Nothing in this class clears it.
        /// </summary>
        public List<int> validatedIDs = new();
        private string projectVersion;
        public Text versionText;
        public Text wrongVersionText;
        public bool continueExcecuted;
        private string apiVersion;

        private void Awake()
        {
            // Started before the singleton check. The coroutine's first yield waits on the web
            // request, so instance is assigned below before the callback reads
            // Connection.instance.
            StartCoroutine(gat.VerifyVersion());
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                // A second copy removes itself and returns, so only the first object is kept
                // across scenes.
                Destroy(gameObject);
                return;
            }

            // Keeps this object alive through LoadScene("DemoMenu"), so myAddr and validatedIDs
            // survive the scene change.
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            // Forget runs the check without Start waiting for it. The login music starts at once.
            CheckIndexerStatusAsync().Forget();

            AudioManager.instance.Play("LoginTheme");
        }

        private async UniTaskVoid CheckIndexerStatusAsync()
        {
            // Only the error half of the result is used. A healthy indexer raises no event, so
            // listeners hear only about failures.
            var (err, _) = await indexer.MakeHealthCheck();

            if (err)
            {
                IndexerHealth = $"Indexer not working: {err.Message}";
                onCheckIndexerStatus?.Invoke(IndexerHealth);
                return;
            }
        }

        public void SendQRCode()
        {
            // The handler runs later, when the modal reports Ready, not during this call. Each
            // call to SendQRCode adds another handler.
            WalletConnectModal.Ready += (sender, args) =>
                                        {
                                            if (args.SessionResumed)
                                            {
                                                print("Sesion resumed succesfully");
                                                var acc = WalletConnect.Instance.ActiveSession.Namespaces;
                                                var _session = WalletConnect.Instance.ActiveSession;
                                                // Uses the first namespace key of the active session
                                                // to pick the current address.
                                                var myAddress = _session.CurrentAddress(acc.Keys
                                                                          .FirstOrDefault())
                                                                  .Address;
                                                myAddr = myAddress;
                                                // A resumed session skips the continue button and
                                                // goes straight to the next scene.
                                                ContinueResumedSession();
                                                print(myAddress);
                                            }
                                            else
                                            {
                                                print("No sesion resumed");
                                                // Asks the wallet for a single algorand namespace
                                                // with the algo_signTxn method, one chain id and the
                                                // accountChanged event.
                                                var requiredNamespaces = new RequiredNamespaces
                                                                         {
                                                                             {
                                                                                 "algorand",
                                                                                 new ProposedNamespace
                                                                                 {
                                                                                     Methods = new[]
                                                                                     {
                                                                                         "algo_signTxn"
                                                                                     },
                                                                                     Chains = new[]
                                                                                     {
                                                                                         "algorand:wGHE2Pwdvd7S12BL5FaOP20EGYesN73k"
                                                                                     },
                                                                                     Events = new[]
                                                                                     {
                                                                                         "accountChanged"
                                                                                     }
                                                                                 }
                                                                             }
                                                                         }
                                                                     ;

                                                var connectOptions = new ConnectOptions
                                                                     {
                                                                         RequiredNamespaces = requiredNamespaces
                                                                     }
                                                                     ;
                                                // Opens the modal in its ConnectAndSign view with
                                                // the required namespaces above.
                                                WalletConnectModal.Open(new WalletConnectModalOptions
                                                                        {
                                                                            ConnectOptions = connectOptions
                                                                        }
                                                                      , ViewType.ConnectAndSign);
                                                // The continue button is shown as soon as the modal
                                                // opens. Pressing it runs ContinueWithButton, which
                                                // reads the session the user approved.
                                                btnContinue.gameObject.SetActive(true);
                                            }
                                        }
                ;
        }

        /// <summary>
        /// Order matters: the address is saved and handed to ServerManager while the login scene is
        /// still loaded, the music switches, DemoMenu loads, and the asset check starts without
        /// being awaited.
        /// </summary>
        public void ContinueResumedSession()
        {
            PlayerPrefs.SetString("MyAddress", myAddr);
            FindObjectOfType<ServerManager>().SetAddress(myAddr);
            AudioManager.instance.Play("CharacterSelectionTheme");
            AudioManager.instance.Pause("LoginTheme");
            SceneManager.LoadScene("DemoMenu");
            VerifyWalletAssets();
        }

        /// <summary>
        /// Same address lookup as the resumed branch, used after a new connection has been approved
        /// in the modal.
        /// </summary>
        public void ContinueWithButton()
        {
            print("Sesion resumed succesfully");
            var acc = WalletConnect.Instance.ActiveSession.Namespaces;
            var myAddress =
                WalletConnect.Instance.ActiveSession.CurrentAddress(acc.Keys.FirstOrDefault()).Address;

            myAddr = myAddress;
            ContinueResumedSession();
            print(myAddress);
        }

        public void DisconnectWC()
        {
            WalletConnectModal.Disconnect();
            // Quit waits three seconds before closing the application. It needs this object to
            // stay active to run.
            StartCoroutine(Quit());
        }

        /// <summary>
        /// Does nothing when myAddr is null or empty. A lookup error is only printed, and
        /// validatedIDs is left unchanged.
        /// </summary>
        public async UniTaskVoid VerifyWalletAssets()
        {
            if (!string.IsNullOrEmpty(myAddr))
            {
                var (err, result) = await indexer.LookupAccountByID(myAddr);

                if (err)
                {
                    print(err.Message);
                }
                else
                {
                    var account = result.Account;
                    foreach (var currentAsset in account.Assets)
                    {
                        // Only holdings with an amount of 1 or more count, so assets held with a
                        // zero balance are left out.
                        if (currentAsset.Amount >= 1)
                        {
                            validatedIDs.Add((int)currentAsset.AssetId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fixed asset id that GetCoinBalance looks for.
        /// </summary>
        public ulong GetCoinAssetId()
        {
            return 1229820904;
        }

        /// <summary>
        /// Returns 0 both when the lookup fails and when the account has no holding of the coin, so
        /// callers cannot tell these apart.
        /// </summary>
        public async UniTask<ulong> GetCoinBalance()
        {
            var coinId = GetCoinAssetId();
            var (err, result) = await indexer.LookupAccountByID(myAddr);

            if (err)
            {
                return 0;
            }
            else
            {
                var account = result.Account;
                foreach (var currentAsset in account.Assets)
                {
                    // Returns the amount of the first holding whose id matches.
                    if (currentAsset.AssetId == coinId)
                    {
                        return currentAsset.Amount;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Called by GAT after it fetches the backend version. The comparison is an exact string
        /// match, so "1.2" matches "1.2" but "1.2\n" would not.
        /// </summary>
        public void VerifyVersion()
        {
            projectVersion = Application.version;
            versionText.text = "V: " + projectVersion;
            apiVersion = gat.version;
            if (apiVersion == projectVersion)
            {
                // SendQRCode only registers the Ready handler. The wallet flow starts when the
                // modal fires Ready.
                SendQRCode();
                wrongVersionText.gameObject.SetActive(false);
            }
            else
            {
                wrongVersionText.gameObject.SetActive(true);
                // On a version mismatch the continue button is hidden, so the player cannot go on.
                btnContinue.gameObject.SetActive(false);
            }
        }

        public IEnumerator Quit()
        {
            yield return new WaitForSeconds(3);
            Application.Quit();
        }
    }
}
