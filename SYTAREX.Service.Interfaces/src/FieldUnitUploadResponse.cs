/*
 * Bundles the data for one FieldUnit in a single WCF message: the unit itself, its CommProfile,
 * its parameters and sample profiles, and one typed list per element kind. The kinds include DI,
 * DOValve, AI, AO, the three flag kinds, meters, sensors, virtual elements, FertPump, FertFarm,
 * filter programs and several module types. Each list is independent, so a consumer can read only
 * the kinds it needs. Any list left unset arrives as null rather than empty.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class FieldUnitUploadResponse
    {
        [DataMember]
        public FieldUnit FieldUnit { get; set; }

        [DataMember]
        public CommProfile CommProfile { get; set; }

        [DataMember]
        public FUParametersProfile ParametersProfile { get; set; }

        [DataMember]
        public SampleProfile SampleProfile { get; set; }

        [DataMember]
        public List<DI> DigitalInputs { get; set; }

        [DataMember]
        public List<DOValve> DigitalOutputs { get; set; }

        [DataMember]
        public List<AI> AnalogInputs { get; set; }

        [DataMember]
        public List<AO> AnalogOutputs { get; set; }

        /// <summary>
        /// The list element type is DummyFlag while the member is named InternalFlags; the
        /// serialized name follows the property, not the type.
        /// </summary>
        [DataMember]
        public List<DummyFlag> InternalFlags { get; set; }

        [DataMember]
        public List<ExternalFlag> ExternalFlags { get; set; }

        [DataMember]
        public List<LogicFlag> LogicFlags { get; set; }

        [DataMember]
        public List<MeterDI> Meters { get; set; }

        [DataMember]
        public List<SensorDI> Sensors { get; set; }

        [DataMember]
        public List<VirtualMeter> VirtualMeters { get; set; }

        [DataMember]
        public List<VirtualAI> VirtualAIs { get; set; }

        [DataMember]
        public List<FertPump> FertPumps { get; set; }

        [DataMember]
        public List<FertFarm> FertFarms { get; set; }

        [DataMember]
        public List<FilterProgram> FilterPrograms { get; set; }

        [DataMember]
        public List<IOModuleLocal> LocalModules { get; set; }

        /// <summary>
        /// Intracts holds Scorpio items; as with InternalFlags, the serialized name is the property
        /// name.
        /// </summary>
        [DataMember]
        public List<Scorpio> Intracts { get; set; }

        [DataMember]
        public List<Impact> Impacts { get; set; }

        [DataMember]
        public List<IRRInetMSlave> IRRInetMSlaves { get; set; }

        [DataMember]
        public List<Piccolo> Piccoloes { get; set; }

        [DataMember]
        public List<PIU> PIUs { get; set; }

        [DataMember]
        public List<SrcDec> SrcDecs { get; set; }

        [DataMember]
        public List<SrcDecAdapter> SrcDecAdapters { get; set; }
    }
}
