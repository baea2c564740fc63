/*
 * Kinds of in-app offers, from paid purchase to subscription.
 */
namespace Acme.Market
{
    public enum IAPsType
    {
        Purchase,
        Video,
        DublonsFree,
        Appwall,
        ResourcesFree,
        SuperBox,
        Subscription
    }
}
