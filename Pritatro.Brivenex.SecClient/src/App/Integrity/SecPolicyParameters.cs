using System.Collections.Generic;
using System.Linq;

namespace App.Integrity
{
    sealed partial class SecPolicy
    {
        /// <summary>
        /// Writes the named parameters, each batch under the usage of its parameters; an unknown
        /// name throws before anything is written. Parameters the units use notify the session as
        /// when one is set through its Value.
        /// </summary>
        public void SetParameters(Dictionary<string, string> param)
        {
            var byUsage = param.GroupBy(p => _parameters[p.Key].Usage).ToList();
            _session.BeginGroupOperation();
            try
            {
                foreach (var batch in byUsage)
                {
                    _session.SetPolicyParameters(batch.ToDictionary(p => p.Key, p => p.Value), batch.Key);
                    if (batch.Key.HasFlag(Pritatro.Brivenex.TboxCommon.Security.Usage.Rtu))
                        foreach (var p in batch)
                            _session.OnRemoteParameterChanged(_parameters[p.Key]);
                }
            }
            finally
            {
                _session.EndGroupOperation();
            }
        }

        /// <summary>
        /// Takes over every parameter the source session's policy has a value for.
        /// </summary>
        public void Import(Pritatro.Brivenex.SecClient.ISession source)
        {
            SetParameters(source.Policy.Where(p => p.Value != null).ToDictionary(p => p.Name, p => p.Value.ToString()));
        }
    }
}
