/*
 * Holds a user view's identity, a base64 image, a JSON description of the image's items and the
 * lists of child and side views, all taken from the constructor arguments. Id, Name, Desc,
 * ParentView, ChildView and SideView have getters only and read private fields, so they cannot
 * change after construction. UserViewImage and UserViewImageItems can still be reassigned within
 * the assembly. Status text and image are constant empty strings, and sampling and location
 * setting are always off.
 */
using System;
using System.Collections.Generic;
using System.Web;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace ElreLio.Models
{
    /// <summary>
    /// View model for a user view: a base64 image, JSON describing the image's items, and the
    /// related child and side views.
    /// </summary>
    public class UserViewModel : IEntity
    {
        /// <summary>
        /// Backing fields written only by the constructor, so the matching properties stay fixed
        /// for the life of the object.
        /// </summary>
        int id;
        int parentView;
        string name;
        string desc;
        List<LookupData> childViews;
        List<LookupData> sideViews;
        /// <summary>
        /// Both lists are stored as references, not copied, so later changes the caller makes to
        /// them show through ChildView and SideView.
        /// </summary>
        public UserViewModel(UserViewLookupData uv, string imageBase64, string uvItemsInfoJson, List<LookupData> sideViews, List<LookupData> childViews)
        {
            // A null view leaves every field at its default: id 0, null name and null lists.
            if (uv == null)
                return;

            id = uv.Id;
            name = uv.Name;
            desc = uv.Description;
            parentView = uv.ParentView;
            this.UserViewImage = imageBase64;
            this.UserViewImageItems = uvItemsInfoJson;
            this.childViews = childViews;
            this.sideViews = sideViews;
        }


        #region IEntity
        public int Id { get { return id; } }

        /// <summary>
        /// Copied from the lookup data; reads 0 when the view was null.
        /// </summary>
        public int ParentView
        {
            get
            {
                return parentView;
            }
        }
        public int EntityType
        {
            get
            {
                return (int)IccEntityType.UserView;
            }
        }
        public string Name { get { return name; } }
        public string Desc { get { return desc; } }
        public UserModel User { get; set; }

        public string BaseClass
        {
            get
            {
                return "userview";
            }
        }
        #endregion
        public ElementLinkModel GetEntityLink()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always false, so a user view is never offered for sampling.
        /// </summary>
        public bool CanSample
        {
            get
            {
                return false;
            }
        }

        public string StatusImage
        {
            get
            {
                return string.Empty;
            }
        }

        public string StatusText
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Coordinates always read as 0 and cannot be assigned.
        /// </summary>
        public double? Longitude
        {
            get
            {
                return 0;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public double? Latitude
        {
            get
            {
                return 0;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// ImageSrc reads this on every access, so assigning a new image here changes the data URI
        /// that ImageSrc returns.
        /// </summary>
        public string UserViewImage { get; internal set; }
        public string UserViewImageItems { get; internal set; }

        /// <summary>
        /// Returns the stored list itself, so callers can change its contents; null when the view
        /// was null or null was passed in.
        /// </summary>
        public List<LookupData> ChildView { get { return childViews; } }
        public List<LookupData> SideView { get { return sideViews; } }

        public int AccessId
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Prefixes the base64 image with a data URI header; a null image gives only the header.
        /// </summary>
        public string ImageSrc { get { return "data: image / png; base64," + (this.UserViewImage ?? string.Empty);   } }

        #region esri
        /// <summary>
        /// Always false, so a user view cannot be placed on a map.
        /// </summary>
        public bool CanSetLocation
        {
            get
            {
                return false;
            }
        }
        #endregion

    }
}
