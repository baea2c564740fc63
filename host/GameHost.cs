// The start: does Unity's part for the game. There are no scene files here, so each scene is the plainest form
// that the code implies: a SceneContext running that scene's installers, each on its own GameObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Zenject;
using Object = UnityEngine.Object;

namespace Host
{
    public static class GameHost
    {
        // The build's scenes in their order; the first one starts the game.
        public static readonly string[] BuildScenes = { "Splash", "Map", "Game", "GameOver" };

        // The installers of the ProjectContext, then of each scene's SceneContext, by full type name:
        // MonoInstallers and ScriptableObjectInstallers (these load their settings asset from data/).
        public static readonly string[] ProjectInstallers =
        {
            "Installers.LocalPushSettingsInstaller", // PushManager (GameInstaller) is app-wide
            "LoadLevelManager.LevelManagerInstaller", // LevelManager, UnloadLevel: used in every scene
            "Dublons.DublonsInstaller",
            "Installers.PackagesInstaller", // what the Acme packages' installers bound: items, map events, analytics
            "Acme.Localization.Installers.LocalizationInstaller",
            "Acme.Market.MarketInstaller",
            "Installers.GameInstaller", // Loading, PlayerManager, AnalyticsRaft, GameTimer, AdvertiseSplash: used in every scene
            "Installers.StatisticInstaller",
            "Acme.Timer.TimersInstaller",
            "Acme.AbTest.Installer.AbTestInstaller", // AbTestManager must exist before SurvivalSettingsInstaller is injected
            "AdvertiseZenjectInstaller",
            "Acme.NativeAdvertising.Installer.NativeInstaller",
        };

        public static readonly Dictionary<string, string[]> SceneInstallers = new Dictionary<string, string[]>
        {
            ["Splash"] = new[]
            {
                "Installers.SplashInstaller",
            },
            ["Map"] = new[] // the main screen: MapInstaller enters MainScreenWindowManager2
            {
                "Installers.SurvivalSettingsInstaller",
                "Installers.PrefabsInstaller",
                "Survival.ShowFreeCoins.ShowFreeCoinsPrefabInstaller",
                "Installers.MapSettings", // old world map, used only by MapInstaller.InstallGui (never called)
                "Survival.Map.TimelinesInstaller", // likewise (MapCameraManager)
                "Installers.MapInstaller",
                "Survival.ShowFreeCoins.ShowFreeCoinsInstaller", // RegularIAPsManager needs its Set/Hide
            },
            ["Game"] = new[]
            {
                "Installers.SurvivalSettingsInstaller", // not OtmelSettingsInstaller: lacks data SurvivalInstaller injects
                "Installers.PrefabsInstaller",
                "Survival.ShowFreeCoins.ShowFreeCoinsPrefabInstaller",
                "InteractableDescription.Installer.DescriptionPrefabInstaller",
                "Installers.SurvivalInstaller",
                "SubscriptionInstaller", // SurvivalInstaller alone does not bind SubscriptionManager
                "Survival.ShowFreeCoins.ShowFreeCoinsInstaller",
                "InteractableInterface.Installer.InteractableInterfaceInstaller",
                "InteractionObjects.InteractionObjectsInstaller",
                "Construct.Replace.Installers.ReplaceInstaller",
                "InteractableDescription.Installer.DescriptionInstaller",
                "InteractableTutorial.Installer.InteractableTutorialInstaller",
                "ItemsPurchase.ItemsPurchaseInstaller",
                "Survival.PhotoMode.Installers.PhotoModeInstaller",
                "Survival.GlobalMap.MapView.MapWindowInstaller",
            },
            ["GameOver"] = new[]
            {
                "Installers.GameOverSettingsInstaller", // in place of SurvivalSettings + Prefabs
                "Survival.ShowFreeCoins.ShowFreeCoinsPrefabInstaller",
                "Installers.GameOverInstaller", // declares ShowFreeCoins' signals itself
            },
        };

