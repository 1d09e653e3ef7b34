/*
 * Saves typed values in Unity PlayerPrefs as JSON strings under a key, and on load parses them
 * back, returning a caller-given default when the key is absent.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace RENRINO.Unity.Project.LocalStorage
{
  /// <summary>
  /// <para>
  /// Module to store data in the local storage.
  /// </para>
  /// </summary>
  public class LocalStorage
  {
    public bool Has(string key)
    {
      return PlayerPrefs.HasKey(key);
    }

    public void Save<TValue>(string key, TValue value)
    {
      // Values are stored as JSON text, so Load must ask for a type that the saved JSON can be
      // read into.
      var valueString = JsonConvert.SerializeObject(value);
      PlayerPrefs.SetString(key, valueString);
    }

      public TValue Load<TValue>(string key, TValue defaultValue = default(TValue))
      {
          // When the key is missing, nothing is parsed and the default comes back unchanged.
          if (!Has(key))
          {
              return defaultValue;
          }

          var valueString = PlayerPrefs.GetString(key);
          var value = JsonConvert.DeserializeObject<TValue>(valueString);
          return value;
      }
      public void Delete(string key)
      {
          PlayerPrefs.DeleteKey(key);
      }
      public void DeleteAll()
      {
          // This removes every PlayerPrefs key, including keys written outside Save.
          PlayerPrefs.DeleteAll();
      }
  }
}
