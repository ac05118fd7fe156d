using System.Collections;
using System.Text;
using Assets.Scripts.UI.Demo.Connection;
using UnityEngine;
using UnityEngine.Networking;

namespace Scripts.GAT
{
    public class GAT
    {
        private static readonly string URI = "https://api.game-backend.example/";
        private static readonly string KEY = "YOUR_API_KEY";
        public string version;


        public IEnumerator MakeAssetTxn(uint amount, uint assetID, string address)
        {
            var data =
                $"{{\"amount\":{amount},\"asset_id\":{assetID},\"address\":\"{address}\"}}";
            var uwr = new UnityWebRequest(URI + "asset_txn",
                                          "POST");
            UTF8Encoding utf8 = new UTF8Encoding();
            
            //parsing data into raw bytes
            byte[] bodyRaw = utf8.GetBytes(data);
            uwr.SetRequestHeader("x-api-key", KEY);
            uwr.SetRequestHeader("Content-Type", "application/json");

            //set the raw data to the body of our request
            uwr.uploadHandler = new UploadHandlerRaw(bodyRaw);

            //request expects a return value in the body to handle
            uwr.downloadHandler = new DownloadHandlerBuffer();

            //send request and pause execution of procedure until we receive a response from API endpoint
            yield return uwr.SendWebRequest();

            //handle error
            if (uwr.result == UnityWebRequest.Result.ConnectionError)
                Debug.Log("Error While Sending: " + uwr.error);

            else
                Debug.Log("Received: " + uwr.downloadHandler.text);
        }

        public IEnumerator MakePayment(uint amount, string address)
        {
            var data =
                $"{{\"amount\":{amount},\"address\":\"{address}\"}}";
            var uwr = new UnityWebRequest(URI + "payment_txn",
                                          "POST");
            UTF8Encoding utf8 = new UTF8Encoding();
            //parsing data into raw bytes
            byte[] bodyRaw = utf8.GetBytes(data);
            uwr.SetRequestHeader("x-api-key", KEY);
            uwr.SetRequestHeader("Content-Type", "application/json");

            //set the raw data to the body of our request
            uwr.uploadHandler = new UploadHandlerRaw(bodyRaw);

            //request expects a return value in the body to handle
            uwr.downloadHandler = new DownloadHandlerBuffer();

            //send request and pause execution of procedure until we receive a response from API endpoint
            yield return uwr.SendWebRequest();

            //handle error
            if (uwr.result == UnityWebRequest.Result.ConnectionError)
                Debug.Log("Error While Sending: " + uwr.error);

            else
                Debug.Log("Received: " + uwr.downloadHandler.text);
        }

        public IEnumerator VerifyVersion()
        {
            var uwr = new UnityWebRequest(URI + "version",
                                          "GET");
            uwr.SetRequestHeader("x-api-key", KEY);
            uwr.downloadHandler = new DownloadHandlerBuffer();
            yield return uwr.SendWebRequest();
            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debug.Log("Error While Sending: " + uwr.error);
            }
            else
            {
                version = uwr.downloadHandler.text;
                Connection.instance.VerifyVersion();
                
            }  
            
        }
        public IEnumerator RevokeTxn(byte amount, string address)
        {
            var data =
                $"{{\"amount\":{amount},\"address\":\"{address}\"}}";
            var uwr = new UnityWebRequest(URI + "revoke_txn",
                                          "POST");
            UTF8Encoding utf8 = new UTF8Encoding();
            //parsing data into raw bytes
            byte[] bodyRaw = utf8.GetBytes(data);
            uwr.SetRequestHeader("x-api-key", KEY);
            uwr.SetRequestHeader("Content-Type", "application/json");

            //set the raw data to the body of our request
            uwr.uploadHandler = new UploadHandlerRaw(bodyRaw);

            //request expects a return value in the body to handle
            uwr.downloadHandler = new DownloadHandlerBuffer();

            //send request and pause execution of procedure until we receive a response from API endpoint
            yield return uwr.SendWebRequest();

            //handle error
            if (uwr.result == UnityWebRequest.Result.ConnectionError)
                Debug.Log("Error While Sending: " + uwr.error);

            else
                Debug.Log("Received: " + uwr.downloadHandler.text);
        }
        public IEnumerator RevokeGMMR(byte amount, string address)
        {
            var data =
                $"{{\"amount\":{amount},\"address\":\"{address}\"}}";
            var uwr = new UnityWebRequest(URI + "revoke_gmmr",
                                          "POST");
            UTF8Encoding utf8 = new UTF8Encoding();
            //parsing data into raw bytes
            byte[] bodyRaw = utf8.GetBytes(data);
            uwr.SetRequestHeader("x-api-key", KEY);
            uwr.SetRequestHeader("Content-Type", "application/json");

            //set the raw data to the body of our request
            uwr.uploadHandler = new UploadHandlerRaw(bodyRaw);

            //request expects a return value in the body to handle
            uwr.downloadHandler = new DownloadHandlerBuffer();

            //send request and pause execution of procedure until we receive a response from API endpoint
            yield return uwr.SendWebRequest();

            //handle error
            if (uwr.result == UnityWebRequest.Result.ConnectionError)
                Debug.Log("Error While Sending: " + uwr.error);

            else
                Debug.Log("Received: " + uwr.downloadHandler.text);
        }
        public IEnumerator TransferGMMR(byte amount, string address)
        {
            var data =
                $"{{\"amount\":{amount},\"address\":\"{address}\"}}";
            var uwr = new UnityWebRequest(URI + "transfer_gmmr",
                                          "POST");
            UTF8Encoding utf8 = new UTF8Encoding();
            //parsing data into raw bytes
            byte[] bodyRaw = utf8.GetBytes(data);
            uwr.SetRequestHeader("x-api-key", KEY);
            uwr.SetRequestHeader("Content-Type", "application/json");

            //set the raw data to the body of our request
            uwr.uploadHandler = new UploadHandlerRaw(bodyRaw);

            //request expects a return value in the body to handle
            uwr.downloadHandler = new DownloadHandlerBuffer();

            //send request and pause execution of procedure until we receive a response from API endpoint
            yield return uwr.SendWebRequest();

            //handle error
            if (uwr.result == UnityWebRequest.Result.ConnectionError)
                Debug.Log("Error While Sending: " + uwr.error);

            else
                Debug.Log("Received: " + uwr.downloadHandler.text);
        }
    }
}
