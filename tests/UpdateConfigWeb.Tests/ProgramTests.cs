/*
 * Runs Program.Main end to end on files in a temporary directory, then reads the JSON output back
 * with System.Text.Json to check its values. The tests cover converting languages, custom errors
 * and appSettings, merging with an existing JSON, and the exit codes for bad input.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace UpdateConfigWeb.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// The Arabic entry uses non-ASCII separators, so the conversion must carry these
        /// characters through to the JSON intact.
        /// </summary>
        const string WebConfig = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections />
  <appSettings>
    <add key=""SessionTimeout"" value=""30"" />
    <add key=""DefaultLanguage"" value=""english"" />
  </appSettings>
  <languages>
    <english code=""en"" culture=""en-US"" rtl=""false"" date_fmt=""MM/dd/yyyy"" decimal_point=""."" thousand_sep="","" time_fmt=""hh:mm tt"" />
    <arabic code=""ar"" culture=""ar-SA"" rtl=""true"" date_fmt=""dd/MM/yyyy"" decimal_point=""٫"" thousand_sep=""٬"" time_fmt=""HH:mm"" />
  </languages>
  <customErrors mode=""On"">
    <error statusCode=""404"" redirect=""~/NotFound.aspx"" />
    <error statusCode=""500"" redirect=""~/Error.aspx"" />
  </customErrors>
</configuration>";

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own directory and no
        /// files leak between tests.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory().FullName;

        /// <summary>
        /// Returns the full path so the result can go straight into the args array.
        /// </summary>
        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ConvertsLanguagesErrorsAndAppSettings()
        {
            // The JSON path is only built here, not written, so Main skips the merge branch.
            string json = Path.Combine(dir, "config.json");
            Assert.Equal(0, Program.Main(new[] { Write("web.config", WebConfig), json }));

            // Languages are keyed by element name, customErrors by status code, and appSettings by
            // key, and every value comes back as a string, even rtl.
            JsonElement root = JsonDocument.Parse(File.ReadAllText(json)).RootElement;
            JsonElement arabic = root.GetProperty("languages").GetProperty("arabic");
            Assert.Equal("ar", arabic.GetProperty("code").GetString());
            Assert.Equal("ar-SA", arabic.GetProperty("culture").GetString());
            Assert.Equal("true", arabic.GetProperty("rtl").GetString());
            Assert.Equal("dd/MM/yyyy", arabic.GetProperty("date_fmt").GetString());
            Assert.Equal("٫", arabic.GetProperty("decimal_point").GetString());
            Assert.Equal("٬", arabic.GetProperty("thousand_sep").GetString());
            Assert.Equal("HH:mm", arabic.GetProperty("time_fmt").GetString());
            Assert.Equal("en-US", root.GetProperty("languages").GetProperty("english").GetProperty("culture").GetString());
            Assert.Equal(2, root.GetProperty("languages").EnumerateObject().Count());
            Assert.Equal("~/NotFound.aspx", root.GetProperty("customErrors").GetProperty("404").GetString());
            Assert.Equal("~/Error.aspx", root.GetProperty("customErrors").GetProperty("500").GetString());
            Assert.Equal("english", root.GetProperty("appSettings").GetProperty("DefaultLanguage").GetString());
        }

        [Fact]
        public void MergeKeepsOnlyMissingUserSettings()
        {
            // SessionTimeout is also in web.config, MaxFileUploadSize is not, and Old is expected
            // to be dropped; the web.config value 30 should win over 99.
            string json = Write("config.json", @"{""appSettings"":{""SessionTimeout"":""99"",""MaxFileUploadSize"":""4096"",""Old"":""x""}}");
            Assert.Equal(0, Program.Main(new[] { Write("web.config", WebConfig), json }));

            JsonElement appSettings = JsonDocument.Parse(File.ReadAllText(json)).RootElement.GetProperty("appSettings");
            Assert.Equal("30", appSettings.GetProperty("SessionTimeout").GetString());
            Assert.Equal("4096", appSettings.GetProperty("MaxFileUploadSize").GetString());
            Assert.False(appSettings.TryGetProperty("Old", out _));
        }

        [Fact]
        public void ErrorPaths()
        {
            string json = Write("config.json", "not json");
            // Unparsable JSON at the output path still gives exit code 0 and a fresh conversion.
            Assert.Equal(0, Program.Main(new[] { Write("web.config", WebConfig), json }));
            string written = File.ReadAllText(json);
            Assert.Equal("30", JsonDocument.Parse(written).RootElement.GetProperty("appSettings").GetProperty("SessionTimeout").GetString());

            // An empty XML file returns 1, and the JSON written just before must stay
            // text-identical.
            Assert.Equal(1, Program.Main(new[] { Write("empty.config", ""), json }));
            Assert.Equal(written, File.ReadAllText(json));

            // One argument instead of two takes the usage branch.
            Assert.Equal(1, Program.Main(new[] { json }));
        }
    }
}
