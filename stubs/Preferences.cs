// Stand-in for Android's SharedPreferences (Android.Content.ISharedPreferences and its editor): one instance
// per name in the process, kept in a JSON file of typed values in AppData.SharedPrefsDir.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.Runtime;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        bool Commit();
    }

    public class SharedPreferencesFile : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferencesFile> s_oOpen = new Dictionary<string, SharedPreferencesFile>();

        private readonly string m_sFile;
        private readonly Dictionary<string, object> m_oValues = new Dictionary<string, object>();

        /// <summary>The preferences of this name (the same instance on each call, as on Android).</summary>
        public static ISharedPreferences Open(string name)
        {
            // Values live in a JSON file named after the preferences, whereas Android keeps each
            // set in an XML file in the app's shared_prefs folder.
            string sFile = Path.Combine(AppData.SharedPrefsDir, name + ".json");
            lock (s_oOpen)
            {
                if (!s_oOpen.TryGetValue(sFile, out SharedPreferencesFile oPrefs))
                    s_oOpen[sFile] = oPrefs = new SharedPreferencesFile(sFile);
                return oPrefs;
            }
        }

        private SharedPreferencesFile(string sFile)
        {
            m_sFile = sFile;
            if (!File.Exists(sFile))
                return;
            // Each JSON number is read back as a float, so only floats round-trip; this interface
            // has no int or long getters, which Android's has.
            using (JsonDocument oDoc = JsonDocument.Parse(File.ReadAllText(sFile)))
                foreach (JsonProperty p in oDoc.RootElement.EnumerateObject())
                    m_oValues[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                        : p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetSingle() : (object)p.Value.GetBoolean();
        }

        public string GetString(string key, string defValue) { return (string)Get(key, defValue); }
        public bool GetBoolean(string key, bool defValue) { return (bool)Get(key, defValue); }
        public float GetFloat(string key, float defValue) { return (float)Get(key, defValue); }
        public ISharedPreferencesEditor Edit() { return new Editor(this); }

        private object Get(string sKey, object oDefValue)
        {
            lock (m_oValues)
                return m_oValues.TryGetValue(sKey, out object o) ? o : oDefValue;
        }

        private class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferencesFile m_oPrefs;
            private readonly Dictionary<string, object> m_oChanges = new Dictionary<string, object>();

            public Editor(SharedPreferencesFile oPrefs) { m_oPrefs = oPrefs; }

            public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
            public ISharedPreferencesEditor PutFloat(string key, float value) { return Put(key, value); }

            private ISharedPreferencesEditor Put(string sKey, object oValue)
            {
                lock (m_oChanges)
                    m_oChanges[sKey] = oValue;
                return this;
            }

            /// <summary>Applies the changes (a null string removes the key) and writes the file.</summary>
            public bool Commit()
            {
                Dictionary<string, object> oValues = m_oPrefs.m_oValues;
                lock (oValues)
                {
                    lock (m_oChanges)
                    {
                        foreach (KeyValuePair<string, object> kv in m_oChanges)
                        {
                            if (kv.Value == null)
                                oValues.Remove(kv.Key);
                            else
                                oValues[kv.Key] = kv.Value;
                        }
                        m_oChanges.Clear();
                    }
                    try
                    {
                        File.WriteAllText(m_oPrefs.m_sFile, JsonSerializer.Serialize(oValues));
                    }
                    catch (IOException)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
