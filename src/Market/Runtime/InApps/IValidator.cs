/*
 * Sends a WWWForm request to a url; the answer arrives as ResponseJson.
 */
using System;
using UnityEngine; // WWWForm 

namespace Acme.Market
{
    public interface IValidator
    {
        void RequestValidate(string url, WWWForm request, Action<ResponseJson> responseCode);        
    }
}
