using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Scripts.GLOGS
{
    public class GLOGS
    {
        private static readonly string URI = "https://api.game-backend.example/";
        private static readonly string KEY = "YOUR_API_KEY";
        

        public IEnumerator LogErrorRoutine(string addr, string ErrorMsg)
        {
            
            string data    = "{\"err_msg\":\"" + ErrorMsg + "\",\"address\":\"" + addr + "\"}";
            using var     uwr    = new UnityWebRequest(URI + "log_error", "POST");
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
            if (uwr.result != UnityWebRequest.Result.Success)
                Debug.Log("Error While Sending: " + uwr.error);

            else
                Debug.Log("Received: " + uwr.downloadHandler.text);
        }

        public IEnumerator LogActionRoutine(string addr, string ActionMsg)
        {
            
            string data =
                "{\"action_msg\":\"" + ActionMsg + "\",\"address\":\"" + addr + "\"}";
            using var uwr = new UnityWebRequest(URI + "log_action",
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
            if (uwr.result != UnityWebRequest.Result.Success)
                Debug.Log("Error While Sending: " + uwr.error);

            else
                Debug.Log("Received: " + uwr.downloadHandler.text);
        }

        public IEnumerator LogLogInRoutine(string addr)
        {
            
            string data =
                "{\"address\":\"" + addr + "\"}";
            using var uwr = new UnityWebRequest(URI + "log_log_in",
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
            if (uwr.result != UnityWebRequest.Result.Success)
                Debug.Log("Error While Sending: " + uwr.error);

            else
                Debug.Log("Received: " + uwr.downloadHandler.text);
        }
    }
}
