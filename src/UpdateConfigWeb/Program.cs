/*
 * Converts a web.config-style XML file into a JSON config. The XML is parsed into a configuration
 * object. Any JSON already at the output path is passed to that object's Merge, and the result
 * then overwrites the output path. Exit code 0 means the file was written; 1 means wrong arguments
 * or no configuration.
 */
using System;
using System.IO;
using System.Text;
using UpdateConfigWeb.Helpers;
using UpdateConfigWeb.Model;

namespace UpdateConfigWeb
{
    /// <summary>
    /// Turns a web.config-style XML file into the JSON config, keeping the user settings of the
    /// JSON config written before.
    /// </summary>
    class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("UpdateConfigWeb " + VersionConstants.ComponentsVersion);
                Console.WriteLine("Usage: UpdateConfigWeb <web.config> <config.json>");
                return 1;
            }
            configuration config = new XmlHelper().Deserialize<configuration>(typeof(configuration), File.ReadAllText(args[0]), null, null, new LanguagesParser().xmlUnknownElement);
            if (config == null)
            {
                Console.WriteLine(args[0] + " holds no configuration.");
                // Returning here before the JSON step leaves any existing JSON file untouched.
                return 1;
            }
            if (File.Exists(args[1]))
            {
                config.Merge(JsonHelper.Deserialize<configuration>(File.ReadAllText(args[1]), Encoding.UTF8));
            }
            File.WriteAllText(args[1], JsonHelper.Serialize(config, Encoding.UTF8));
            return 0;
        }
    }
}