        // The objects that each scene holds beside its SceneContext: one root object a line, with its components.
        public static readonly Dictionary<string, string[]> SceneObjects = new Dictionary<string, string[]>
        {
            ["Splash"] = new[] { "Survival.Views.SplashScreenView", "Survival.Hints.HintView" }, // it moves on to Map; a hint under it
            ["Map"] = new[] { Hud, Interface, "Other.MyVideoPlayer", "Other.AudioPlayer" },
            ["Game"] = new[]
            {
                Hud, Interface, "Other.AudioPlayer", "Survival.Views.Movement @Player #Player /UnityEngine.Camera#MainCamera /Survival.Components.Tags.FishingRodTag /Survival.Components.Tags.HandTag", // the main camera: the player's head, which Pitch turns; the rod's tip and the hand (the hook's start) in his hands
                "Survival.Drawers.ArmsDrawer",
                "Survival.Widgets.BuilderPreview", "UnityEngine.Camera Survival.Player3d.Player3dView", "Other.Sun",
                "UnityEngine.Camera Survival.PhotoMode.Camera01.CameraView Survival.PhotoMode.Camera01.CameraManager", "Survival.PhotoMode.Helper.FileTexture", "DefaultNamespace.Tutorial.TutorialScene",
                "UnityEngine.Light Other.NightLight", "UnityEngine.Light Other.MoonLight", "NightAndDayMaskAnimator", // day and night (values: data/Scenes)
                "Survival.Islands.View.ExitFromScene", // the island's way out, which StartScene enables
                "UnityEngine.Animator UnityEngine.UI.Image Survival.Views.EventsMessage.EventsMessageView", // the HUD's event messages: its Animator and Image beside it, its texts and canvas group its parts
                "UnityEngine.RectTransform Survival.Widgets.UI.Controll.UIGameWorldRaycast", // a tap on the world beside the HUD's controls
                "UnityEngine.RectTransform Other.UISupport.AimCursor =960,540,0", // the HUD's aim at the screen's centre, where the replace button's look hits
                "UnityEngine.BoxCollider @Water #Water %Water", // the sea, a trigger below y 0 (values: data/Scenes): the player swims through it, the rod's line lands on it
            },
            ["GameOver"] = new[] { Hud, Interface },
        };

        // The parts of the game's prefabs that the code implies beside a blank object: "Type.field" → its engine components,
        // or the prefabs that a list of them holds.
        public static readonly Dictionary<string, string> PrefabParts = new Dictionary<string, string>
        {
            ["Survival.Views.UIBackpackView.top"] = "UnityEngine.UI.Image", // AttachTop shows its Image
            ["Survival.Views.UIView.UIQuestsView.top"] = "UnityEngine.UI.Image",
            ["Survival.Views.UIView.UIBankView.top"] = "UnityEngine.UI.Image",
            ["Prefabs.Ui.UI_New.Quests.UIRewardsSubPanel.slots"] = "UIUpgradableResultSlot", // a quest's reward
            ["Survival.Scales.UI.UiEffectPanel.effectPrefab"] = "Survival.Views.HintStatus.HintStatusComponent", // a tap shows the effect's hint
            ["Survival.Views.UICraftingView.top"] = "UnityEngine.UI.Image",
            ["Survival.Views.UICraftUpgradableView.top"] = "UnityEngine.UI.Image",
            ["Survival.Views.UIPanels.UIDropContainerPanel.inventory"] = "UnityEngine.UI.GridLayoutGroup", // Set sets its columns
            ["InteractableDescription.Installer.DescriptionPrefabInstaller.descriptions"] = "InteractableDescription.Views.SimpleDescription " +
                "InteractableDescription.Views.ItemDescriptionView InteractableDescription.Views.FoodDescription " +
                "InteractableDescription.Views.LinkDescription InteractableDescription.Views.QuestDescription", // a window for each kind
            ["Survival.Controllers.Windows.NeedMore.NeedMoreProcessesView.cancel"] = "UnityEngine.UI.Text", // Show writes the button's label
            ["Survival.Views.UIView.UIHudControlsPanel.joystickLook"] = "Survival.Widgets.UI.Controll.UITouchpad",
            ["Survival.Views.UIView.UIHudControlsPanel.joystickMove"] = "Survival.Widgets.UI.Controll.UIStick",
            ["Survival.PhotoMode.UIPhotoModeView.move"] = "Survival.Widgets.UI.Controll.UIStick", // the photo camera's joypads
            ["Survival.PhotoMode.UIPhotoModeView.look"] = "Survival.Widgets.UI.Controll.UITouchpad",
            ["Survival.Views.UIPanels.UICraftRecipesStudiedPanel.recipePrefab"] = "InteractableInterface.StandartView.InteractableComponent", // SetRecipes names each slot's recipe on it
            ["Survival.Views.Panels.UIRecipesUpgradablePanel.recipePrefab"] = "InteractableInterface.StandartView.InteractableComponent",
            ["Survival.Views.Panels.UIManufacturePanel.recieptIcon"] = "InteractableInterface.StandartView.InteractableComponent Survival.Widgets.UI.Cells_Controllers.UIRecipieCell", // a recipe of the list
            ["Survival.Models.Tools.MeshObject"] = "UnityEngine.MeshFilter UnityEngine.MeshRenderer", // a tool's model in the arms (the hook copies its mesh)
            ["Installers.PrefabsInstaller.shading"] = "UnityEngine.UI.Image UnityEngine.Animator", // ShowShading clears its Image and triggers its Animator
            ["Markers.UIHudMarkerView.marker"] = "InteractableInterface.StandartView.InteractableComponentMarker Survival.Widgets.UI.Button.UISimpleButton", // each marker's tap
        };

