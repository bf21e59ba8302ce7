using SYTAREX.Application;
using System.Collections.Generic;
using System.Web;

namespace ElreLio.Models
{
    /// <summary>
    /// Handles any Site Administration settings the user had performed.
    /// </summary>
    public class SiteAdminModel
    {
		/// <summary>
		/// Gets or sets the server address.
		/// </summary>
		public string ServerAddress { get; set; }

		/// <summary>
		/// Gets or sets the server port.
		/// </summary>
		public int ServerPort { get; set; }

		/// <summary>
		/// Language chosen for the site; expected to be one of the keys in AvailableLanguages.
		/// </summary>
		public string SelectedLanguage { get; set; }
        public List<LookupDataStringKey> AvailableLanguages { get; set; }

		public string Login { get; set; }

		/// <summary>
		/// When true, the site is meant to be served over HTTPS only.
		/// </summary>
		public bool HttpsOnly { get; set; }

        public bool AllowRememberMe { get; set; }
    }
}
