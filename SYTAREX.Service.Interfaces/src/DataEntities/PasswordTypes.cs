/*
 * Defines two data-contract types for passwords: PasswordStatus tracks one account's history and
 * counters, and PasswordPolicy holds the rules with their defaults. Both set defaults in their
 * constructors, which the serializers do not call. A deserialized object therefore holds only the
 * values in the payload, with plain type defaults for the rest.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class PasswordStatus
    {
        public PasswordStatus()
        {
            // Starts with an empty history list so callers can add to it without a null check;
            // each entry pairs a string with a time.
            OldPasswords = new List<Tuple<string, DateTime>>();
            PasswordLastChangedTime = null;
            LastLogin = null;
            Retries = 0;
            ForceReplacePassword = false;
            // Both 2FA times start at a fixed early date instead of DateTime.MinValue, so a fresh
            // status looks as if those events happened long ago.
            LastReplace2FATime = new DateTime(2000, 1, 1);
            LastNotify2FATime = new DateTime(2000, 1, 1);
            CanUseShorterPassword = false;
        }

        [DataMember]
        public List<Tuple<string, DateTime>> OldPasswords { get; set; }

        [DataMember]
        public DateTime? PasswordLastChangedTime { get; set; }

        [DataMember]
        public DateTime? LastLogin { get; set; }

        [DataMember]
        public int Retries { get; set; }

        [DataMember]
        public bool ForceReplacePassword { get; set; }

        [DataMember]
        public DateTime LastReplace2FATime { get; set; }

        [DataMember]
        public DateTime LastNotify2FATime { get; set; }

        [DataMember]
        public bool CanUseShorterPassword { get; set; }
    }

    [Serializable]
    [DataContract]
    public class PasswordPolicy
    {
        /// <summary>
        /// Fills every setting with a default except CanSetBelowMinimum, which keeps false as the
        /// bool default.
        /// </summary>
        public PasswordPolicy()
        {
            // global data
            ComplexityLevel = 3;
            LockAfterNotLogin = 120;
            MaximumPasswordAge = 180;
            MaximumRetries = 5;
            MinimumCapitalLetters = 1;
            // The four per-class minimums of one each add up to 4, which is below the
            // MinimumLength of 8, so the length rule is the tighter one by default.
            MinimumLength = 8;
            MinimumLowerLetters = 1;
            MinimumNemerics = 1;
            MinimumPasswordAge = 1;
            MinimumSpecialCharacters = 1;
            PasswordHistoryCount = 3;
            ShowCaptcha = true;
            UseWindowGroupPolicy = false;
            ModifiedByUser = false;
            NotValid = false;
        }

        [DataMember]
        public bool ModifiedByUser { get; set; }

        [DataMember]
        public bool UseWindowGroupPolicy { get; set; }

        [DataMember]
        public int MinimumLength { get; set; }

        [DataMember]
        public int ComplexityLevel { get; set; }

        [DataMember]
        public int MaximumRetries { get; set; }

        [DataMember]
        public int LockAfterNotLogin { get; set; }

        [DataMember]
        public bool ShowCaptcha { get; set; }

        [DataMember]
        public int MinimumCapitalLetters { get; set; }

        [DataMember]
        public int MinimumLowerLetters { get; set; }

        [DataMember]
        public int MinimumNemerics { get; set; }

        [DataMember]
        public int MinimumSpecialCharacters { get; set; }

        [DataMember]
        public int PasswordHistoryCount { get; set; }

        [DataMember]
        public int MaximumPasswordAge { get; set; }

        [DataMember]
        public int MinimumPasswordAge { get; set; }

        [DataMember]
        public bool CanSetBelowMinimum { get; set; }

        [DataMember]
        public bool NotValid { get; set; }
    }
}
