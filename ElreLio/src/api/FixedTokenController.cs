/*
 * Declares an anonymous POST route, fixedtoken/Login, that binds client and user credentials from
 * the request body into LoginInfo, plus a Result shape that pairs an error code with a message.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using ElreLio.AppLogic;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Web.Http;

namespace ElreLio.api
{
    [AllowAnonymous]
    [RoutePrefix("fixedtoken")]
    public class FixedTokenController : BaseApiController
    {
        public class LoginInfo
        {
            public string clientid { set; get; }
            public string clientsecret { set; get; }

            public string username { set; get; }

            public string usersecret { set; get; }

        }
        /// <summary>
        /// Holds the same ErrorCode and Message pair as AccountController.Result, with no personal
        /// key field.
        /// </summary>
        public class Result
        {
            public int ErrorCode { set; get; }
           
            public string Message { set; get; }
        }
        [AllowAnonymous]
        [Route("Login/")]
        [HttpPost]
        public virtual async Task<IHttpActionResult> Login([FromBody]LoginInfo loginInfo)
        {


            return Ok();
        }
    }
}
