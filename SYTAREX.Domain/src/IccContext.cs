/*
 * Defines the Entity Framework 6 context through which the application reads and writes its
 * database. Each DbSet property exposes one entity type for querying, and for staging inserts and
 * deletes that SaveChanges writes. OnModelCreating registers a configuration object for each
 * mapped type, so tables, keys and relationships come from those classes and not from Code First
 * conventions alone. The static constructor switches off database initialization before any
 * instance exists, so the schema must already be in place. Both instance constructors turn off
 * lazy loading and proxy creation, which means callers receive plain entity objects and must load
 * related data explicitly.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

using SYTAREX.Domain.CommClasses;
using SYTAREX.Domain.Mapping;
using SYTAREX.Domain.Scheduling;
using SYTAREX.Domain.Authorization;
using SYTAREX.Domain.GIS;
using SYTAREX.Domain.HistoryReport;
using SYTAREX.Domain.ICCHelpDesk;
using SYTAREX.Domain.ServiceWonders;
using SYTAREX.Domain.EventManagement;
using SYTAREX.Domain.CustomDocs;
using SYTAREX.Domain.Messaging;


namespace SYTAREX.Domain
{
    [global::System.Serializable]
    public class IccContext : DbContext
    {

        /// <summary>
        /// Runs once, before the first IccContext is constructed or any static member is touched.
        /// Setting the initializer here means no instance ever reaches the database with EF's
        /// default initializer still active.
        /// </summary>
        static IccContext()
        {
            // Passing null disables initialization entirely. EF will not create the database, seed
            // it or compare the model with the schema, so a mismatch between the mapping classes
            // and the real tables only appears as SQL errors when a query or SaveChanges runs.
            Database.SetInitializer<IccContext>(null);
        }


         /// <summary>
         /// The base constructor treats "IccProEmpty1" as a name-or-connection-string. EF first
         /// looks for a connection string with that name in the application configuration. If there
         /// is none, it treats the text as a database name under the default connection factory.
         /// </summary>
         public IccContext()
            : base("IccProEmpty1")
        {
             // With lazy loading off, navigation properties stay null or empty after a plain
             // query. They are filled only if the query uses Include, or the entry is loaded
             // explicitly through Entry(...).Reference(...).Load() or Collection(...).Load().
             this.Configuration.LazyLoadingEnabled = false;
             // No proxy subclasses are generated, so entities come back as their declared types
             // and can be passed around or serialized as plain objects. Without proxies EF cannot
             // lazy load or track changes through property setters, so it falls back to snapshot
             // comparison in DetectChanges.
             this.Configuration.ProxyCreationEnabled = false;
             // Keeps automatic DetectChanges on, so SaveChanges, Add, Entry, Find and Local scan
             // tracked entities for edits made to the plain objects. If it were turned off,
             // ChangeTracker.DetectChanges() would have to be called before saving, or modified
             // properties would not be written.
             this.Configuration.AutoDetectChangesEnabled = true;

         }

         /// <summary>
         /// Accepts either a full connection string or the name of a configuration entry, resolved
         /// the same way as in the parameterless constructor. AutoDetectChangesEnabled is not set
         /// here, so it keeps EF's default of true, and both constructors track changes the same
         /// way.
         /// </summary>
         public IccContext(string connectionString)
            : base(connectionString)
         {
             // Applies the same loading rules as the parameterless constructor, so entities behave
             // identically whichever connection was chosen.
             this.Configuration.LazyLoadingEnabled = false;
             this.Configuration.ProxyCreationEnabled = false;
         }

        /// <summary>
        /// EF discovers each DbSet property when it builds the model and assigns the set before the
        /// constructor body runs. A query against a set executes only when it is enumerated; Add
        /// and Remove stage changes in memory until SaveChanges is called.
        /// </summary>
        public DbSet<AI> AIs { get; set; }
        public DbSet<AIDataLogger> AIDataLoggers { get; set; }
        public DbSet<AO> AOs { get; set; }
        public DbSet<ApiSnapshot> ApiSnapshots { get; set; }
        public DbSet<CalcValue> CalcValues { get; set; }
        public DbSet<CalcValueUser> CalcValueUsers { get; set; }
        public DbSet<CommProfile> CommProfiles { get; set; }
        public DbSet<CommRetry> CommRetries { get; set; }
        public DbSet<ConditionGroup> ConditionGroups { get; set; }
        public DbSet<ConditionIf> ConditionIfs { get; set; }
        public DbSet<Condition> Conditions { get; set; }
        public DbSet<ConditionThen> ConditionThens { get; set; }
        public DbSet<CropTypeDailyDepth> CropTypeDailyDepths { get; set; }
        public DbSet<CropTypeKc> CropTypeKcs { get; set; }
        public DbSet<CropType> CropTypes { get; set; }
        public DbSet<CropTypeUserFactor> CropTypeUserFactors { get; set; }
        public DbSet<CropTypeUser> CropTypeUsers { get; set; }
        public DbSet<DefaultsId> DefaultsIds { get; set; }
        public DbSet<DI> DIs { get; set; }
        public DbSet<DomainItem> DomainItems { get; set; }
        public DbSet<Domain> Domains { get; set; }
        public DbSet<DOValve> DOValves { get; set; }
        public DbSet<DummyFlag> DummyFlags { get; set; }
        public DbSet<EventGroup> EventGroups { get; set; }
        public DbSet<EventLog> EventLogs { get; set; }
        public DbSet<EventType> EventTypes { get; set; }
        public DbSet<ExternalFlag> ExternalFlags { get; set; }
        public DbSet<FertFarm> FertFarms { get; set; }
        public DbSet<FertPump> FertPumps { get; set; }
        public DbSet<FieldUnitConfiguration> FieldUnitConfigurations { get; set; }
        public DbSet<FieldUnit> FieldUnits { get; set; }
        public DbSet<FieldUnitType> FieldUnitTypes { get; set; }
        public DbSet<FilterProgram> FilterPrograms { get; set; }
        public DbSet<FilterProgramValve> FilterProgramValves { get; set; }
        public DbSet<FUParametersProfile> FUParametersProfiles { get; set; }
        public DbSet<HistoryLogger> HistoryLoggers { get; set; }
        public DbSet<HistoryMeterAccumulation> HistoryMeterAccumulations { get; set; }
        public DbSet<HistoryValveAccumulation> HistoryValveAccumulations { get; set; }
        public DbSet<IFI> IFIs { get; set; }
        /// <summary>
        /// Several properties here (Impact, IOModuleLocal, IRRInetMSlave, Piccolo, Scorpio,
        /// UserTableModule) carry the singular type name. The property name is only an accessor:
        /// Code First does not derive table names from it, so renaming one changes callers but not
        /// the schema.
        /// </summary>
        public DbSet<Impact> Impact { get; set; }
        public DbSet<IOModuleLocal> IOModuleLocal { get; set; }
        public DbSet<IRRInetMSlave> IRRInetMSlave { get; set; }
        public DbSet<Piccolo> Piccolo { get; set; }
        public DbSet<Scorpio> Scorpio { get; set; }
        public DbSet<UserTableModule> UserTableModule { get; set; }
        public DbSet<IOModuleType> IOModuleTypes { get; set; }
        public DbSet<IrrigationGroup> IrrigationGroups { get; set; }
        public DbSet<IrrigationProgramFert> IrrigationProgramFerts { get; set; }
        public DbSet<IrrigationProgram> IrrigationPrograms { get; set; }
        public DbSet<IrrigationProgramValve> IrrigationProgramValves { get; set; }
        public DbSet<IRRInetCommQueue> IRRInetCommQueues { get; set; }
        public DbSet<LogicFlag> LogicFlags { get; set; }
        public DbSet<MainLineConfiguration> MainLineConfigurations { get; set; }
        public DbSet<MainLine> MainLines { get; set; }
        public DbSet<MainLineValve> MainLineValves { get; set; }
        public DbSet<MessageAttachment> MessageAttachments { get; set; }
        public DbSet<MessageToSend> MessagesToSends { get; set; }
        public DbSet<MeterDI> MeterDIs { get; set; }
        public DbSet<MeterDataLogger> MeterDataLoggers { get; set; }
        public DbSet<NetProtectItem> NetProtectItems { get; set; }
        public DbSet<NetProtect> NetProtects { get; set; }
        public DbSet<NetProtectUser> NetProtectUsers { get; set; }
        public DbSet<OperationalDomain> OperationalDomains { get; set; }
        public DbSet<OperationalDomainUser> OperationalDomainUsers { get; set; }

        public DbSet<PIU> PIUs { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<ReportDefinition> ReportDefinitions { get; set; }
        public DbSet<ReportDefinitionUser> ReportDefinitionUsers { get; set; }
        public DbSet<RoleEventType> RoleEventTypes { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<SampleProfile> SampleProfiles { get; set; }
        public DbSet<ScheduleDetail> ScheduleDetails { get; set; }
        public DbSet<Schedule> Schedules { get; set; }
        public DbSet<SensorDI> SensorDIs { get; set; }
        public DbSet<SensorDataLogger> SensorDataLoggers { get; set; }
        public DbSet<Unit> Units { get; set; }
        public DbSet<UserBalanceFactor> UserBalanceFactors { get; set; }
        public DbSet<UserBalanceFactorValue> UserBalanceFactorValues { get; set; }
        public DbSet<UserCustomization> UserCustomizations { get; set; }
        public DbSet<UserGetEvent> UserGetEvents { get; set; }
        public DbSet<UserRoleDomain> UserRoleDomains { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<ValveAccProgram> ValveAccPrograms { get; set; }
        public DbSet<ValveAccumulation> ValveAccumulations { get; set; }
        public DbSet<ValveConfigurationHistory> ValveConfigurationHistories { get; set; }
        /// <summary>
        /// The property is spelled ValveLastOpenStatus while the entity type and its configuration
        /// use ValveLastOpenStatu. Callers must use each spelling as it stands.
        /// </summary>
        public DbSet<ValveLastOpenStatu> ValveLastOpenStatus { get; set; }
        public DbSet<ViewDetails> ViewDetails { get; set; }
        public DbSet<View> Views { get; set; }
        public DbSet<ViewUser> ViewUsers { get; set; }
        public DbSet<VirtualAIAddSubtractAI> VirtualAIAddSubtractAIs { get; set; }
        public DbSet<VirtualAI> VirtualAIs { get; set; }
        public DbSet<VirtualAIDataLogger> VirtualAIDataLoggers { get; set; }
        public DbSet<VirtualMeterInletOutletMeter> VirtualMeterInletOutletMeters { get; set; }
        public DbSet<VirtualMeter> VirtualMeters { get; set; }
        public DbSet<VirtualMeterDataLogger> VirtualMeterDataLoggers { get; set; }
        public DbSet<WeatherStationET> WeatherStationETs { get; set; }
        public DbSet<WeatherStationForceET> WeatherStationForceETs { get; set; }
        public DbSet<WeatherStationProposalET> WeatherStationProposalETs { get; set; }
        public DbSet<WeatherStation> WeatherStations { get; set; }
        public DbSet<WeatherStationUsedET> WeatherStationUsedETs { get; set; }
        public DbSet<WeatherStationUser> WeatherStationUsers { get; set; }
        public DbSet<AppModule> AppModules { get; set; }
        public DbSet<SubSystemSummary> SubSystemsSummary { get; set; }
        public DbSet<GISParam> GISParams { get; set; }
        public DbSet<LastDone> LastDones { get; set; }

        public DbSet<ElementInfo> ElementInfos { get; set; }
        public DbSet<WebApiClient> WebApiClients { get; set; }
        public DbSet<RefreshToken> RefreshTokens { get; set; }
        public DbSet<ScheduledTask> ScheduledTasks { get; set; }

        //Flow Source Entities:
        public DbSet<FlowSource> FlowSources { get; set; }
        public DbSet<FlowSourceUser> FlowSourceUsers { get; set; }

        //FertTypes and FertTanks
        public DbSet<FertType> FertTypes { get; set; }
        public DbSet<FertTank> FertTanks { get; set; }
        //Water District: EF Entities
        public DbSet<WDWaterType> WDWaterTypes { get; set; }
        public DbSet<WDWaterTypePrice> WDWaterTypePrices { get; set; }
        public DbSet<WDWaterAssoc> WDWaterAssocs { get; set; }
        public DbSet<WDWaterAssocUser> WDWaterAssocUsers { get; set; }
        public DbSet<WDWaterAssocTechnician> WDWaterAssocTechnicians { get; set; }
        public DbSet<WDWaterSource> WDWaterSources { get; set; }
        public DbSet<WDDistNode> WDDistNodes { get; set; }
        public DbSet<WDConsumerPoint> WDConsumerPoints { get; set; }
        public DbSet<WDRequest> WDRequests { get; set; }
        public DbSet<WDQuota> WDQuotas { get; set; }
        public DbSet<WDTicket> WDTickets { get; set; }
        public DbSet<WDTicketNote> WDTicketNotes { get; set; }
        public DbSet<WDFlowRate> WDFlowRates { get; set; }
        public DbSet<WDMessage> WDMessages { get; set; }


        public DbSet<SrcDec> SrcDecs { get; set; }
        public DbSet<SrcDecAdapter> SrcDecAdapters { get; set; }
        public DbSet<SolenoidType> SolenoidTypes { get; set; }


        /// <summary>
        /// EF calls this once per context type, when the model is first needed, and caches the
        /// built model for the rest of the process. An edit to any mapping class therefore takes
        /// effect only after a restart. Because initialization is disabled, the model is never
        /// checked against the database, so each configuration must match the existing columns
        /// exactly.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Registration order does not matter to EF, because all configurations are gathered
            // before the model is built. A new mapping can be appended anywhere in this list.
            modelBuilder.Configurations.Add(new AIMap());
            modelBuilder.Configurations.Add(new AOMap());
            modelBuilder.Configurations.Add(new ApiSnapshotMap());
            modelBuilder.Configurations.Add(new CalcValueMap());
            modelBuilder.Configurations.Add(new CalcValueUserMap());
            modelBuilder.Configurations.Add(new CommProfileMap());
            modelBuilder.Configurations.Add(new CommRetryMap());
            modelBuilder.Configurations.Add(new ConditionGroupMap());
            modelBuilder.Configurations.Add(new ConditionIfMap());
            modelBuilder.Configurations.Add(new ConditionMap());
            modelBuilder.Configurations.Add(new ConditionThenMap());
            modelBuilder.Configurations.Add(new CropTypeDailyDepthMap());
            modelBuilder.Configurations.Add(new CropTypeKcMap());
            modelBuilder.Configurations.Add(new CropTypeMap());
            modelBuilder.Configurations.Add(new CropTypeUserFactorMap());
            modelBuilder.Configurations.Add(new CropTypeUserMap());
            // Registered well before FlowSourceMap further down. This is harmless: relationships
            // declared here are resolved only after every configuration has been added, so a
            // mapping may refer to a type configured later.
            modelBuilder.Configurations.Add(new FlowSourceUserMap());
            modelBuilder.Configurations.Add(new AIDataLoggerMap());
            modelBuilder.Configurations.Add(new MeterDataLoggerMap());
            modelBuilder.Configurations.Add(new SensorDataLoggerMap());
            modelBuilder.Configurations.Add(new VirtualAIDataLoggerMap());
            modelBuilder.Configurations.Add(new VirtualMeterDataLoggerMap());
            // EF pairs a configuration with the entity type it is declared for, not with its class
            // name. DefaultsIdsMap, MessagesToSendMap and ViewDetailMap therefore need not match
            // their DbSet names exactly.
            modelBuilder.Configurations.Add(new DefaultsIdsMap());
            modelBuilder.Configurations.Add(new DIMap());
            modelBuilder.Configurations.Add(new DomainItemMap());
            modelBuilder.Configurations.Add(new DomainMap());
            modelBuilder.Configurations.Add(new DOValveMap());
            modelBuilder.Configurations.Add(new DummyFlagMap());
            modelBuilder.Configurations.Add(new EventGroupMap());
            modelBuilder.Configurations.Add(new EventLogMap());
            modelBuilder.Configurations.Add(new EventTypeMap());
            modelBuilder.Configurations.Add(new ExternalFlagMap());
            modelBuilder.Configurations.Add(new FertFarmMap());
            modelBuilder.Configurations.Add(new FertPumpMap());
            modelBuilder.Configurations.Add(new FieldUnitConfigurationMap());
            modelBuilder.Configurations.Add(new FieldUnitMap());
            modelBuilder.Configurations.Add(new FieldUnitTypeMap());
            modelBuilder.Configurations.Add(new FilterProgramMap());
            modelBuilder.Configurations.Add(new FilterProgramValveMap());
            modelBuilder.Configurations.Add(new FUParametersProfileMap());
            modelBuilder.Configurations.Add(new HistoryLoggerMap());
            modelBuilder.Configurations.Add(new HistoryMeterAccumulationMap());
            modelBuilder.Configurations.Add(new HistoryValveAccumulationMap());
            modelBuilder.Configurations.Add(new IFIMap());
            modelBuilder.Configurations.Add(new ImpactMap());
            modelBuilder.Configurations.Add(new IOModuleLocalMap());
            modelBuilder.Configurations.Add(new IRRInetMSlaveMap());
            modelBuilder.Configurations.Add(new PiccoloMap());
            modelBuilder.Configurations.Add(new ScorpioMap());
            modelBuilder.Configurations.Add(new UserTableModuleMap());
            modelBuilder.Configurations.Add(new IOModuleTypeMap());
            modelBuilder.Configurations.Add(new IrrigationGroupMap());
            modelBuilder.Configurations.Add(new IrrigationProgramFertMap());
            modelBuilder.Configurations.Add(new IrrigationProgramMap());
            modelBuilder.Configurations.Add(new IrrigationProgramValveMap());
            modelBuilder.Configurations.Add(new IRRInetCommQueueMap());
            modelBuilder.Configurations.Add(new LogicFlagMap());
            modelBuilder.Configurations.Add(new MainLineConfigurationMap());
            modelBuilder.Configurations.Add(new MainLineMap());
            modelBuilder.Configurations.Add(new MainLineValveMap());
            modelBuilder.Configurations.Add(new MessageAttachmentMap());
            // The configuration type is MessagesToSendMap and the property is MessagesToSends,
            // while the entity type is MessageToSend. All three spellings are used as they stand
            // elsewhere in the code.
            modelBuilder.Configurations.Add(new MessagesToSendMap());
            modelBuilder.Configurations.Add(new MeterDIMap());
            modelBuilder.Configurations.Add(new NetProtectItemMap());
            modelBuilder.Configurations.Add(new NetProtectMap());
            modelBuilder.Configurations.Add(new NetProtectUserMap());
            modelBuilder.Configurations.Add(new OperationalDomainMap());
            modelBuilder.Configurations.Add(new OperationalDomainUserMap());
            modelBuilder.Configurations.Add(new PIUMap());
            modelBuilder.Configurations.Add(new ProjectMap());
            modelBuilder.Configurations.Add(new ReportDefinitionMap());
            modelBuilder.Configurations.Add(new ReportDefinitionUserMap());
            modelBuilder.Configurations.Add(new RoleEventTypeMap());
            modelBuilder.Configurations.Add(new RoleMap());
            modelBuilder.Configurations.Add(new SampleProfileMap());
            modelBuilder.Configurations.Add(new ScheduleDetailMap());
            modelBuilder.Configurations.Add(new ScheduleMap());
            modelBuilder.Configurations.Add(new SensorDIMap());
            modelBuilder.Configurations.Add(new UnitMap());
            modelBuilder.Configurations.Add(new UserBalanceFactorMap());
            modelBuilder.Configurations.Add(new UserBalanceFactorValueMap());
            modelBuilder.Configurations.Add(new UserCustomizationMap());
            modelBuilder.Configurations.Add(new UserGetEventMap());
            modelBuilder.Configurations.Add(new UserRoleDomainMap());
            modelBuilder.Configurations.Add(new UserMap());
            modelBuilder.Configurations.Add(new ValveAccProgramMap());
            modelBuilder.Configurations.Add(new ValveAccumulationMap());
            modelBuilder.Configurations.Add(new ValveConfigurationHistoryMap());
            modelBuilder.Configurations.Add(new ValveLastOpenStatuMap());
            modelBuilder.Configurations.Add(new ViewDetailMap());
            modelBuilder.Configurations.Add(new ViewMap());
            modelBuilder.Configurations.Add(new ViewUserMap());
            modelBuilder.Configurations.Add(new VirtualAIAddSubtractAIMap());
            modelBuilder.Configurations.Add(new VirtualAIMap());
            modelBuilder.Configurations.Add(new VirtualMeterInletOutletMeterMap());
            modelBuilder.Configurations.Add(new VirtualMeterMap());
            modelBuilder.Configurations.Add(new WeatherStationETMap());
            modelBuilder.Configurations.Add(new WeatherStationForceETMap());
            modelBuilder.Configurations.Add(new WeatherStationProposalETMap());
            modelBuilder.Configurations.Add(new WeatherStationMap());
            modelBuilder.Configurations.Add(new WeatherStationUsedETMap());
            modelBuilder.Configurations.Add(new WeatherStationUserMap());
            // SubSystemSummaryMap, AppModuleMap, GISParamMap and LastDoneMap sit outside the
            // alphabetical run above. This only reflects where they were appended; the position
            // has no effect on the model.
            modelBuilder.Configurations.Add(new SubSystemSummaryMap());
            modelBuilder.Configurations.Add(new AppModuleMap());
            modelBuilder.Configurations.Add(new GISParamMap());
            modelBuilder.Configurations.Add(new LastDoneMap());
            modelBuilder.Configurations.Add(new ElementInfoMap());
            modelBuilder.Configurations.Add(new WebApiClientMap());
            modelBuilder.Configurations.Add(new RefreshTokenMap());
            modelBuilder.Configurations.Add(new ScheduledTaskMap());
            modelBuilder.Configurations.Add(new FlowSourceMap());
            modelBuilder.Configurations.Add(new FertTypeMap());
            modelBuilder.Configurations.Add(new FertTankMap());
            // The water-district configurations follow. Each of the WD entity sets declared above
            // has a configuration registered in this block.
            modelBuilder.Configurations.Add(new WDWaterTypeMap());
            modelBuilder.Configurations.Add(new WDWaterAssocMap());
            modelBuilder.Configurations.Add(new WDWaterSourceMap());
            modelBuilder.Configurations.Add(new WDDistNodeMap());
            modelBuilder.Configurations.Add(new WDConsumerPointMap());
            modelBuilder.Configurations.Add(new WDQuotaMap());
            modelBuilder.Configurations.Add(new WDTicketMap());
            modelBuilder.Configurations.Add(new WDTicketNoteMap());
            modelBuilder.Configurations.Add(new WDWaterAssocUserMap());
            modelBuilder.Configurations.Add(new WDWaterAssocTechnicianMap());
            // No DbSet property above corresponds by name to this configuration. The entity it
            // configures still becomes part of the model through this registration and can be
            // queried with Set<T>() on the context.
            modelBuilder.Configurations.Add(new WDWaterAssocWaterTypeMap());
            modelBuilder.Configurations.Add(new WDWaterTypePriceMap());
            modelBuilder.Configurations.Add(new WDRequestMap());
            modelBuilder.Configurations.Add(new WDFlowRateMap());
            modelBuilder.Configurations.Add(new WDMessageMap());
            // SrcDecAdapterMap is registered before SrcDecMap, the reverse of the property order.
            // As elsewhere, the model is assembled only after this method returns, so the order
            // has no effect on how the two types are related.
            modelBuilder.Configurations.Add(new SrcDecAdapterMap());
            modelBuilder.Configurations.Add(new SrcDecMap());
            // Adding an entity takes three steps. Add a configuration registered here, and
            // optionally a DbSet property above for typed access. Because the database initializer
            // is disabled, also create the matching table in the database separately, or the first
            // query against the new type will fail.
            modelBuilder.Configurations.Add(new SolenoidTypeMap());
        }
    }
}
