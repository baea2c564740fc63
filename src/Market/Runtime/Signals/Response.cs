/*
 * Purchase outcome codes, from Ok and Deferred to connection and internal errors.
 */
namespace Acme.Market
{
    public enum Response
    {
        Ok,
        Deferred,
        NotValid,
        Failed,
        InternetConnectionError,
        InternalError,
    }    
}
