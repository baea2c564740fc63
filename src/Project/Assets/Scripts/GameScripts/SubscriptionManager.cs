/*
 * Tracks whether the premium subscription is active. Purchases go through the market controller,
 * and a successful one stores a per-uid flag in the data service under the Subscription. prefix.
 * IsPremium is static and recomputed from that stored flag when there is no internet, otherwise
 * from the market. Initialize registers a one-time load on market initialization and then starts
 * the market.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Market;
using DefaultNamespace;
using Zenject;

public class SubscriptionManager : IInitializable
{
    private readonly MarketController _marketController;
    private readonly IDataService _dataService;
    private readonly Advertising.AdvertiseManager _advertiseShow;

    [Inject]
    public SubscriptionManager(
        MarketController marketController, 
        Advertising.AdvertiseManager advertiseManager,
        IDataService dataService)
    {
        _marketController = marketController;
        _dataService = dataService;
    }

    public static bool IsPremium { get; private set; }

    private const string SUBSCRIPTION_KEY = "Subscription.";
    private const string PREMUIM_KEY = "subscription_premium";
    private bool _isInitialize;

    public void SubscribePremium(Action<Subscription, Response> onComplete = null)
    {
        Subscribe(PREMUIM_KEY, onComplete);
    }
    
    /// <summary>
    /// The stored flag is written only when the response is Ok, and the caller's callback runs
    /// first regardless of result. UpdateIsPremium runs after the Subscribe call returns, not
    /// inside the callback.
    /// </summary>
    public void Subscribe(string uid, Action<Subscription, Response> onComplete = null)
    {
        _marketController.Subscribe(uid, (x, y) =>
        {
            onComplete?.Invoke(x, y);
            if (y != Response.Ok)
                return;
            _dataService.SetBool(SUBSCRIPTION_KEY + uid, true);
        });
        UpdateIsPremium();
    }

    /// <summary>
    /// Only clears the local flag; the market is not contacted.
    /// </summary>
    public void Unsubscribe(string uid)
    {
        _dataService.SetBool(SUBSCRIPTION_KEY + uid, false);
        UpdateIsPremium();
    }
    private void UpdateIsPremium()
    {
        if (AdvertiseShow.NoInternet())
        {
            // Has is checked first so a missing key reads as not premium.
            IsPremium = _dataService.Has(SUBSCRIPTION_KEY + PREMUIM_KEY) &&
                        _dataService.GetBool(SUBSCRIPTION_KEY + PREMUIM_KEY);
        }
        else
        {
            IsPremium = _marketController.IsSubscriptionEnabled(PREMUIM_KEY);
        }
    }

    public void Load()
    {
        // Repeated market initialization events do nothing after the first load.
        if (_isInitialize)
            return;
        
        UpdateIsPremium();
        _isInitialize = true;
        D.Plain("[Unity] [SubscriptionManager] Load IsPremium = ", IsPremium).Blue.Log();
    }

    public void Initialize()
    {
        _marketController.ListenInitialize(x =>
        {
            Load();
        });
        _marketController.Initialize();
    }
}