        // How many parts a view's list holds where its code needs more than one: "Type.field" → count.
        public static readonly Dictionary<string, int> PrefabPartCounts = new Dictionary<string, int>
        {
            ["Survival.GameOver.RespawnWindowView.respawnPanels"] = 3, // Show swaps the second and third
            ["Survival.GameOver.RespawnWindowView.respawnButtons"] = 3,
            ["Survival.Views.Panels.UIHudStatusBar.banks"] = 2, // the money bank and the dublon bank
            ["Survival.Views.HintStatus.HintStatusView.hints"] = 4, // one for each HintDirection
            ["Survival.Views.UIView.UIHudControlsPanel.actionButtons"] = Installers.GameInstaller.BELT_SIZE, // one for each belt cell (SelectCell, ActivityController.Init)
            ["Survival.Widgets.UIBonfireProgressContainerDisplay.slots"] = 4, // a station's four production slots
            ["Survival.Windows.Panels.NewStations.BonusesPanel.bonuses"] = 2, // a station's bonus before and after its upgrade
            ["Survival.Views.UIView.UIArmyBoxOpenView.cells"] = 3, // a cell for each of BoxSettings' ArmyBox costs
            ["Survival.Views.UIView.UILotteryBoxWindow.close"] = 2, // Listen and SetCost use both
            ["Survival.Views.UIView.UILotteryBoxWindow.slots"] = 3, // a slot for each of the LotteryBox drop's prizes
            ["Survival.Views.SuperboxWindow.closeButton"] = 2, // ShowOpenButton shows the first and hides the second
            ["Survival.Controllers.Processes.Windows.BuyMore.BuyMoreView.printTime1"] = 3, // a time and a button for each of ProcessesSettings' timers
            ["Survival.Controllers.Processes.Windows.BuyMore.BuyMoreView.printTime2"] = 3,
            ["Survival.Controllers.Processes.Windows.BuyMore.BuyMoreView.buttons"] = 3,
            ["Survival.Islands.Data.EnvironmentModel.myDropContainers"] = 0, // an island prefab holds no containers of its own
        };

        // The serialized values of each part that a view's list holds, where its code looks the parts up by them: "Type.field" → one JSON a part.
        public static readonly Dictionary<string, string[]> PrefabPartValues = new Dictionary<string, string[]>
        {
            ["Survival.Widgets.UITabSwitchGroup.tabs"] = new[] { "{\"Type\":\"Raft\"}", "{\"Type\":\"Clothes\"}" }, // the crafting window's tabs: a recipe type each
            ["Survival.Views.Panels.UIHudStatusBar.uiStatus"] = new[] { "{\"_uid\":\"Health\"}", "{\"_uid\":\"Thirst\"}", "{\"_uid\":\"Hunger\"}" }, // SetStatus
        };

        // The parts, or lists of parts, that the prefab holds hidden until the code shows them: "Type.field".
        public static readonly string[] PrefabHiddenParts =
        {
            "Survival.Views.UIConsoleView.elements", // ShowElements shows a free (hidden) message
            "InteractableDescription.Views.ItemDescriptionView.itemDescription", // Init shows the sub-window of the thing's kind
            "InteractableDescription.Views.ItemDescriptionView.foodDescription",
            "InteractableDescription.Views.ItemDescriptionView.toolsDescription",
            "InteractableDescription.Views.ItemDescriptionView.toolsDescriptionBroken",
            "InteractableDescription.Views.ItemDescriptionView.stationDescription",
            "InteractableDescription.Views.ItemDescriptionView.stationDescriptionConstruct",
            "InteractableDescription.Views.ItemDescriptionView.itemFindDescription",
            "InteractableDescription.Views.ItemDescriptionView.clothDescription",
        };

        // The HUD canvas with the layer that its windows are created under, and the interface root.
        private const string Hud = "UnityEngine.UI.CanvasScaler Acme.Gui.UIHudController /Windows";
        private const string Interface = "UnityEngine.RectTransform Acme.Gui.UIHudInterface";

        private static readonly Type[] GameTypes = System.Reflection.Assembly.Load("Game").GetTypes();

        // The installers of the table that are not in the build yet.
        public static IEnumerable<string> Missing =>
            ProjectInstallers.Concat(SceneInstallers.Values.SelectMany(v => v)).Where(n => Find(n) == null);

