/*
 * Defines an attribute that carries a Usage value, plus three fault types. MdlcFault exposes its
 * HRESULT as a data member, and UserLockedFault reports whether it names one user or all of them.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.Brivenex.TboxCommon.Security
{
    public class UsageAttribute : Attribute
    {
        private Usage m_usage;

        public UsageAttribute(Usage usage)
        {
            m_usage = usage;
        }

        public Usage Usage
        {
            get
            {
                return m_usage;
            }
            set
            {
                m_usage = value;
            }

        }
    }

    [DataContract]
    public class PasswordExpiredFault
    {
        public PasswordExpiredFault()
        {
        }
    }

    [DataContract]
    public class UserLockedFault
    {
        string m_userName;

        public UserLockedFault(string userName)
        {
            m_userName = userName;
        }
        public bool AllUsers
        {
            get
            {
                // A null user name at construction means the fault covers all users.
                return m_userName == null;
            }
        }

    }

    [DataContract]
    public class MdlcFault
    {
        int m_hResult;

        public MdlcFault(int hResult)
        {
            m_hResult = hResult;
        }
        /// <summary>
        /// Under DataContract serialization only DataMember members are carried, and the property
        /// needs its setter so the value can be restored.
        /// </summary>
        [DataMember]
        public int HResult
        {
            get
            {
                return m_hResult;
            }
            set
            {
                m_hResult = value;
            }
        }
    }
}
