// The Unity player's part for the host and the tests: start-up, taps, the screen listing, opening from a
// notification, quitting.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Player
    {
        public const string FirstScene = "Splash";

        /// <summary>Sets the data folder, registers the scenes and assets and loads the first scene.</summary>
        public static void Start(string dataPath)
        {
            Application.persistentDataPath = dataPath;
            Application.version = Resources.Load<TextAsset>("BuildVersion").text.Trim();
            GameScenes.Register();
            SceneManager.LoadScene(FirstScene);
        }

        private static GameObject[] Named(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();
        }

        /// <summary>
        /// Clicks the active Button or Toggle, or calls the pointer handlers, on the object of that name; on an
        /// object with a collider (a board cell) it presses the pointer there, so the game's input code reads it.
        /// </summary>
        public static bool Tap(string name)
        {
            foreach (GameObject go in Named(name))
            {
                PointerEventData data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
                Button button = go.GetComponent<Button>();
                Toggle toggle = go.GetComponent<Toggle>();
                IPointerClickHandler click = go.GetComponent<IPointerClickHandler>();
                IPointerDownHandler down = go.GetComponent<IPointerDownHandler>();
                IPointerUpHandler up = go.GetComponent<IPointerUpHandler>();
                try
                {
                    if (button != null) { if (button.interactable) button.onClick.Invoke(); }
                    else if (toggle != null) { if (toggle.interactable) toggle.isOn = !toggle.isOn; }
                    else if (click != null || down != null || up != null)
                    {
                        down?.OnPointerDown(data);
                        up?.OnPointerUp(data);
                        click?.OnPointerClick(data);
                    }
                    else if (go.GetComponent<Collider>() == null && go.GetComponent<Collider2D>() == null) continue;
                }
                catch (Exception ex) { EngineLoop.Report(ex); } // the event system logs a handler's exception and goes on
                if (button == null && toggle == null && click == null && down == null && up == null)
                {
                    Input.Press(go);
                    EngineLoop.Step(1f / 60f);
                }
                EngineLoop.Step(1f / 60f);
                return true;
            }
            return false;
        }

        /// <summary>The hero of a run, then the active objects that hold a Button or a Text, with their text.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
            if (GameManager.Instance != null && GameManager.Instance.Character != null) sb.AppendLine("  [Hero] " + GameManager.Instance.Character.CurrentCharacterId);
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                GameObject go = t.gameObject;
                if (go.GetComponent<Button>() != null)
                {
                    Text label = go.GetComponentInChildren<Text>();
                    sb.AppendLine("  [Button] " + go.name + (label != null && !string.IsNullOrEmpty(label.text) ? " \"" + label.text + "\"" : ""));
                }
                else if (go.GetComponent<Text>() != null && go.GetComponentInParent<Button>() == null)
                    sb.AppendLine("  [Text] " + go.name + " \"" + go.GetComponent<Text>().text + "\"");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Opens the app from the pending notification of that id, as a tap on it does on the phone: sets it as the
        /// notification the app was opened from and sends OnApplicationPause(true), then (false). False when no
        /// pending notification has that id.
        /// </summary>
        public static bool OpenNotification(int id)
        {
            NotificationParams pending = NotificationManager.Scheduled.Find(n => n.Id == id);
            if (pending == null) return false;
            NotificationManager.Callback = new NotificationCallback { Id = id, Data = pending.CallbackData };
            EngineLoop.Broadcast("OnApplicationPause", true);
            EngineLoop.Broadcast("OnApplicationPause", false);
            return true;
        }

        public static void Quit() { Application.Quit(); }
    }
}
