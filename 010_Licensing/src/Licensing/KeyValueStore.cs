/*
 * Keeps a string-to-string dictionary in memory and persists it as a JSON file in the data folder.
 * Load fills Values from that file; if the file is missing, it creates the file with one entry
 * holding the current time. Set and Remove change an entry and then rewrite the whole file through
 * Save. The getters call Load on first use, and a read failure sets loadFailed so that the next
 * write reloads first.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Licensing
{
  static class KeyValueStore
  {
    internal static Dictionary<string, string> Values;
    static bool loadFailed;
    static string filePath = Localizer.DataFolderPath + StringTable.GetString(12787);
    internal static void Load()
    {
      try
      {
        loadFailed = false;
        if (File.Exists(filePath))
        {
          using (StreamReader reader = File.OpenText(filePath))
          {
            JsonSerializer serializer = new JsonSerializer();
            serializer.Converters.Add(new Newtonsoft.Json.Converters.JavaScriptDateTimeConverter());
            serializer.NullValueHandling = (NullValueHandling)ConfigNumbers.GetInt32(2736);
            Values = (Dictionary<string, string>)serializer.Deserialize(reader, typeof(Dictionary<string, string>));
          }
        }
        else
        {
          Values = new Dictionary<string, string>();
          // The time is written in the invariant culture, so the stored text does not depend on
          // the user's locale.
          Set(StringTable.GetString(12772), DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
          Save();
        }
      }
      catch (Exception)
      {
        // Any read or parse error leaves an empty dictionary, so reads return defaults rather than
        // throwing.
        Values = new Dictionary<string, string>();
        loadFailed = true;
      }
      // A file containing the JSON literal null deserializes to null; this keeps Values non-null
      // for callers.
      if (Values == null)
      {
        Values = new Dictionary<string, string>();
      }
    }
    internal static void Save()
    {

      // Overwrites the whole file; an exception from opening or writing propagates to the caller.
      // Nothing is written while the file could not be read, so its contents are kept.
      if (loadFailed)
      {
        return;
      }
      using (StreamWriter writer = File.CreateText(filePath))
      {
        JsonSerializer serializer = new JsonSerializer();
        serializer.Formatting = (Newtonsoft.Json.Formatting)ConfigNumbers.GetInt32(2740);
        serializer.Serialize(writer, Values);
      }
    }

    internal static void Set(string key, string value)
    {
      // Reloading here lets a write succeed once the file becomes readable. If the read still
      // fails, the change stays only in memory.
      if (Values == null || loadFailed)
      {
        Load();
      }
      if (Values.ContainsKey(key))
      {
        Values[key] = value;
      }
      else
      {
        Values.Add(key, value);
      }
      Save();
    }

    internal static string GetString(string key)
    {
      if (Values == null)
      {
        Load();
      }
      if (Values.ContainsKey(key))
      {
        return Values[key];
      }
      return "";
    }

    internal static double GetDouble(string key)
    {
      if (Values == null)
      {
        Load();
      }
      if (Values.ContainsKey(key))
      {
        return Convert.ToDouble(Values[key]);
      }
      return (double)ConfigNumbers.GetDouble(2744);
    }

    internal static void Remove(string key)
    {
      if (Values == null || loadFailed)
      {
        Load();
      }
      if (Values.ContainsKey(key))
      {
        Values.Remove(key);
      }
      Save();
    }
  }
}
