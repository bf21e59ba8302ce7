/*
 * Creates User entities with default profile, contact and permission values, and copies line and
 * valve limits between users. CreateUser() marks the new user as Added for TrackableEntities
 * change tracking before filling defaults. CreateUser(validationList) fills the same defaults
 * through SetDefault(user, validationList), which only forwards to SetDefault(user).
 */
using SYTAREX.Domain;
using TrackableEntities;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Globalization;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class UserFactory
    {
        #region Create
        public User CreateUser()
        {
            // The new user is then given TrackingState.Added, which tells TrackableEntities to
            // treat it as a new entity when changes are applied.
            User user = new User();

            //update the tracking state
            user.TrackingState = TrackingState.Added;

            // set the default values
            SetDefault(user);

            return user;
        }

        #endregion

        #region Other Methods
        public void CopyFromOther (User sourceEntity, User entity)
        {
          // If either argument is null, the method returns without copying anything rather than
          // throwing.
          if (entity == null || sourceEntity == null) return;
          entity.CanOpenValveForever = sourceEntity.CanOpenValveForever;
          entity.CanStopLineForever = sourceEntity.CanStopLineForever;
          entity.MaximumTimeForClosingLine = sourceEntity.MaximumTimeForClosingLine;
          entity.MaximumTimeForManualOpen = sourceEntity.MaximumTimeForManualOpen;
          entity.StopLineDefault = sourceEntity.StopLineDefault;
        }

        public void SetDefault(User user)
        {
            //properties that does not have default values set to defaults
            user.Login = string.Empty;
            user.Password = string.Empty;
            user.Active = true;
            user.CanLogin = true;
            user.Supervisor = false;
            user.FirstName = string.Empty;
            user.LastName = string.Empty;
            // Language takes the current thread's UI culture name, for example "en-US", so the
            // default depends on the calling environment.
            user.Language = CultureInfo.CurrentUICulture.Name;
            user.Public = true;
            user.CellPhone = string.Empty;
            user.EMail = string.Empty;
            user.Email2SMS = string.Empty;
            user.Email2SmsHeader = string.Empty;
            user.EmailRecieveEvents = false;
            user.Fax = string.Empty;
            user.Phone = string.Empty;
            user.SMSRecieveEvents = false;
            user.SMSRemoteAccess = false;
            user.RemoteControl = true;
            user.WebApiAccess = false;
            user.CanStopLineForever = false;
        }
		  #endregion


        public User CreateUser(ValidationUsers validationList)
        {
            User user = new User();

            // set the default values
            SetDefault(user, validationList);

            return user;
        }

        public void SetDefault(User user, ValidationUsers validationList)
        {
            SetDefault(user);
        }

    }
}
