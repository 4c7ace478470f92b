// Stand-in for AbCommons (the maker's own helper library, not served),
// written from the program's calls. Only the members the program calls.
using System;
using System.IO;
using Newtonsoft.Json;

namespace AbCommons.Models
{
    public class AppInformation
    {
        // Name of the program's folder under the local application data folder.
        public string Name { get; set; }
        public string Version { get; set; }
    }

    public class BaseSettings
    {
    }
}

namespace AbCommons.Helper
{
    using AbCommons.Models;

    public static class ApplicationHelper
    {
        public static string GetApplicationLocalAppDataPath(AppInformation info)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), info.Name);
        }
    }

    public static class SerializationHelper
    {
        public static T JsonDeserializeFromFile<T>(string path)
        {
            string json = File.ReadAllText(path);
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
