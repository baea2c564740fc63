/*
 * Validation server reply that JsonUtility fills; its defaults, active false and empty ids, make
 * an unfilled reply invalid.
 */
using System;
using UnityEngine;

namespace Acme.Market
{
    [Serializable]
    public class ResponseJson
    {
        public bool active = false;
        public bool test = false;
        public int status = 19999;
        public string product_id = string.Empty;
        public string transaction_id = string.Empty;

        /// <summary>
        /// Builds a filled-in reply with active set and status 0.
        /// </summary>
        public static ResponseJson GetValid()
        {
            return new ResponseJson()
            {
                active = true,
                test = false,
                status = 0,
                product_id = "666",
                transaction_id = "666",
            };
        }

        /// <summary>
        /// Any status value not declared in StatusCode maps to GlobalError instead of an undefined
        /// enum value.
        /// </summary>
        public StatusCode StatusCode =>
            Enum.IsDefined(typeof(StatusCode), status)
                ? (StatusCode) status
                : StatusCode.GlobalError;

        public bool IsResponseNotEmpty => !string.IsNullOrEmpty(product_id) && !string.IsNullOrEmpty(transaction_id);

        /// <summary>
        /// Valid only when both ids are non-empty, active is true and the status maps to Success.
        /// </summary>
        public bool IsPurchaseValid => IsResponseNotEmpty
                                       && active
                                       && StatusCode.Equals(StatusCode.Success);

        public override string ToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
