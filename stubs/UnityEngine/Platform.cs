// Stand-in for the Unity engine (not Unity's code): logging, saved settings, the application, screen,
// time, input and the camera, written from the game's calls. No renderer and no audio device: sounds
// and particles are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Settings kept in PlayerPrefs.json in the data folder, written on every change so that they
    /// survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(Application.dataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        var saved = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath));
                        foreach (var pair in saved)
                        {
                            prefs[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
                        }
                    }
                }
                return prefs;
            }
        }

        /// <summary>
        /// Drops what was read, so that the next call reads the data folder's file again.
        /// </summary>
        internal static void Forget()
        {
            prefs = null;
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out object value) && value is int i ? i : defaultValue;

        public static string GetString(string key) => Prefs.TryGetValue(key, out object value) && value is string s ? s : "";

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value);

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        public static string dataPath => Host.DataFolder;

        public static string persistentDataPath => Host.DataFolder;

        public static bool isMobilePlatform => false;

        /// <summary>
        /// The program ends after this frame.
        /// </summary>
        public static void Quit()
        {
            Host.quit_requested = true;
        }
    }

    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }

    public static class Time
    {
        /// <summary>
        /// A frame is 1/60 s of game time.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public enum KeyCode
    {
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        internal static KeyCode? key_down;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => key_down == key;
    }

    /// <summary>
    /// The scenes have no camera: their canvases are screen overlays, so Camera.main is null.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main => null;
    }

    public class Canvas : Behaviour
    {
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// For an overlay canvas: the point's offset from the screen's centre, less the rectangle's
        /// position.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 pos = rect.localPosition;
            localPoint = new Vector2(screenPoint.x - Screen.width / 2f - pos.x, screenPoint.y - Screen.height / 2f - pos.y);
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Console.WriteLine("particles: " + name);
        }
    }
}
