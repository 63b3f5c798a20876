// The "Menus" scene's values for the boot, save, localization, navigation, options and free-coins jobs:
// what the scene and its prefabs hold in the editor. Nothing of the game's own logic lives here.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScenes
    {
        static partial void MenusBoot(GameObject managers, Transform canvas)
        {
            // Each state's screen has its own back button (named after the screen); these three screens show it and their
            // widgets inside the content panel that they hide on exit.
            foreach (string screen in new[] { "LoadingBackEnd", "MainMenu", "Options", "WorkShop", "Store", "Characters", "SquadSelection", "Missions", "HeroSelection" })
            {
                CubitosScreen s = canvas.Find(screen + "Screen").GetComponent<CubitosScreen>();
                Transform at = s.transform;
                if (screen == "LoadingBackEnd" || screen == "MainMenu" || screen == "Options")
                    Set(s, "_contentPanel", (at = Ui("contentPanel", s.transform).transform).gameObject);
                Set(s, "_backButton", Ui(char.ToLower(screen[0]) + screen.Substring(1) + "BackButton", at).AddComponent<Button>());
            }
            Transform content = canvas.Find("LoadingBackEndScreen/contentPanel");
            Widgets(canvas.Find("LoadingBackEndScreen").GetComponent<LoadingBackEndScreen>(), content,
                "statusText>regularViewGameObject", "versionText>regularViewGameObject", "goToStoreButton>forceUpdateGameObject");
            Widgets(canvas.Find("MainMenuScreen").GetComponent<MainMenuScreen>(), canvas.Find("MainMenuScreen/contentPanel"), "workshopTimerText>workshopTimerBox");
            OptionsScreen options = canvas.Find("OptionsScreen").GetComponent<OptionsScreen>();
            GameObject effects = Ui("soundEffectsSlider", canvas.Find("OptionsScreen/contentPanel"));
            Set(options, "_soundEffectsSlider", effects.AddComponent<Slider>());
            Set(options, "_onPointerUpSoundEffectsSliderEvent", effects.AddComponent<EventTrigger>());
            Widgets(options, canvas.Find("OptionsScreen/contentPanel"), "closeAboutButton>aboutPanel", "restorePurchaseButton>restoreParent",
                "addCoinsButton>debugPanel", "clearCurrency>debugPanel", "clearDataButton>debugPanel", "unlockAll>debugPanel",
                "completeChallengesButton>debugPanel", "closePanelButton>debugPanel", "*Toggle>debugPanel");

            // The language debug panel (hidden unless the options' debug toggle is on).
            LocalizationDebugger debug = Ui("LocalizationDebugger", canvas).AddComponent<LocalizationDebugger>();
            Widgets(debug, debug.transform, "languageText>container");

            // The back-end connector's loading texts sit in the container it shows while it pulls. It keeps itself across
            // scene loads, so it is a root with its own canvas (as the conversation below), not a part of the menus canvas.
            BackEndConnector connector = canvas.Find("BackEndConnector").GetComponent<BackEndConnector>();
            connector.transform.SetParent(null, false);
            connector.gameObject.AddComponent<Canvas>();
            Widgets(connector, Ui("container", connector.transform).transform);
            Set(connector, "_container", connector.transform.Find("container").gameObject);

            // The first-run conversation that MainMenuState starts on entry, its texts and buttons in its container.
            TalkingPelratraPromptsScreen talk = Ui("TalkingPelratraPromptsScreen", null).AddComponent<Canvas>().gameObject.AddComponent<TalkingPelratraPromptsScreen>();
            GameObject box = Ui("container", talk.transform);
            Set(talk, "_container", box);
            Set(talk, "_autoTypeText", Ui("autoTypeText", box.transform).AddComponent<AutoTypeText>());
            Widgets(talk, box.transform);
        }

        /// <summary>
        /// Pre-creates a component's unassigned widget fields (buttons, texts, toggles, sliders, images, blank objects) under
        /// parent, named as the filler names them; "field>holder" puts a field's object inside another field's object
        /// ("*Toggle" stands for every toggle).
        /// </summary>
        private static void Widgets(Component c, Transform parent, params string[] nested)
        {
            Type[] widgets = { typeof(Button), typeof(Text), typeof(Toggle), typeof(Slider), typeof(Image), typeof(GameObject) };
            FieldInfo[] fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && widgets.Contains(f.FieldType) && f.GetValue(c) as UnityEngine.Object == null).ToArray();
            foreach (FieldInfo f in fields)
            {
                GameObject go = Ui(f.Name.TrimStart('_'), parent);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)go : go.AddComponent(f.FieldType));
            }
            foreach (FieldInfo f in fields)
            {
                string name = f.Name.TrimStart('_');
                string[] rule = nested.Select(n => n.Split('>')).FirstOrDefault(r => r[0] == name || (r[0] == "*Toggle" && f.FieldType == typeof(Toggle)));
                if (rule == null) continue;
                Transform holder = ((GameObject)fields.First(h => h.Name.TrimStart('_') == rule[1]).GetValue(c)).transform;
                parent.Find(name).SetParent(holder, false);
            }
        }
    }
}
