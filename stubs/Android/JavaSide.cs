/*
 * Stand-in for the device's Java side that AndroidJavaClass/AndroidJavaObject reach: the Unity
 * player activity and java.util.Locale (the language of this machine's culture, or of the
 * DeviceLanguage setting).
 */
using System.Globalization;
using UnityEngine;

namespace Android
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static Activity currentActivity { get; } = new Activity();

        /// <summary>Sends a message to a named GameObject, as the Java side does.</summary>
        public static void UnitySendMessage(string gameObject, string method, string message)
        {
            GameObject target = GameObject.Find(gameObject);
            if (target == null)
            {
                Debug.LogWarning("UnitySendMessage: no GameObject named " + gameObject);
                return;
            }
            target.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class Activity
    {
        public string getPackageName() { return Application.identifier; }
    }

    [JavaClass("java.util.Locale")]
    public class Locale
    {
        /// <summary>Language code the device reports; this machine's when empty.</summary>
        public static string DeviceLanguage = "";

        private readonly string language;

        private Locale(string language) { this.language = language; }

        public static Locale getDefault()
        {
            return new Locale(string.IsNullOrEmpty(DeviceLanguage) ? CultureInfo.CurrentCulture.TwoLetterISOLanguageName : DeviceLanguage);
        }

        public string getLanguage() { return language; }
    }
}
