/*
 * Runs the shop panel: it builds rubric buttons and cell rows from the shop data, and turns cell
 * clicks into store purchases, rewarded videos, appwall offers, superbox windows or subscriptions.
 * Listen builds the rubric buttons first, which records the rubric types and the mail and free
 * rubric indices, and then opens a rubric, which rebuilds the cells. A click goes through
 * OnCellClick and, on success, ends in OnBuyComplete. There, dublon rewards are credited at once
 * and every other reward is posted to the mail. The mail rubric lists those messages, and taking
 * one hands its item to the backpack through AddItemGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Market;
using Advertising;
using Advertising.Controllers;
using DefaultNamespace.ModernShop.Mail;
using DefaultNamespace.ModernShop.Other;
using Dublons.Signals;
using Other;
using ModernShop.Cells;
using Quests;
using Acme.Localization.Controllers;
using Acme.Gui.Controllers;
using Acme.Merchant;
using Containers.Models;
using Survival.Controllers;
using static Survival.Controllers.InventoryObserver;
using Survival.Signals;
using Data = Survival.Controllers.InventoryObserver.Data;
using Survival.Interfaces;
using Survival.Views.HintStatus;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Models;
using Save;
using Quests.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DefaultNamespace.ModernShop
{
    public class ModernShopManager : IBank, IPanel
    {
        /// <summary>
        /// Goods waiting for a rewarded video to finish. It is stored here because the video
        /// completion callback takes no arguments.
        /// </summary>
        private Goods goods;

        public static bool IsShopMarked;
        /// <summary>
        /// Rubric uid that the next Listen should open. SetNeedRubric reads it once and clears it,
        /// whether or not the uid is found.
        /// </summary>
        public static string NeedOpenRubric;
        /// <summary>
        /// Position of the rubric to show. It starts at 0 and is kept between Listen calls, so
        /// reopening the shop returns to the last rubric.
        /// </summary>
        private int _lastOpenRubric;
        private readonly List<Goods> _myGoods = new List<Goods>();
        /// <summary>
        /// Positions of the mail and free rubrics in the data lists, set by CreateRubrics. A value
        /// of -1 means no such rubric, so clicks and the mail counter treat it as absent.
        /// </summary>
        private int _indexMailButton = -1;
        private int _indexFreeButton = -1;

        private readonly ModernShopView _view;
        private readonly ModernShopData _data;
        private readonly LocalizationManager _localization;
        private readonly IAPsDataBase _iaPsData;
        private readonly Items _itemsData;
        private readonly MarketController _market;
        private readonly MailManager _mailManager;
        private readonly AdvertiseShow _advertise;
        private readonly Loading _loading;
        private readonly AddPurchasedItems _addPurchasedItems;
        private readonly Transitions _transitions;
        private readonly AddItemGroup _addItemGroup;
        private readonly BackpackExtender _backpackExtender;
        private readonly DublonSignals _dublonSignals;
        private readonly PauseSettings _pause;
        private readonly AnalyticsManager _analytics;
        private readonly IDataService _dataService;
        private readonly AdvertiseManager _advertiseManager;
        private readonly SubscriptionManager _subscriptionManager;
        private readonly PlayerManager _player;

        private float _smallCellWidth;
        private float _bigCellWidth;

        /// <summary>
        /// Rubric types in data order, filled by CreateRubrics. OpenRubric needs it, so rubrics
        /// must be created before any rubric is opened.
        /// </summary>
        private List<TypeModernShopRubric> _types;
        private IAPItem _lastIap;
        /// <summary>
        /// Reward picked by the most recently built random cell. Each GenerateRandomThing call
        /// overwrites it, and the ResourcesFree branch of OnCellClick grants whatever it holds at
        /// click time.
        /// </summary>
        private ModernShopView.Thing _thing;

        /// <summary>
        /// Holds the popup windows the shop opens, each fetched once from the windows controller
        /// with its argument type.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNo;
            public readonly OpenSignal<PurchaseDonePopupManager, Goods> PurchaseDone;
            public readonly OpenSignal<SuperboxManager, SuperboxManager.SuperboxWindowValue> SuperBoxWindow;
            public readonly OpenSignal<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue> PurchasePopup;

            public Transitions(WindowsController windows)
            {
                YesNo = windows.Window<YesNoPopupManager, YesNoPopupManager.Data>();
                PurchaseDone = windows.Window<PurchaseDonePopupManager, Goods>();
                SuperBoxWindow = windows.Window<SuperboxManager, SuperboxManager.SuperboxWindowValue>();
                PurchasePopup = windows.Window<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue>();
            }
        }

        public ModernShopManager(ModernShopView view, ModernShopData data, LocalizationManager localization,
            IAPsDataBase iaPsData, Items itemsData, MarketController market, MailManager mailManager,
            AdvertiseShow advertise, Loading loading, AddPurchasedItems addPurchasedItems, Transitions transitions,
            AddItemGroup addItemGroup, GoodsDataBase goods, BackpackExtender backpackExtender,
            IDataService dataService, AdvertiseManager advertiseManager, SubscriptionManager subscriptionManager,
            PlayerManager player, DublonSignals dublonSignals, PauseSettings pause, AnalyticsManager analytics)
        {
            _view = view;
            _data = data;
            _localization = localization;
            _iaPsData = iaPsData;
            _itemsData = itemsData;
            _market = market;
            _mailManager = mailManager;
            _advertise = advertise;
            _loading = loading;
            _addPurchasedItems = addPurchasedItems;
            _transitions = transitions;
            _addItemGroup = addItemGroup;
            _backpackExtender = backpackExtender;
            _dublonSignals = dublonSignals;
            _pause = pause;
            _analytics = analytics;
            _dataService = dataService;
            _advertiseManager = advertiseManager;
            _subscriptionManager = subscriptionManager;
            _player = player;

            // Copied into a list so OnCellClick can look up goods by uid with Find.
            _myGoods = goods.All.ToList();
        }

        public string Uid
        {
            get { return "RegularIAPs"; }
        }

        /// <summary>
        /// Showing the panel pauses the game, and Detach lifts the pause, so the two calls must
        /// come in pairs.
        /// </summary>
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _pause.Fire(true);
        }

        /// <summary>
        /// Also stops the loading indicator, so a purchase still pending when the panel closes
        /// leaves no spinner behind.
        /// </summary>
        public void Detach()
        {
            _view.Detach();
            _loading.Stop();
            _pause.Fire(false);
        }

        /// <summary>
        /// The order matters: CreateRubrics fills _types and the mail and free indices, and the
        /// cell widths are computed before any cell is built. SetNeedRubric may then replace
        /// _lastOpenRubric before the rubric is opened.
        /// </summary>
        public void Listen()
        {
            CreateRubrics();
            SetMailCounter();
            ScoreWidthCells();

            _view.Listen(OnRubricClick, _data.GetRubricNames());

            SetNeedRubric();
            OpenRubric(_lastOpenRubric);
        }

        private void ScoreWidthCells()
        {
            // Example: a HUD width of 1280 gives a big width of (1280 - 288) / 2 = 496 and a small
            // width of (496 - 14) / 2 = 241. Two small cells plus the 14 gap fill exactly one big
            // cell.
            _bigCellWidth = (UIHudInterface.Width - 250f - 38f) / 2f;
            _smallCellWidth = (_bigCellWidth - 14f) / 2f;
        }

        /// <summary>
        /// Listen recomputes both widths, so values set here only last if they are set after
        /// Listen.
        /// </summary>
        public void SetWidthCells(float big, float small)
        {
            _bigCellWidth = big;
            _smallCellWidth = small;
        }

        private void SetNeedRubric()
        {
            // An unknown uid gives -1 and leaves the last rubric unchanged, but the request is
            // cleared either way.
            if (!string.IsNullOrEmpty(NeedOpenRubric))
            {
                var rubric = _data.GetRubricPosition(NeedOpenRubric);
                if (rubric != -1)
                {
                    _lastOpenRubric = rubric;
                }
                NeedOpenRubric = string.Empty;
            }
        }

        private void OnRubricClick(string uid)
        {
            var rubric = _data.GetRubricPosition(uid);
            OpenRubric(rubric);
        }

        private void OpenRubric(int index)
        {
            // Clicks on a Soon rubric are ignored: the selection and the cells stay as they were.
            if (_types[index] == TypeModernShopRubric.Soon)
            {
                return;
            }

            // Opening the free rubric sets the static flag and clears its red mark, so later
            // CreateRubrics calls no longer show the mark.
            if (index == _indexFreeButton)
            {
                RedMarkerForModernShopManager.FreeRubricClicked = true;
                _view.SetRedMarkOnRubric(index, false);
            }

            _lastOpenRubric = index;
            _view.SelectRubric(index);
            // Old cells are removed before either branch builds new ones.
            _view.DestroyCells();

            if (index == _indexMailButton)
            {
                OpenMailRubric();
            }
            else
            {
                OpenRubricWithPurchases(index);
            }
        }

        private void OpenMailRubric()
        {
            Debug.Log("this is SPARTA");
            _view.DestroyLines();
            List<MailMessage> messages = _mailManager.GetMessages();

            // With no messages, a single placeholder cell shows the localized empty text in upper
            // case.
            if (_mailManager.CountMessages() == 0)
            {
                _view.CreateEmptyMailCell(_localization.Get("Mail", "Empty").ToUpper());
                return;
            }

            for (int i = 0; i < _mailManager.CountMessages(); i++)
            {
                Item item = _itemsData.Get(messages[i].Item);
                string name = _localization.Get(messages[i].Item, "Name");

                bool isGame = SceneManager.GetActiveScene().name == "Game";
                // The loop position i is passed as the message index, which OnMailTakeClick uses
                // to find and remove that message.
                _view.CreateMailCell(item, messages[i].Quantity, name, OnMailTakeClick, i, isGame);
            }
        }

        /// <summary>
        /// Wraps the mailed item and its amount in a one-cell group aimed at the backpack and hands
        /// it to AddItemGroup. That handler runs one of the two callbacks. Both remove the message
        /// at index, but only OnSpaceEnough rebuilds the mail list and its counter.
        /// </summary>
        public void OnMailTakeClick(int index)
        {
            Debug.Log($"Get mail {index}");
            MailMessage message = _mailManager.GetMessages()[index];

            Cell cell = new Cell();
            cell.Set(_itemsData.Get(message.Item), message.Quantity, 0);

            Data data = new Data
            {
                Cells = new[]
                {
                    cell,
                },
                ContainerId = "Backpack",
                Placement = "from_mail",
                OnSpaceEnough = () =>
                {
                    _mailManager.RemoveMessage(index);
                    _view.DestroyCells();
                    SetMailCounter();
                    OpenMailRubric();
                },
                BufferedAction = () => { _mailManager.RemoveMessage(index); },
            };

            _addItemGroup.Fire(data);
        }

        /// <summary>
        /// Builds the rows of a purchase rubric. With no lines given, it creates as many rows as
        /// the data lists; otherwise it reuses the given row objects and takes their count. Each
        /// row is filled from that rubric's cell configuration and padded to four small-cell units.
        /// </summary>
        public void OpenRubricWithPurchases(int index, GameObject[] lines = null)
        {
            int amountLines;
            if (lines == null)
            {
                amountLines = _data.GetAmountLinesInRubric(index);
                _view.CreateLines(amountLines);
            }
            else
            {
                amountLines = lines.Length;
                _view.RecieveLines(lines);
            }

            for (int i = 0; i < amountLines; i++)
            {
                int amountCellsInLine = 0;
                List<ModernShopCell> cells = _data.GetCells(index, i);

                for (int j = 0; j < cells.Count; j++)
                {
                    // A cell whose uid has no IAP entry is logged and skipped, and it adds nothing
                    // to the row's width count.
                    IAPItem iap = _iaPsData.Get(cells[j].Uid);
                    if (iap == null)
                    {
                        Debug.LogError($"не найден uid покупки таблицы Iapdatabase {cells[j].Uid}");
                        continue;
                    }

                    TypeModernShopCell type = cells[j].Type;

                    // The free superbox cell only appears while a superbox quest is active and
                    // sandbox mode is off.
                    bool needPassSuperbox = type == TypeModernShopCell.SuperBoxFree &&
                                            (QuestManager.IsNowSuperboxQuestActive == null ||
                                             SaveGameManager.SandboxEnabled);
                    if (needPassSuperbox)
                    {
                        continue;
                    }

                    // The free superbox is also hidden when the active scene has build index 3.
                    bool passSuperbox = SceneManager.GetActiveScene().buildIndex == 3 &&
                                        type == TypeModernShopCell.SuperBoxFree;
                    if (passSuperbox)
                    {
                        continue;
                    }

                    // Timer cells are never built here.
                    if (type == TypeModernShopCell.Timer)
                    {
                        continue;
                    }

                    // Two parallel lists hold the reward items and amounts in the same order, one
                    // entry per IAP reward.
                    List<Item> items = new List<Item>();
                    List<int> quantity = new List<int>();

                    for (int k = 0; k < iap.Rewards.Count; k++)
                    {
                        items.Add(_itemsData.Get(iap.Rewards[k].Product.Uid));
                        quantity.Add(iap.Rewards[k].Amount);
                    }

                    string name = _localization.Get(iap.name_lang_key).ToUpper();
                    string description =
                        !String.IsNullOrEmpty(iap.Text) ? _localization.Get(iap.Text) : string.Empty;
                    bool forVideo = iap.Type == IAPsType.Video;
                    TypeRibbon ribbon = cells[j].Ribbon;
                    string iconName = iap.Icon_id;

                    // This uid always gets a small cell with a random reward, its ad flag off and
                    // a fixed price text of 15, whatever its cell type. The 15 matches the dublon
                    // amount that OnCellClick subtracts for this uid.
                    if (cells[j].Uid.Equals("random_simple_resources"))
                    {
                        GenerateRandomThing(items, quantity);

                        _view.Create<ModernShopSmallCellView>(i)
                            .MainSet(new ModernShopBaseCellView.Data()
                            {
                                Name = name,
                                Description = description,
                                Icon = iconName,
                                TypeRibbon = ribbon,
                                ForVideo = false,
                                Width = _smallCellWidth,
                                Price = "15"
                            }
                            ).Listen(OnCellClick, iap.Uid);
                        amountCellsInLine++;
                        continue;
                    }

                    // Row width is counted in small-cell units. Small, SmallFree and RandomSmall
                    // add 1; OneItem, Appwall, SuperBox and SuperBoxFree add 2; Big builds nothing
                    // and adds 0.
                    switch (type)
                    {
                        case TypeModernShopCell.Small:
                            // The icon is taken from the first reward, so Small and SmallFree
                            // cells need an IAP with at least one reward.
                            _view.Create<ModernShopSmallCellView>(i)
                                .MainSet(new ModernShopBaseCellView.Data()
                                {
                                    Name = name,
                                    Description = description,
                                    Icon = items[0].Icon,
                                    Quantity = quantity,
                                    Price = GetPrice(iap),
                                    TypeRibbon = ribbon,
                                    ForVideo = forVideo,
                                    Width = _smallCellWidth
                                }
                                ).Listen(OnCellClick, iap.Uid);
                            amountCellsInLine++;
                            break;
                        case TypeModernShopCell.Big:
                            break;
                        case TypeModernShopCell.OneItem:
                            _view.Create<ModernShopOneItemCellView>(i)
                                .MainSet(new ModernShopBaseCellView.Data()
                                {
                                    Name = name,
                                    Description = description,
                                    Price = GetPrice(iap),
                                    Icon = iconName,
                                    TypeRibbon = ribbon,
                                    Width = _bigCellWidth
                                }
                                ).Listen(OnCellClick, iap.Uid);
                            amountCellsInLine += 2;
                            break;
                        case TypeModernShopCell.Appwall:
                            ModernShopAppwallCellView appwallView = _view.Create<ModernShopAppwallCellView>(i);
                            // Below player level 4, the appwall cell shows the localized lock text
                            // as its description and does not set Enabled. OnCellClick applies the
                            // same level check.
                            if (_player.GetPlayerJson().Level >= 4)
                            {
                                string appwallBtnTitle = _localization.Get("Bank.Iap", "VideoButton");
                                appwallView.MainSet(new ModernShopBaseCellView.Data()
                                    {
                                        Name = name,
                                        Description = description,
                                        Icon = iconName,
                                        TypeRibbon = ribbon,
                                        Width = _bigCellWidth,
                                        ButtonName = appwallBtnTitle,
                                        Enabled = true
                                    }
                                ).Listen(OnCellClick, iap.Uid);
                            }
                            else
                            {
                                string buttonName = _localization.Get("AppWall", "Button");
                                description = _localization.Get("AppWall", "BlockLevel");
                                appwallView.MainSet(new ModernShopBaseCellView.Data()
                                {
                                    Name = name,
                                    Description = description,
                                    Icon = iconName,
                                    TypeRibbon = ribbon,
                                    Width = _bigCellWidth,
                                    ButtonName = buttonName
                                }).Listen(OnCellClick, iap.Uid);
                            }

                            amountCellsInLine += 2;
                            break;
                        case TypeModernShopCell.RandomSmall:
                            // Stores the random pick in _thing for a later ResourcesFree click,
                            // and marks the cell as a video offer.
                            GenerateRandomThing(items, quantity);

                            _view.Create<ModernShopSmallCellView>(i)
                                .MainSet(new ModernShopBaseCellView.Data()
                                {
                                    Name = name,
                                    Description = description,
                                    Icon = iconName,
                                    TypeRibbon = ribbon,
                                    ForVideo = true,
                                    Width = _smallCellWidth
                                }
                                ).Listen(OnCellClick, iap.Uid);
                            amountCellsInLine++;
                            break;
                        case TypeModernShopCell.SuperBox:
                            _view.Create<ModerShopSuperBoxCellView>(i)
                                .MainSet(new ModernShopBaseCellView.Data()
                                {
                                    Name = name,
                                    Description = description,
                                    Icon = iconName,
                                    TypeRibbon = ribbon,
                                    Width = _bigCellWidth
                                }
                                ).Listen(OnCellClick, iap.Uid);
                            amountCellsInLine += 2;
                            break;
                        case TypeModernShopCell.SuperBoxFree:
                            _view.Create<ModerShopSuperBoxCellView>(i)
                                .MainSet(new ModernShopBaseCellView.Data()
                                {
                                    Name = name,
                                    Description = description,
                                    Icon = iconName,
                                    TypeRibbon = ribbon,
                                    IsAlwaysOpen = true,
                                    Width = _bigCellWidth
                                }
                                ).Listen(OnFreeSuperboxClick, iap.Uid);
                            amountCellsInLine += 2;
                            break;
                        case TypeModernShopCell.SmallFree:
                            _view.Create<ModernShopSmallCellView>(i)
                                .MainSet(new ModernShopBaseCellView.Data()
                                {
                                    Name = name,
                                    Description = description,
                                    Icon = items[0].Icon,
                                    Quantity = quantity,
                                    TypeRibbon = ribbon,
                                    ForVideo = forVideo,
                                    Width = _smallCellWidth
                                }
                                ).Listen(OnCellClick, iap.Uid);
                            amountCellsInLine++;
                            break;
                    }
                }

                // Pads the row with small mock cells up to 4 units. Example: OneItem (2) plus
                // Small (1) makes 3, so one mock cell is added. A row already at 4 or more gets
                // none.
                if (amountCellsInLine < 4)
                {
                    for (int k = amountCellsInLine; k < 4; k++)
                    {
                        _view.Create<ModernShopMockCellView>(i)
                            .MainSet(new ModernShopBaseCellView.Data()
                            {
                                Width = _smallCellWidth,
                            }
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Picks a reward position in [0, items.Count) and an amount from 1 up to that reward's
        /// quantity, both ends included. Example: quantities {5, 3} with position 1 gives an amount
        /// from 1 to 3. It needs at least one reward.
        /// </summary>
        private void GenerateRandomThing(List<Item> items, List<int> quantity)
        {
            int randomType = UnityEngine.Random.Range(0, items.Count);
            int randomMonth = UnityEngine.Random.Range(1, quantity[randomType] + 1);
            _thing = new ModernShopView.Thing(items[randomType], randomMonth);
        }

        private string GetPrice(IAPItem iap)
        {
            return null;
        }

        /// <summary>
        /// The free superbox ignores the uid and always opens the superbox window in Go mode.
        /// </summary>
        private void OnFreeSuperboxClick(string uid)
        {
            _transitions.SuperBoxWindow.Fire(new SuperboxManager.SuperboxWindowValue(SuperboxManager.TypeSuperbox.Go));
        }

        /// <summary>
        /// One-shot callback from Buy. It is invoked and cleared by the next successful
        /// OnBuyComplete.
        /// </summary>
        private Action _succesfulBuy;

        /// <summary>
        /// Used from outside the shop UI: it stores the success callback and then takes the same
        /// path as a cell click.
        /// </summary>
        public void Buy(string marketUid, Action onSuccesful = null)
        {
            _succesfulBuy = onSuccesful;
            OnCellClick(marketUid);
        }

        /// <summary>
        /// Looks up the goods and the IAP for the uid, then dispatches on the IAP type. Store
        /// purchases and videos finish in OnBuyComplete, while other types open windows or call
        /// other services. _lastIap is kept because OnBuyComplete uses its icon for the popup.
        /// </summary>
        public void OnCellClick(string marketUid)
        {
            // This is null when the uid has no goods entry. The Purchase, Video and DublonsFree
            // branches use the result.
            var myGood = _myGoods.Find(x => x.Uid == marketUid);

            _lastIap = _iaPsData.Get(marketUid);

            // Subtracts 15 dublons, passing the maximum HP along, only when health is not already
            // full. It returns in both cases, so this uid never reaches the type switch.
            if (marketUid.Equals("random_simple_resources"))
            {
                if (!HealthManager.instence.isHPMax())
                {
                    _dublonSignals.DublonSubtract.Fire(15, HealthManager.instence.HPMax, null, "resurrection");
                }

                return;
            }

            switch (_lastIap.Type)
            {
                case IAPsType.Purchase:
                    Debug.Log("[Raft] now buy " + myGood.Uid);
                    // The loading indicator runs only when a connection is reported. The market
                    // callback completes with advertising disabled.
                    if (!AdvertiseShow.NoInternet() && _loading != null) _loading.Run();
                    _market.Buy(myGood, (x, y) => OnBuyComplete(x, true, y));
                    break;
                case IAPsType.Video:
                    ForVideo(myGood, "DublonsForVideo");
                    break;
                case IAPsType.DublonsFree:
                    ForFreeDublons(myGood);
                    // The next free dublons are allowed 30 minutes from now, stored as local-time
                    // ticks (30 × 600,000,000 = 18,000,000,000 ticks added).
                    // ModernShopTimerCellView counts down to this stored value.
                    long ticks = DateTime.Now.Ticks + TimeSpan.TicksPerMinute * 30;
                    _dataService.SetLong("EndTimer.FreeDublons", ticks);
                    break;
                case IAPsType.Appwall:
                    // Below level 4 the click does nothing. Above it, the controller is cast to
                    // AdSDKController to show the appwall, and OnAppWall credits what it reports.
                    if (_player.GetPlayerJson().Level < 4)
                        return;
                    string appName = _localization.Get("AppWall.Apps.Name");
                    ((AdSDKController) _advertiseManager.Controller).ShowAppwall(appName, OnAppWall);
                    break;
                case IAPsType.ResourcesFree:
                    // Builds one-off goods with an empty uid and zero price, holding only the
                    // current _thing, then grants them after a video.
                    Goods freeGoods = new Goods(string.Empty, 0f, true,
                        new[]
                        {
                            new Valuable
                            {
                                Product = new Product(_thing.Item.Uid.Uid),
                                Amount = _thing.Quantity
                            }
                        });
                    ForVideo(freeGoods, "ResourcesForVideo");
                    break;
                case IAPsType.SuperBox:
                    _transitions.SuperBoxWindow.Fire(
                        new SuperboxManager.SuperboxWindowValue(SuperboxManager.TypeSuperbox.Ordinary));
                    break;
                case IAPsType.Subscription:
                    _subscriptionManager.Subscribe(marketUid, OnSubscriptionComplete);
                    break;
            }
        }

        /// <summary>
        /// Records an analytics event and credits the dublons the appwall reports, with "AppWall"
        /// as the source.
        /// </summary>
        private void OnAppWall(int dublons)
        {
            _analytics.Event("ad.appwall.coins.get");
            _dublonSignals.DublonAdd.Fire(dublons, "AppWall");
        }

        /// <summary>
        /// Grants at once, with no video or store step, and then also opens the purchase-done
        /// window for the same goods.
        /// </summary>
        private void ForFreeDublons(Goods goods)
        {
            OnBuyComplete(goods, false, Response.Ok);
            _transitions.PurchaseDone.Fire(goods);
        }

        private void ForVideo(Goods goods, string place)
        {
            OnVideoOk(goods, place);
        }

        /// <summary>
        /// Plays the video and grants the goods from the goods field when it completes. Because
        /// only one field holds them, starting another video before this one completes replaces the
        /// pending goods.
        /// </summary>
        private void OnVideoOk(Goods goods, string place)
        {
            this.goods = goods;
            CytarenSdk.PlayVideo(Complete);
        }

        private void Complete()
        {
            OnVideoComplete(goods);
        }

        private void OnVideoComplete(Goods goods)
        {
            OnBuyComplete(goods, false, Response.Ok);
        }

        /// <summary>
        /// A successful subscription grants no items: it only stops the loader and disables
        /// advertising.
        /// </summary>
        private void OnSubscriptionComplete(Subscription subscription, Response response)
        {
            if (response != Response.Ok)
            {
                OnBuyFail();
                return;
            }

            D.Log("[Unity] [ModernShopManager] OnBuyComplete : подписано! " + subscription.Uid);
            _loading.Stop();
            _advertise.DisableAdvertise();
        }

        /// <summary>
        /// Any response other than Ok ends in OnBuyFail. On success, dublon rewards are credited
        /// straight away and every other reward goes to the mail. The popup then shows the IAP icon
        /// for dublon-only or multi-item rewards, and the item's icon and amount for a single item.
        /// </summary>
        private void OnBuyComplete(Goods goods, bool isAdvertiseDisable, Response response)
        {
            if (response != Response.Ok)
            {
                OnBuyFail();
                return;
            }

            D.Log("[Unity] [ModernShopManager] OnBuyComplete : куплено! " + goods.Uid);
            _loading.Stop();

            // The Buy callback runs before any reward is handed out.
            if (_succesfulBuy != null)
            {
                _succesfulBuy();
            }
            _succesfulBuy = null;

            ItemsExchange data = new ItemsExchange();
            for (int i = 0; i < goods.Reward.Length; i++)
            {
                data.Put(goods.Reward[i].Product.Uid, goods.Reward[i].Amount);
            }

            // Only store purchases pass true. Free grants and video grants keep advertising.
            if (isAdvertiseDisable)
            {
                _advertise.DisableAdvertise();
            }

            // Dublons are credited here, each time disabling advertising, and removed from data
            // before AddItems runs. AddItems therefore finds no dublons to credit on this path.
            // newData is the same object as data, changed in place.
            AddDublonsOnGameOver(goods);
            ItemsExchange newData = RemoveDublonsFromData(data);

            // When only dublons were rewarded, nothing goes to the mail, and the popup uses the
            // IAP's own icon.
            if (newData.Items.Count == 0)
            {
                _transitions.PurchasePopup.Fire(
                    new PurchasePopupManager.PurchasePopupValue(true, true, _lastIap.Icon_id));
                return;
            }

            AddItems(newData);

            if (newData.Items != null && newData.Items.Count > 0 && _lastIap != null)
            {
                if (newData.Items.Count == 1)
                {
                    _transitions.PurchasePopup.Fire(
                        new PurchasePopupManager.PurchasePopupValue(false, false,
                            _itemsData.Get(newData.Items[0]).Icon, false, newData.Quantity[0]));
                }
                else
                {
                    _transitions.PurchasePopup.Fire(
                        new PurchasePopupManager.PurchasePopupValue(false, newData.Items.Count > 1, _lastIap.Icon_id));
                }
            }
        }

        /// <summary>
        /// Credits each Dublon reward with the source "gameover.purchase". Any Dublon reward, even
        /// from a free or video grant, also disables advertising.
        /// </summary>
        private void AddDublonsOnGameOver(Goods obj)
        {
            for (int i = 0; i < obj.Reward.Length; i++)
            {
                if (obj.Reward[i].Product.Uid.Equals("Dublon"))
                {
                    _dublonSignals.DublonAdd.Fire(obj.Reward[i].Amount, "gameover.purchase");
                    _advertise.DisableAdvertise();
                }
            }
        }

        /// <summary>
        /// Removes every "Dublon" entry from the parallel Items and Quantity lists of the same
        /// object and returns it.
        /// </summary>
        private ItemsExchange RemoveDublonsFromData(ItemsExchange data)
        {
            var items = new List<int>();
            for (int i = 0; i < data.Items.Count; i++)
            {
                if (data.Items[i] == "Dublon")
                {
                    items.Add(i);
                }
            }

            // Removal runs from the highest index down so earlier indices stay valid. Example:
            // Items [Dublon, Wood, Dublon] gives indices [0, 2]; removing 2 and then 0 leaves
            // [Wood].
            for (int i = items.Count - 1; i >= 0; i--)
            {
                data.Items.RemoveAt(items[i]);
                data.Quantity.RemoveAt(items[i]);
            }

            return data;
        }

        /// <summary>
        /// Public entry that credits any dublons with the source "purchase" and posts every other
        /// item as a mail message, then refreshes the mail counter. It does not add items to the
        /// inventory directly.
        /// </summary>
        public void AddItems(ItemsExchange data)
        {
            for (int i = 0; i < data.Items.Count; i++)
            {
                if (data.Items[i].Equals("Dublon"))
                {
                    _dublonSignals.DublonAdd.Fire(data.Quantity[i], "purchase");
                }
            }

            data = RemoveDublonsFromData(data);

            for (int i = 0; i < data.Items.Count; i++)
            {
                MailMessage message = new MailMessage(data.Items[i], data.Quantity[i]);
                _mailManager.PutMessage(message);
            }

            SetMailCounter();
        }

        private void OnBuyFail()
        {
            Debug.Log("облом покупки");
            _loading.Stop();
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// Rebuilds the rubric buttons from three parallel data lists: names, icons and types. The
        /// index i always refers to the position in those lists, and that index is what the mail
        /// and free rubric fields store.
        /// </summary>
        private void CreateRubrics()
        {
            DestroyRubrics();

            List<string> names = _data.GetRubricNames();
            List<string> icons = _data.GetRubricIcons();
            _types = _data.GetRubricTypes();

            for (int i = 0; i < names.Count; i++)
            {
                // ShopInCraft rubrics get no button here.
                if (_types[i] == TypeModernShopRubric.ShopInCraft)
                {
                    continue;
                }
                string name = _localization.Get("Rubric", names[i]).ToUpper();
                _view.CreateRubricButton(name, icons[i]);

                if (_types[i] == TypeModernShopRubric.Mail)
                {
                    _indexMailButton = i;
                }
                if (names[i] == "Free")
                {
                    _indexFreeButton = i;
                }

                // Applies the per-name extras first; a Soon rubric then also gets the localized
                // Soon label.
                SetRubricImprovements(i, names[i]);
                if (_types[i] != TypeModernShopRubric.Soon) continue;
                _view.SetRubricSoon(i, _localization.Get("Rubric", "Soon").ToUpper());
            }
        }

        /// <summary>
        /// Adjusts a rubric by its data name: "Best" and "Mail" get different line flags, and
        /// "Free" gets a red mark. Other names are left as they are.
        /// </summary>
        private void SetRubricImprovements(int index, string name)
        {
            if (name == null)
            {
                return;
            }

            switch (name)
            {
                case "Best":
                    _view.SetRubricLines(index, false, true);
                    break;
                case "Mail":
                    _view.SetRubricLines(index, true, false);
                    break;
                case "Free":
                    // The red mark shows only while a superbox quest is active and the free rubric
                    // has not been opened yet.
                    bool isEvent = QuestManager.IsNowSuperboxQuestActive != null;
                    _view.SetRedMarkOnRubric(index, isEvent && !RedMarkerForModernShopManager.FreeRubricClicked);
                    break;
            }
        }

        /// <summary>
        /// Does nothing when no mail rubric exists; otherwise it shows the current message count on
        /// that button.
        /// </summary>
        private void SetMailCounter()
        {
            if (_indexMailButton == -1)
            {
                return;
            }

            _view.SetMailCounter(_indexMailButton, _mailManager.CountMessages());
        }

        private void DestroyRubrics()
        {
            _view.DestroyRubricButtons();
        }

        /// <summary>
        /// Returns one Thing per IAP reward, in reward order, and an empty list for an unknown uid.
        /// </summary>
        public List<ModernShopView.Thing> GetRewards(string marketUid)
        {
            List<ModernShopView.Thing> things = new List<ModernShopView.Thing>();

            IAPItem item = _iaPsData.Get(marketUid);
            if (item == null)
            {
                return things;
            }

            for (int i = 0; i < item.Rewards.Count; i++)
            {
                things.Add(new ModernShopView.Thing(_itemsData.Get(item.Rewards[i].Product.Uid), item.Rewards[i].Amount));
            }
            return things;
        }

        public string GetCost(string marketUid)
        {
            return null;
        }
    }
}
