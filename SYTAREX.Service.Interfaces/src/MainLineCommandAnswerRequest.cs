/*
 * Carries the answer to a main line command as a serializable data contract: which command, the
 * main line and field unit ids, the answer byte and a run flag.
 */
using System;
using System.Runtime.Serialization;
using static SYTAREX.Domain.MainLine;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class MainLineCommandAnswerRequest
    {
        /// <summary>
        /// MainLineCommand resolves through the static import of the MainLine type.
        /// </summary>
        [DataMember]
        public MainLineCommand CommandType { get; set; }

        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// The Answer
        /// </summary>
        [DataMember]
        public byte Answer { get; set; }

        /// <summary>
        /// הרצת מערכת
        /// </summary>
        [DataMember]
        public bool IsRun { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }

    }
}
