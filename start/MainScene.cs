using System;
using UnityEngine;

namespace GameStartup
{
    /// <summary>
    /// The root objects that MainScene holds: the cameras, the event system, the UI canvas with the prespawned
    /// screens that StackManager lists, GameUIController with its loading overlays, and the managers.
    /// </summary>
    public static class MainScene
    {
        /// <summary>StackManager's prespawned screens: object name, its screen component, and whether it is a screen (not a popup).</summary>
        static readonly (string name, string component, bool isScreen)[] prespawned =
        {
            ("MainMenu", "MainScene", true),
            ("EpisodeScreen", "EpisodeScreen", true),
            ("GamePlay", "GamePlayUI", true),
            ("BoostScreen", "BoostScreen", false),
            ("LevelComplete", "LevelComplete", false),
            ("LevelFail", "LevelFail", false),
        };

        /// <summary>The managers of MainScene, each on a root object of its own, woken before the screens in this order.</summary>
        static readonly string[] managers =
        {
            "LannoLin.Controllers.StackManager", "LannoLin.Controllers.InputController", "OrientationDetector",
            "LocaleManager", "UserProfile", "LifeController", "IpAddressManager", "DataBaseManager",
            "ServerDataManager", "FacebookHelper", "FB_LevelsUpdateManager", "InAppDataManager", "AdvertIdController",
            "SessionManager", "FirebaseController", "FlurryController", "GoogleAnalyticsManager",
            "appsFlyerManager", "NotificationController", "AdMobController", "AdMobController_Banner",
            "AdMobController_Interstitial", "AdMobController_BoostScreen", "AdMobController_RescueScreen",
            "CrossPromotionBannerManager", "Bg_Sound", "PopUpAudio", "BonusManager", "GameServices",
            "OfferController", "StartupOfferController", "Spin_Timer", "LevelGiftEventController",
            "LevelGiftEventTimerController", "TournamentManager", "TournamentController", "TournamentTimerController",
            "LevelTournamentManager", "LevelTournamentTimer", "LevelTournamentTimer_Repeat", "TrophyTournamentManager",
            "Trophy_Timer", "LeaderBoardManager_LC",
        };

        /// <summary>Managers that play sound through an AudioSource of their own.</summary>
        static readonly string[] audible = { "Bg_Sound", "PopUpAudio", "LannoLin.Controllers.InputController" };

