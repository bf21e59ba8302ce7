/*
 * Wraps a user together with that user's role and domain lookups and answers permission questions
 * for views. Supervisors pass every check. Otherwise the Can* methods return true when at least
 * one role in RoleMap has an access level other than None for the area concerned. GetUserAuthority
 * and IsUserAuthorizedClearAlarm hand the user and both maps to UserBL. GetProgramsForUser filters
 * irrigation programs by matching the user's role/domain pairs against each program's field unit,
 * main line or valve outputs. The maps must be filled before these calls, since a null RoleMap
 * denies every non-supervisor check.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Application;

namespace ElreLio.Models
{
    public class UserModel
    {
        /// <summary>
        /// Keyed by domain id, the same value held in each UserRoleDomain.Domain.
        /// </summary>
        public Dictionary<int, Domain> DomainMap { get; set; }
        /// <summary>
        /// Keyed by role id, the same value held in each UserRoleDomain.Role.
        /// </summary>
        public Dictionary<int, Role> RoleMap { get; set; }
        public User User { get; set; }
        public UserFilterView UserFilterViews { get; internal set; }

		internal Role.AccessType GetUserAuthority( Role.Authorities authorities, int fieldUnitId, int ownerId, IccEntityType ownerType, IccEntityType entityType, int entityId )
		{
			// UserBL works out the level and returns it as a number, which is cast back to
			// Role.AccessType here.
			return (Role.AccessType)UserBL.GetUserAuthority(User, RoleMap, DomainMap, authorities,
				fieldUnitId, ownerId, ownerType, entityType, entityId);
		}

		internal bool IsUserAuthorizedClearAlarm( int fieldUnitId, int ownerId, IccEntityType ownerType, IccEntityType entityType, int entityId )
		{
			return UserBL.IsUserAuthorizeClearAlarm( User, RoleMap, DomainMap, fieldUnitId, ownerId, ownerType, entityType, entityId );
		}

		internal bool CanViewMap()
		{
            if (User.Supervisor)
                return true;

			return true;
		}

		internal bool CanViewIrrigationPrograms()
		{
			if (User.Supervisor)
				return true;

			if (RoleMap == null)
				return false;

			// Access is granted if any single role allows it; the roles' domains are not checked
			// here.
			foreach (var role in RoleMap.Values)
			{
				if ((Role.AccessType)role.IrrProgramDefAccess != Role.AccessType.None)
					return true;
			}
			return false;
		}

		internal bool CanViewMainLines()
		{
			if (User.Supervisor)
				return true;

			if (RoleMap == null)
				return false;

			foreach (var role in RoleMap.Values)
			{
				if ((Role.AccessType)role.MainLineDefAccess != Role.AccessType.None)
					return true;
			}
			return false;
		}

		internal bool CanViewIO()
		{
			if (User.Supervisor)
				return true;

			if (RoleMap == null)
				return false;

			// Either hardware or IO definition access is enough.
			foreach (var role in RoleMap.Values)
			{
				if ((Role.AccessType)role.HWDefAccess != Role.AccessType.None)
					return true;
				if ((Role.AccessType)role.IODefAccess != Role.AccessType.None)
					return true;
			}
			return false;
		}

		internal bool CanViewFertPumps()
		{
			if (User.Supervisor)
				return true;

			if (RoleMap == null)
				return false;

			foreach (var role in RoleMap.Values)
			{
				if ((Role.AccessType)role.FertPumpDefAccess != Role.AccessType.None)
					return true;
			}
			return false;
		}

		internal bool CanViewFertTanks()
		{
			if (User.Supervisor)
				return true;
			if (RoleMap == null)
				return false;

			// Fert pump access alone is enough to view tanks, as is fert tank access.
			foreach ( var role in RoleMap.Values )
			{
				if ( (Role.AccessType)role.FertPumpDefAccess != Role.AccessType.None )
					return true;
				if ( (Role.AccessType)role.FertTankDefAccess != Role.AccessType.None )
					return true;
			}
			return false;
		}

		internal bool CanViewFertFarms()
		{
			if (User.Supervisor)
				return true;

			if (RoleMap == null)
				return false;

			foreach (var role in RoleMap.Values)
			{
				if ((Role.AccessType)role.FertFarmDefAccess != Role.AccessType.None)
					return true;
			}
			return false;
		}

		internal bool CanViewFilterPrograms()
		{
			if (User.Supervisor)
				return true;

			if (RoleMap == null)
				return false;

			foreach (var role in RoleMap.Values)
			{
				if ((Role.AccessType)role.FilterDefAccess != Role.AccessType.None)
					return true;
			}
			return false;
		}

        /// <summary>
        /// Can only see programs that have field units assigned to them
        /// </summary>
        internal List<IrrigationProgram> GetProgramsForUser(List<IrrigationProgram> programs)
        {
            // Supervisors get the input list itself back, with no filtering or copy.
            if (User.Supervisor)
                return programs;

            var list = new List<IrrigationProgram>();

            // When any lookup is missing, non-supervisors get an empty list instead of an
            // exception.
            if (RoleMap == null || DomainMap == null || User == null || User.UserRoleDomains == null)
                return list;

            foreach (var p in programs)
            {
                foreach (var urd in User.UserRoleDomains)
                {
                    // A role/domain pair counts only when both ids exist in the maps and the role
                    // has irrigation program access that is not None.
                    if (RoleMap.ContainsKey(urd.Role) && DomainMap.ContainsKey(urd.Domain))
                    {
                        var role = RoleMap[urd.Role];
                        if (role == null || (Role.AccessType)role.IrrProgramDefAccess == Role.AccessType.None)
                        {
                            continue;
                        }

                        var domain = DomainMap[urd.Domain];
                        if (domain == null || domain.DomainItems == null)
                        {
                            continue;
                        }

                        bool located = false;
                        // A domain item matches on the program's field unit, its main line, or,
                        // for a digital output item, any valve of the program with that output.
                        // For example FieldUnitId 5 matches an item of type FieldUnit with id 5.
                        foreach (var di in domain.DomainItems)
                        {
                            if (di.EntityType == (int)IccEntityType.FieldUnit
                            && di.EntityId == p.FieldUnitId)
                            {
                                located = true;
                                break;
                            }

                            if (di.EntityType == (int)IccEntityType.MainLine
                            && di.EntityId == p.MainLineId)
                            {
                                located = true;
                                break;
                            }

                            if (di.EntityType == (int)IccEntityType.DigitalOutput)
                            {
                                foreach (var pv in p.IrrigationProgramValves)
                                {
                                    if(pv.OutputType == (int)IccEntityType.DigitalOutput 
                                    && pv.OutputId == di.EntityId)
                                    {
                                        located = true;
                                        break;
                                    }
                                }
                            }

                            if (located)
                            {
                                break;
                            }
                        }

                        // The break means the first matching pair adds the program, so each
                        // program appears at most once and the input order is kept.
                        if (located)
                        {
                            list.Add(p);
                            break;
                        }
                    }
                }
            }

            return list;
        }

    }
}
