/*
 * Base MVC controller holding the current user's model, id and UTC offset.
 */
using System.Web.Mvc;
using ElreLio.Models;

namespace ElreLio.AppLogic
{
    public partial class BaseController : Controller
    {
        /// <summary>
        /// Setters are private, so derived controllers can read these values but not assign them.
        /// </summary>
        public UserModel CurrentUser { get; private set; }
        public int UserId { get; private set; }
        public int UtcOffset { get; private set; }

        
    }
}