        // Starts the game afresh at the given scene, as Unity does when it loads its first scene.
        public static void Start(string scene = null)
        {
            Engine.Reset();
            Engine.BuildScenes = BuildScenes;
            Engine.SceneBuilder = Build;
            Engine.Parts = PrefabParts.ToDictionary(p => p.Key, p => p.Value.Split(' ').Select(Find).ToArray());
            Engine.Counts = new Dictionary<string, int>(PrefabPartCounts);
            Engine.Values = new Dictionary<string, string[]>(PrefabPartValues);
            Engine.Hidden = new HashSet<string>(PrefabHiddenParts);
            ProjectContext.Setup = context => AddInstallers(context, ProjectInstallers);
            Engine.LoadSceneNow(scene ?? BuildScenes[0]);
        }

        // Runs frames for the given seconds of game time, or until the game quits.
        public static void Run(float seconds)
        {
            var end = Time.time + seconds;
            while (Time.time < end && !Engine.QuitRequested)
            {
                Engine.Frame();
            }
        }

        private static void Build(Scene scene)
        {
            if (!SceneInstallers.TryGetValue(scene.name, out var installers))
            {
                return;
            }

            var gameObject = new GameObject("SceneContext");
            gameObject.SetActive(false);
            var context = gameObject.AddComponent<SceneContext>();
            var objects = AddInstallers(context, installers);
            if (SceneObjects.TryGetValue(scene.name, out var roots))
            {
                objects.AddRange(roots.Select(AddObject));
            }

            Engine.Waking.AddRange(objects);
            gameObject.SetActive(true);
            Engine.Waking.Clear();
            foreach (var installer in objects)
            {
                installer.SetActive(true);
            }
        }

        private static List<GameObject> AddInstallers(Context context, IEnumerable<string> names)
        {
            var objects = new List<GameObject>();
            foreach (var type in names.Select(Find).Where(t => t != null))
            {
                if (typeof(ScriptableObjectInstaller).IsAssignableFrom(type))
                {
                    context.ScriptableObjectInstallers.Add((ScriptableObjectInstaller)Engine.LoadAsset(type));
                    continue;
                }

                var gameObject = new GameObject(type.Name);
                gameObject.SetActive(false);
                gameObject.transform.SetParent(context.transform, false);
                var installer = (MonoInstaller)gameObject.AddComponent(type);
                FillFromScene(installer);
                context.MonoInstallers.Add(installer);
                objects.Add(gameObject);
            }

            return objects;
        }

        private static GameObject AddObject(string components)
        {
            var names = components.Split(' ');
            var types = names.Where(n => !n.StartsWith("/")).Select(Find).Where(t => t != null).ToList();
            var name = names.FirstOrDefault(n => n.StartsWith("@"))?.Substring(1); // "@Name": the object's name, which the game looks up
            var gameObject = new GameObject(name ?? (types.Count > 0 ? types[types.Count - 1].Name : components));
            gameObject.tag = names.FirstOrDefault(n => n.StartsWith("#"))?.Substring(1) ?? gameObject.tag; // "#Tag": the object's tag
            gameObject.layer = LayerMask.NameToLayer(names.FirstOrDefault(n => n.StartsWith("%"))?.Substring(1) ?? "Default"); // "%Layer": its layer
            var at = names.FirstOrDefault(n => n.StartsWith("="))?.Substring(1).Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray(); // "=x,y,z": its position
            if (at != null) gameObject.transform.position = new Vector3(at[0], at[1], at[2]);
            gameObject.SetActive(false);
            // "/Name": a child object, before the parts that the components' fields make; "/Type": a child holding that component; "/…#Tag": its tag
            foreach (var child in names.Where(n => n.StartsWith("/")).Select(n => n.Substring(1).Split('#')))
            {
                var part = Find(child[0]);
                var go = new GameObject(part?.Name ?? child[0], part == null ? new Type[0] : new[] { part });
                go.tag = child.Length > 1 ? child[1] : go.tag;
                go.transform.SetParent(gameObject.transform, false);
            }

            foreach (var type in types)
            {
                FillFromScene(gameObject.GetComponent(type) ?? gameObject.AddComponent(type));
            }

            return gameObject;
        }

        // The values that the scene file gives an installer or a scene object's component, where the game needs them (data/Scenes/<Type>.json),
        // then a behaviour's blank references filled.
        private static void FillFromScene(Component component)
        {
            var values = Path.Combine(Engine.DataPath, "Scenes", component.GetType().Name + ".json");
            if (File.Exists(values)) JsonUtility.FromJsonOverwrite(File.ReadAllText(values), component);
            if (component is MonoBehaviour behaviour) Engine.Fill(behaviour);
        }

        private static Type Find(string name) =>
            GameTypes.FirstOrDefault(t => t.FullName == name) ?? typeof(GameObject).Assembly.GetType(name);
    }
}
