/*
 * Holds the sign-in form data: a required user name, a masked password, a second authentication
 * code entered as plain text, and a remember-me flag. The labels come from the resource
 * dictionary.
 */
using SYTAREX.Resources;
using System.ComponentModel.DataAnnotations;
namespace ElreLio.Models
{
    public class LoginModel
    {
        [Required]
        [Display(ResourceType = typeof(IccDictionary), Name = "UserLogin_Login")]
        public string UserName { get; set; }

        [DataType(DataType.Password)]
        [Display(ResourceType = typeof(IccDictionary), Name = "UserLogin_Password")]
        public string Password { get; set; }

        [DataType(DataType.Text)]
        [Display(ResourceType = typeof(IccDictionary), Name = "UserLogin_DoubleAuthCode")]
        public string SecondCode { get; set; }

        /// <summary>
        /// The backing field starts as false, so remember-me stays off unless the form sets it.
        /// </summary>
        private bool rememberMe = false;
        [Display(ResourceType = typeof(IccDictionary), Name = "UserLogin_RememberMe")]
        public bool RememberMe { get { return rememberMe; } set { rememberMe = value; } }
    }
}
