/*
 * Wraps a domain crop type as a view entity. The constructor copies the identity, description,
 * factor range and user list. The kc, depth, location, user and project values are filled through
 * setters afterwards. SetAuthority and the CanEdit getter together decide whether the crop type
 * can be edited. GetEntityLink packs the id, name, description and the factor-based status strings
 * into a link model.
 */
using System;
using System.Collections.Generic;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Resources;
using static SYTAREX.Domain.Role;
using ElreLio.AppLogic;
using SYTAREX.Common;

namespace ElreLio.Models
{
	public class CropTypeModel : IEntity
	{
		#region Members

		private int id;
		private string name;
		private string desc;
		/// <summary>
		/// The constructor fills this with a new list, so adding or removing entries here does not
		/// change the source crop type's list.
		/// </summary>
		private List<CropTypeUser> cropTypeUsers;
		private double factor;
		private double minFactor;
		private double maxFactor;
		private double kc;
		private double depth;
		private int? authority;
		private bool canEdit;
		private double? longitude;
		private double? latitude;

		private string kcText = string.Empty;
		private string depthText = string.Empty;

		#endregion

		#region Constructors

		public CropTypeModel ()
		{
		}


		/// <summary>
		/// Copies only id, users, name, description and the three factor values; kc, depth and
		/// their text forms keep their defaults until set.
		/// </summary>
		public CropTypeModel (CropType cropType)
		{
			id = cropType.Id;
			cropTypeUsers = new List<CropTypeUser> (cropType.CropTypeUsers);
			name = cropType.Name;
			desc = cropType.Description;
			factor = cropType.Factor;
			minFactor = cropType.MinimumFactor;
			maxFactor = cropType.MaximumFactor;
		}

		#endregion

		#region Properties

		public int Id {
			get { return id; }
		}


		public int EntityType {
			get { return (int)IccEntityType.CropType; }
		}


		public string Name {
			get { return name; }
		}


		public string Desc {
			get { return desc; }
		}

		public List<SYTAREX.Domain.CropTypeUser> CropTypeUsers {
			get { return cropTypeUsers; }
		}


		public double Factor {
			get { return factor; }
			set { factor = value; }
		}


		public double MinFactor {
			get { return minFactor; }
		}


		public double MaxFactor {
			get { return maxFactor; }
		}


		public double KC {
			get { return kc; }
			set { kc = value; }
		}


		public string KCText {
			get { return kcText; }
			set { kcText = value; }
		}


		public double Depth {
			get { return depth; }
			set { depth = value; }
		}


		public string DepthText {
			get { return depthText; }
			set { depthText = value; }
		}

		public UserModel User { get; set; }

		public int? Authority {
			get { return authority; }
			set { authority = value; }
		}


		public bool CanEdit {
			// True when an explicit grant was recorded or when the attached user is a supervisor.
			// The supervisor part is read on every get, so User must be assigned before this is
			// read.
			get { return canEdit || User.User.Supervisor; }
			set { canEdit = value; }
		}

		public Project Project { get; set; }

		public string BaseClass {
			get { return "croptype"; }
		}


		public int AccessId {
			get { return 0; }
		}

		public string StatusImage {
			get { return string.Format ("{0}%", factor); }
		}

		public string StatusText {
			// StatusImage keeps the factor as written, while this rounds it with Convert.ToInt32,
			// which rounds halves to even: a factor of 12.5 gives "12.5%" above and "12%" here,
			// and 13.5 gives "14%".
			get { return string.Format ("{0}%", Convert.ToInt32 (factor)); }
		}

		public double? Longitude {
			get { return longitude; }
			set { longitude = value; }
		}

		public double? Latitude {
			get { return latitude; }
			set { latitude = value; }
		}
		#endregion

		#region Functions

		public bool CanSample { 
			get {
				return false;
			}
		}

		#endregion

		internal void SetAuthority (CropType ct, UserModel currentUser)
		{
			if ((currentUser == null) || (currentUser.User == null))
				return;

			if (ct == null)
				return;

			foreach (SYTAREX.Domain.CropTypeUser ctu in ct.CropTypeUsers) {
				// Grants edit only for an entry matching the current user with ReadWriteRemote
				// authority. With no match, or with a null user or crop type, canEdit keeps its
				// previous value.
				if ((ctu.UserId == currentUser.User.Id) && (ctu.Authority == (int)SYTAREX.Domain.Role.AccessType.ReadWriteRemote)) {
					canEdit = true;
				}
			}
		}

		public ElementLinkModel GetEntityLink ()
		{
			return new ElementLinkModel (Id, Name, Desc, StatusText, StatusImage, IccEntityType.CropType, Latitude, Longitude);
		}

		public bool CanSetLocation { get { return false; } }
	}
}
