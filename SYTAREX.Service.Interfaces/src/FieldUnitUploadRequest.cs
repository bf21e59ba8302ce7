/*
 * Bundles everything uploaded for one field unit into a single data contract: the unit itself, its
 * communication, parameter and sample profiles, and one list for each kind of attached element,
 * such as inputs, outputs, flags, meters, programs, modules and devices. No list is initialized
 * here, so each one is null until a sender assigns it, and a reader must check for null before
 * iterating. ChangesOnly is the one plain flag among the members.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class FieldUnitUploadRequest
    {
        /// <summary>
        /// Travels next to the FieldUnit object rather than inside it, and nothing here checks that
        /// the two refer to the same unit.
        /// </summary>
        [DataMember]
        public int Id {get; set;}

        [DataMember]
        public FieldUnit FieldUnit { get; set; }

        [DataMember]
        public CommProfile CommProfile { get; set; }

        [DataMember]
        public FUParametersProfile ParametersProfile { get; set; }

        [DataMember]
        public SampleProfile SampleProfile { get; set; }

        /// <summary>
        /// Each list is serialized in full; a list left unset is sent as null, not as an empty
        /// list.
        /// </summary>
        [DataMember]
        public List<DI> DigitalInputs { get; set; }

        [DataMember]
        public List<DOValve> DigitalOutputs { get; set; }

        [DataMember]
        public List<AI> AnalogInputs { get; set; }

        [DataMember]
        public List<AO> AnalogOutputs { get; set; }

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
        public List<MainLine> MainLines { get; set; }

        [DataMember]
        public List<IrrigationProgram> IrrigationPrograms { get; set; }

        [DataMember]
        public List<FertPump> FertPumps { get; set; }

        [DataMember]
        public List<FertFarm> FertFarms { get; set; }
        
        [DataMember]
        public List<FilterProgram> FilterPrograms { get; set; }

        [DataMember]
        public List<IOModuleLocal> LocalModules { get; set; }

        /// <summary>
        /// The member name Intracts differs from its element type Scorpio; the property name, not
        /// the type, becomes the wire member name, so renaming it changes the contract.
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

        /// <summary>
        /// Reads as false when a sender omits it, because a missing data member keeps its default
        /// value.
        /// </summary>
        [DataMember]
        public bool ChangesOnly { get; set; }

    }
}
