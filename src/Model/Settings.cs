/*
 * Reads Settings from a JSON file through SerializationHelper, and returns null rather than
 * throwing when the file is missing.
 */
using System.IO;
using AbCommons.Helper;
using AbCommons.Models;

namespace Send2Phone.Model
{
   public class Settings : BaseSettings
   {
      public static Settings Load(string filePath)
      {
         if (File.Exists(filePath))
         {
            return SerializationHelper.JsonDeserializeFromFile<Settings>(filePath);
         }
         else
            return null;
      }
    }
}
