/*
 * Exposes anonymous endpoints under api/account for a one-time-code flow. SendOTP passes the user
 * name, password and Android hash key to UserSAL.SendOTP. GetPersonalKey passes the same
 * credentials plus the received code to UserSAL.GetPersonalKey. Both copy the returned object's Id
 * and Name into the shared Result shape. IsUse2FA reports the project's DoubleAuth flag, or 404
 * when no project comes back.
 */
using ElreLio.AppLogic;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web.Http;
using ClaimTypes = System.Security.Claims.ClaimTypes;
using SYTAREX.Application;
using System;
using SYTAREX.Domain;

namespace ElreLio.api
{
    [AllowAnonymous]
    [RoutePrefix("api/account")]
    public class AccountController : BaseApiController
    {
        public class Result
        {
            public int ErrorCode { set; get; }

            public string Message { set; get; }

            public string PersonalKey { set; get; }

        }

        /// <summary>
        /// Both POST endpoints bind this body: SendOTP reads no Otp, and GetPersonalKey reads no
        /// AndroidHashKey.
        /// </summary>
        public class OtpParameters
        {
            public string UserName { set; get; }
            public string Password { set; get; }
            public string Otp { set; get; }
            public string AndroidHashKey { set; get; }
        }

        [AllowAnonymous]
        [Route("SendOTP/")]
        [HttpPost]
        public virtual async Task<IHttpActionResult> SendOTP([FromBody]OtpParameters parameters)
        {
            var result = await new UserSAL().SendOTP(parameters.UserName, parameters.Password, parameters.AndroidHashKey);

            // Id becomes ErrorCode and Name becomes Message, while PersonalKey stays null in this
            // response.
            var response = new Result()
            {
                ErrorCode = result.Id,
                Message = result.Name

            };

            return Ok(response);
        }

        [AllowAnonymous]
        [Route("GetPersonalKey/")]
        [HttpPost]
        public virtual async Task<IHttpActionResult> GetPersonalKey([FromBody]OtpParameters parameters)
        {
            var otpResult = await new UserSAL().GetPersonalKey(parameters.UserName, parameters.Password, parameters.Otp);

            // The result's Description field carries the personal key, next to the same code and
            // message mapping as SendOTP.
            var response = new Result()
            {
                ErrorCode = otpResult.Id,
                Message = otpResult.Name,
                PersonalKey = otpResult.Description

            };

            return Ok(response);
        }

        [AllowAnonymous]
        [Route("IsUse2FA/")]
        [HttpGet]
        public virtual async Task<IHttpActionResult> IsUse2FA()
        {
            var project = await new ProjectSAL().Get();
            // A null project gives 404 rather than false, so a missing project is distinct from
            // disabled two-factor.
            if (project != null)
                return Ok(project.DoubleAuth);
            else
                return NotFound();
        }
    }
}
