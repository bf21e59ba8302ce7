namespace SYTAREX.Service.Interfaces.Behaviours
{
    /// <summary>
    /// Names of the SOAP headers the client behaviours add to every request, in one namespace.
    /// </summary>
    public static class SytarexHeaders
    {
        public const string Namespace = "urn:SYTAREX.Service";

        /// <summary>Culture name of the calling thread's UI culture (CultureBehaviour).</summary>
        public const string Culture = "Culture";

        /// <summary>Id of the logged-in user (UserBehaviour).</summary>
        public const string UserId = "UserId";

        /// <summary>Notification subscriber id of the calling SAL (UserBehaviour).</summary>
        public const string SubscriberId = "SubscriberId";

        /// <summary>User the call is made for instead of the logged-in one (UserBehaviour).</summary>
        public const string SpecialUserId = "SpecialUserId";

        /// <summary>Guid of the calling source (SourceBehaviour).</summary>
        public const string Source = "Source";

        /// <summary>Marks a body that ZipBehaviour compressed.</summary>
        public const string Zip = "Zip";
    }
}
