/*
 * Validation status codes with explicit values: Success is 0, most errors sit in the 21000 range,
 * and the store-connection and global errors use 19998 and 19999.
 */
namespace Acme.Market
{
    public enum StatusCode
    {
        Success = 0,
        JsonError = 21000,
        ReceipError = 21002,
        AuthenticateError = 21003,
        SharedSecretError = 21004,
        ServerNotAvaliableError = 21005,
        SubscriptionExiredError = 21006,
        TestEnvironmentError = 21007,
        ProductionEnvironmentError = 21008,
        AuthorizedError = 21010,
        AppStoreNotConected = 19998,
        GlobalError = 19999,
    }
}
