/*
 * Describes how one presentation element is rendered and bound. ViewControlType picks the kind of
 * control, ViewControlBinding says whether the control binds to one item or to a list, and
 * ViewControl carries the remaining binding, validation and size settings. ViewModelPresentation
 * creates these objects and stores them by element key, and IViewService methods receive that
 * presentation.
 */
using System.Windows.Data;

namespace SYTAREX.UI.Application.Foundation
{
    /// <summary>
    /// Values come in explicitly started runs (1, 20, 40, 43, 45, 51, 100, 150 and up); a member
    /// without an initializer takes the previous value plus one. For example, ComboBox is 2,
    /// GISTextBox is 18, DataLogger is 21 and ProgramsByControlView is 61. Inserting a member
    /// inside a run shifts every later implicit value in that run.
    /// </summary>
    public enum ViewControlType
    {
        TextBox=1,
        ComboBox,
        CheckBox,
        Spinner,
        TimeSpinner,
        ListBox,
        DateTimePicker,
        NumericTextBox,
        StatusView,
        SelectedItem,
        FileChooser,
        Quantity,
        FormattedTextBlock,
        EditExtraProperties,
        OpenLink,
        NumericWithDefault,
        TimeSpinnerWithDefault,
        GISTextBox,
        PhysicalConnection = 20,
        DataLogger,
        LogicFlagDef,
        IrrigationDays,
        IrrigationCondition,
        IrrProgHeader,
        MainValveDelay,
        PasswordPolicy,
        IPAddressTextBox,
        FilterProgramPreview = 40,        
        MainLinePreview,
        FertPumpPreview,
        YearlyET = 43,
        CropTypeKc=45,
        CropTypeDepth,
        CropTypeUserFactors,
        UserBalanceFactorValue,
        MainLineFixView = 51,
        IrrigationProgramsFixView,
        ScheduledTaskScheduleView,
        ScheduledTaskActionView,
        ClientFixViewListViewOptions,
        FlowSourceActionView,
        WeekHourlyData,
        WaterDistributionQuotaView,
        WaterDistributionRequestsChartView,
        WaterDistributionMessagesView,
        ProgramsByControlView,

        ToolBar = 100,
        ToolBarButton = 101,
        MenuButton = 102,
        ToolBarToggleButton = 103,
        ToolBarSeperator = 110,

        DataGrid = 150,
        TabControl = 170,
        TabItem = 171,
        Group = 180,
        Content = 200,
        CalcValue = 201,
        TestValves = 202,
        SimpleBarGraph = 203,
        
        
    }
    
    /// <summary>
    /// Item is set by the MapItemView helpers in ViewModelPresentation and List by MapListView.
    /// </summary>
    public enum ViewControlBinding
    {
        Item,
        List
    }
	/// <summary>
	/// A plain settings holder with no logic of its own; none of its properties raise change
	/// notifications.
	/// </summary>
	public class ViewControl
	{	
        private ViewControlType controlType;
        public ViewControlType ControlType 
        {
            get { return controlType; }
            set { controlType = value; }
        }
        private ViewControlBinding controlBinding;
        public ViewControlBinding ControlBinding
        {
            get { return controlBinding; }
            set { controlBinding = value; }
        }


        private bool checkValidity;
        public bool CheckValidity
        {
            get { return checkValidity; }
            set { checkValidity = value; }
        }

        /// <summary>
        /// Filled together with CheckValidity by the longer MapItemView overloads in
        /// ViewModelPresentation&lt;T&gt;.
        /// </summary>
        public string ValidityPath { get; set; }

        private bool bindToIndex;
        public bool BindToIndex
        {
            get { return bindToIndex; }
            set { bindToIndex = value; }
        }

        private string valuePath;
        public string ValuePath
        {
          get { return valuePath; }
           set { valuePath = value; }
       }

        public object ExtraData { get; set; }

        public string ExtraText { get; set; }


        /// <summary>
        /// Nullable, so null leaves the size unset, unlike the NaN defaults ViewModelPresentation
        /// uses for its own sizes.
        /// </summary>
        public double? Height { get; set; }
        public double? Width { get; set; }

       
        /// <summary>
        /// Filled from the editableProperty argument of the longest MapItemView overload.
        /// </summary>
        public string CanEditProperty { get; set; }

        /// <summary>
        /// The WPF UpdateSourceTrigger for the binding; null means none was chosen here.
        /// </summary>
        public UpdateSourceTrigger? TriggerType { get; set; }

        public string ValiditationProperty { get; set; }
    }
}
