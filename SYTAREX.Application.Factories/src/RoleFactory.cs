/*
 * Creates roles with an empty name and description and the alarm-clearing right switched on. The
 * overloads taking a validation list give the same result as those without one. CopyFromOther
 * carries over only the ClearAlarm flag.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;

namespace SYTAREX.Application.Factories
{
	[System.ComponentModel.Composition.Export]
	public class RoleFactory
	{
		public Role CreateRole()
		{
			Role role = new Role();

			SetDefault(role);

			return role;
		}
		public void CopyFromOther(Role sourceEntity, Role entity)
		{
			entity.ClearAlarm = sourceEntity.ClearAlarm;	
		}
		public void SetDefault(Role role)
		{

			role.Name = string.Empty;
			role.Description = string.Empty;
			role.ClearAlarm = true;
		}

		public Role CreateRole(ValidationRoles validationList)
        {
			Role role = new Role();

			SetDefault(role, validationList);

			return role;
		}
		public void SetDefault(Role role, ValidationRoles validationList)
        {
			SetDefault(role);
		}


	}
}
