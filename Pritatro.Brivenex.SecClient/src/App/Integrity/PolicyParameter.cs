/*
 * Wraps one policy parameter definition and reads or writes its current value through the session,
 * which holds the stored text. Reads convert that text to int, bool or string according to the
 * definition's inferred type. Writes store the value's text, then notify the session when the
 * parameter's usage includes Rtu. MinValue, MaxValue, DefaultValue and Usage expose the
 * definition, with a zero maximum read as unbounded.
 */
namespace App.Integrity
{
    using Pritatro.Brivenex.SecClient;


    /// <summary>
    /// Generic implementation of IPolicyParameter
    /// </summary>
    internal sealed class PolicyParameter : Pritatro.Brivenex.SecClient.IPolicyParameter
    {
        private readonly SecSession session;
        private readonly Pritatro.Brivenex.SecClient.PolicyParamData data;
        /// <summary>
        /// Null when the two-argument constructor is used.
        /// </summary>
        private readonly string group;

        public PolicyParameter(SecSession session, Pritatro.Brivenex.SecClient.PolicyParamData data)
        {
            this.session = session;
            this.data = data;
        }

        public PolicyParameter(SecSession session, Pritatro.Brivenex.SecClient.PolicyParamData data, string group)
        {
            this.session = session;
            this.data = data;
            this.group = group;
        }

        public string Name { get { return data.Name; } }

        public string Group { get { return group; } }

        public override string ToString()
        {
            return Name;
        }

        public object Value 
        { 
            get 
            {
                string storedValue = this.session.GetPolicyParameter(data.Name);
                // Only the parameter named by resource string 6307 gets this check: its stored
                // text must equal the minimum or the maximum exactly.
                if (this.data.Name == ResourceStrings.GetString(6307))
                {
                    // Any other text, null included, is replaced by the default and written back
                    // before conversion; with min 0 and max 1, a stored "5" becomes the default.
                    if (storedValue != this.data.MinValue.ToString() &&
                            storedValue != this.data.MaxValue.ToString())
                    {
                        this.session.SetPolicyParameter(this.data.Name, data.DefaultValue, data.Usage);
                        storedValue = this.data.DefaultValue;
                    }
                }
                if (storedValue != null)
                {
                    // int.Parse and bool.Parse throw FormatException when the stored text doesn't
                    // match the inferred type.
                    return this.data.IsInteger ? int.Parse(storedValue) :
                            this.data.IsBoolean ? bool.Parse(storedValue) : (object)storedValue;
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                // The value must not be null, since its text is what gets stored.
                this.session.SetPolicyParameter(this.data.Name, value.ToString(), this.data.Usage);
                if (this.data.Usage.HasFlag(Pritatro.Brivenex.TboxCommon.Security.Usage.Rtu))
                {
                    this.session.OnRemoteParameterChanged(this);
                }
            }
        }

        /// <summary>
        /// returns the default value as an object (based on the data type)
        /// </summary>
        public object DefaultValue
        {
            // Typed like Value: integer, then boolean, else the text itself.
            get { return this.data.IsInteger ? int.Parse(this.data.DefaultValue) :
                    this.data.IsBoolean ? bool.Parse(this.data.DefaultValue) : (object)this.data.DefaultValue; }
        }

        /// <summary>
        /// the minimum value 
        /// </summary>
        public int MinValue { get { return this.data.MinValue; } }

        /// <summary>
        /// maximum value (0 indicates no maximum for integers)
        /// </summary>
        public int MaxValue
        {
            // A stored maximum of 0 reads as int.MaxValue; a stored 10 stays 10.
            get { return this.data.MaxValue == 0 ? int.MaxValue : this.data.MaxValue; }
        }

        /// <summary>
        /// when and who can update this parameter
        /// </summary>
        public Pritatro.Brivenex.TboxCommon.Security.Usage Usage
        {
            get { return this.data.Usage; }
        }
    }
}