        public static void Build()
        {
            var scene = new SceneLoader();
            // Each root object takes the part of the type name after the last dot, so
            // "LannoLin.Controllers.StackManager" becomes "StackManager". A name with no dot is
            // used whole, since LastIndexOf gives -1. The Root lookups below depend on these short
            // names. Audible managers get their AudioSource added ahead of the manager component.
            foreach (var m in managers) scene.Object(m.Substring(m.LastIndexOf('.') + 1), null, audible.Contains(m) ? new[] { "UnityEngine.AudioSource", m } : new[] { m });
            var particles = scene.Object("ParticleSpawnPool", null, "PathologicalGames.SpawnPool", "ParticleSpawner");
            SceneLoader.Set(scene.Component(particles, "PathologicalGames.SpawnPool"), "poolName", "ParticleSpawn");
            SceneLoader.Set(scene.Component(particles, "PathologicalGames.SpawnPool"), "prefabsPath", "Prefabs/GamePlay");
            var cam = scene.Object("Main Camera", null, "UnityEngine.Camera");
            // This tag is what Camera.main looks up.
            cam.tag = "MainCamera";
            Orthographic(cam);
            var uiCamera = scene.Object("UICamera", null, "UnityEngine.Camera");
            Orthographic(uiCamera);
            var events = scene.Object("EventSystem", null, "UnityEngine.EventSystems.EventSystem");
            var canvas = scene.Object("UICanvas", null, "UnityEngine.Canvas", "UnityEngine.UI.CanvasScaler", "UnityEngine.UI.GraphicRaycaster");

            var screens = new System.Collections.Generic.List<object>();
            var screenType = Resources.FindType("LannoLin.Controllers.PrespawedScreen");
            foreach (var (name, component, isScreen) in prespawned)
            {
                // Only MainMenu gets true for the last argument.
                var go = scene.Screen(name, component, canvas.transform, name == "MainMenu");
                // If the screen type can't be found, the screen objects are still built but no
                // entries are made, and StackManager is left without its list.
                if (screenType == null) continue;
                var entry = Activator.CreateInstance(screenType);
                SceneLoader.Set(entry, "screenObject", go);
                SceneLoader.Set(entry, "isScreen", isScreen);
                screens.Add(entry);
            }
            foreach (var overlay in new[] { "CommonSync", "Facebook-Sync", "Facebook-Sync-Successful", "Facebook-Sync-Unsuccessful" })
                scene.Object(overlay, canvas.transform, "UnityEngine.RectTransform").SetActive(false);

            var ui = scene.Object("GameUIController", null, "UnityEngine.AudioSource", "LannoLin.Controllers.GameUIController");
            var loading = scene.Object("LoadingScreen", canvas.transform, "Loading", "UnityEngine.CanvasGroup");
            // The loading overlays start hidden. The tips and wifi objects are deactivated only
            // after their children are added.
            loading.SetActive(false);
            var tips = scene.Object("LoadingTipsScreen", canvas.transform, "LoadingShowImages");
            scene.Object("LoadingScreen-Content", tips.transform);
            scene.Object("LoadingScreen-Text", tips.transform, "UnityEngine.UI.Text");
            tips.SetActive(false);
            var wifi = scene.Object("WifiLoadingBar", canvas.transform);
            scene.Object("Loading-Circle", wifi.transform);
            scene.Object("img-checkmark", wifi.transform);
            wifi.SetActive(false);
            var gameUI = scene.Component(ui, "LannoLin.Controllers.GameUIController");
            SceneLoader.Set(gameUI, "UICanvas", canvas.GetComponent<Canvas>());
            SceneLoader.Set(gameUI, "UICamera", uiCamera.GetComponent<Camera>());
            SceneLoader.Set(gameUI, "LoadingScreen", loading);
            SceneLoader.Set(gameUI, "LoadingTipsScreen", tips);
            SceneLoader.Set(gameUI, "WifiLoadingBar", wifi);
            // The gameplay music: a looping source of its own under GameUIController, started by the level.
            var music = scene.Object("BackgroundSound", ui.transform, "UnityEngine.AudioSource").GetComponent<AudioSource>();
            music.clip = new AudioClip { name = "gameplayBackgroundSound" };
            music.loop = true;
            music.playOnAwake = false;
            SceneLoader.Set(gameUI, "BackgroundSound", music);

            var stack = scene.Component(scene.Root("StackManager"), "LannoLin.Controllers.StackManager");
            if (stack != null && screenType != null)
            {
                // The field needs an array of the screen type itself, not object[], so the entries
                // are copied into a typed array in prespawned order.
                var array = Array.CreateInstance(screenType, screens.Count);
                for (int i = 0; i < screens.Count; i++) array.SetValue(screens[i], i);
                SceneLoader.Set(stack, "prespawedScreens", array);
            }
            SceneLoader.Set(scene.Component(scene.Root("InputController"), "LannoLin.Controllers.InputController"), "UIEventSystem", events.GetComponent<UnityEngine.EventSystems.EventSystem>());
            var database = scene.Component(scene.Root("DataBaseManager"), "DataBaseManager");
            // These overlay names must match the ones created on the canvas above. Otherwise Find
            // returns null and reading gameObject throws.
            foreach (var (field, overlay) in new[] { ("CommonSync", "CommonSync"), ("FacebookSync", "Facebook-Sync"), ("FacebookSyncSuccess", "Facebook-Sync-Successful"), ("FacebookSyncUnsuccess", "Facebook-Sync-Unsuccessful") })
                SceneLoader.Set(database, field, canvas.transform.Find(overlay).gameObject);

            // ScriptableObject data the inspector wires into the managers
            SceneLoader.Set(scene.Component(scene.Root("UserProfile"), "UserProfile"), "AvatarDetails", Asset("ScriptableObjects/UserAvatar", "UserAvatar"));
            SceneLoader.Set(scene.Component(scene.Root("TournamentManager"), "TournamentManager"), "TournamentLevelSlotDetails", Asset("ScriptableObjects/TournamentLevelsManager", "TournamentLevelsManager"));

            // This comes last, after every reference above has been set.
            scene.Activate();
        }

        /// <summary>
        /// If the type isn't found, this returns null, and the field is set to null.
        /// </summary>
        static UnityEngine.Object Asset(string path, string type) => Resources.FindType(type) is Type t ? Resources.Load(path, t) : null;

        static void Orthographic(GameObject go)
        {
            var cam = go.GetComponent<Camera>();
            cam.orthographic = true;
            // The orthographic size is half the view's height in world units, so this gives 100
            // pixels per unit. For example, a 1920-pixel-high screen gives a size of 9.6, a view
            // 19.2 units tall.
            cam.orthographicSize = Screen.height / 200f;
            // At z = -10 the camera sits in front of objects at z = 0 and looks along +z toward
            // them.
            go.transform.position = new Vector3(0, 0, -10);
        }
    }
}
