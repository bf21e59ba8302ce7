/*
 * Carries the current password, the new password and its retyped copy for a password change. The
 * three fields are masked as password inputs, with their labels taken from the resource
 * dictionary.
 */
using SYTAREX.Resources;
using System.ComponentModel.DataAnnotations;
namespace ElreLio.Models
{
    public class ChangePasswordModel
    {
        [DataType(DataType.Password)]
        [Display(ResourceType = typeof(IccDictionary), Name = "UserChangePassword_CurrentPassword")]
        public string currentPassword { get; set; }

        [DataType(DataType.Password)]
        [Display(ResourceType = typeof(IccDictionary), Name = "UserChangePassword_NewPassword")]
        public string newPassword { get; set; }

        [DataType(DataType.Password)]
        [Display(ResourceType = typeof(IccDictionary), Name = "UserChangePassword_RetypeNewPassword")]
        public string retypePassword { get; set; }
    }
}
