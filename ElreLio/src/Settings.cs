using System;
using System.IO;
using System.Web;
using Newtonsoft.Json;

namespace ElreLio
{
    /// <summary>
    /// The site's own settings, kept as JSON in App_Data/settings.txt: where the SYTAREX server and
    /// the licence server are, the site administrator's login, the language and the cookie options.
    /// </summary>
    public class Settings
    {
        private const string FileName = "~/App_Data/settings.txt";

        public string IccServerAddrsess { get; set; }
        public int? IccServerPort { get; set; }
        public bool HttpsOnly { get; set; }
        public bool AllowRememberMe { get; set; } = true;
        public string Language { get; set; }

        /// <summary>
        /// The site administrator (AdminController), not a SYTAREX user.
        /// </summary>
        public string Login { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Base address of the licence server that grants API clients their permissions.
        /// </summary>
        public string LicenseServerAddress { get; set; }

        /// <summary>
        /// The captcha service that checks a sign-in's captcha answer, and this site's secret there.
        /// </summary>
        public string CaptchaVerifyUrl { get; set; }
        public string CaptchaSecret { get; set; }

        [JsonIgnore]
        public string FilePath { get; private set; }

        public static Settings Read(HttpServerUtilityBase server)
        {
            return Read(server.MapPath(FileName));
        }

        /// <summary>
        /// Null when the file is missing or unreadable.
        /// </summary>
        public static Settings Read(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                    return null;
                var settings = JsonConvert.DeserializeObject<Settings>(File.ReadAllText(path));
                if (settings != null)
                    settings.FilePath = path;
                return settings;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Write(HttpServerUtilityBase server)
        {
            Write(server.MapPath(FileName));
        }

        public void Write(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
            FilePath = path;
        }
    }
}
