/*
 * Response contract holding a list of SYTAREX.Domain.IFI entities, which stays null unless the
 * service fills it.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.IRRInetService.Interfaces
{
    [Serializable]
    [DataContract]
    public class IRRInetServiceDOResponse
    {
        [DataMember]
        public List<SYTAREX.Domain.IFI> IFIs { get; set; }
    }
}
