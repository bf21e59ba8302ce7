using System.Linq;

namespace Pritatro.Brivenex.TboxCommon.Security
{
    /// <summary>
    /// One permission, or several that are needed together, as a value that converts to a
    /// permission set.
    /// </summary>
    public struct StsPermission
    {
        private readonly StsPermissions[] permissions;

        public StsPermission(params StsPermissions[] permissions)
        {
            this.permissions = permissions;
        }

        public static implicit operator StsPermission(StsPermissions permission)
        {
            return new StsPermission(permission);
        }

        public static explicit operator StsPermissionSet(StsPermission permission)
        {
            return (permission.permissions ?? new StsPermissions[0]).Aggregate(new StsPermissionSet(), (set, p) => set.Set(p));
        }
    }
}
