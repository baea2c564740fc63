/*
 * MonoBehaviour that posts a form to the validation URL in a coroutine and hands the parsed
 * ResponseJson to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Acme.Market
{
    public class ValidatorListener : MonoBehaviour, IValidator
    {
        private ValidatorListener _listener;

        private void Awake()
        {
            if (_listener != null)
            {
                Destroy(this);
                return;
            }

            _listener = this;
            name = "IapValidationListener";
            // Keeps the object alive across scene loads so a running request coroutine is not cut
            // off.
            DontDestroyOnLoad(this);
        }

        public void RequestValidate(string url, WWWForm request, Action<ResponseJson> responseCode)
        {
            if (string.IsNullOrEmpty(url) || request == null)
            {
                D.Log("[Unity] ValidatorListener: RequestValidate: " + $"request or settings url is empty");
                // With an empty URL or no form the callback runs synchronously, before
                // RequestValidate returns, with a default reply whose IsPurchaseValid is false.
                responseCode(new ResponseJson());
                return;
            }

            StartCoroutine(Request(url, request, responseCode.Invoke));
        }

        private IEnumerator Request(string url, WWWForm request, Action<ResponseJson> responseCode)
        {
            var www = UnityWebRequest.Post(url, request);
            var buffer = new DownloadHandlerBuffer();
            www.downloadHandler = buffer;
            yield return www.SendWebRequest();

            // A fresh default reply is used on error, so failures reach the callback as an invalid
            // response rather than as an exception.
            var json = new ResponseJson();
            if (www.isHttpError || www.isHttpError || !string.IsNullOrEmpty(www.error))
            {
                D.Log("[Unity] ValidatorListener: Request: " + $"Error request, " + $" error = {www.error}" );
                
                responseCode?.Invoke(json);
            }
            else
            {
                D.Log("[Unity] ValidatorListener: Request: " + $"Complete request, " +
                        $" Json = {buffer.text}" );
                
                // FromJsonOverwrite only sets fields present in the body; missing ones keep their
                // defaults.
                JsonUtility.FromJsonOverwrite(buffer.text, json);
                responseCode?.Invoke(json);
            }
        }
    }
}
