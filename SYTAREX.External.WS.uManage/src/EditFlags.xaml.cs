/*
 * Runs a modal dialog where the user edits a list of uManageItem rows, either remote flags or
 * analog-input sensors, depending on whether the caller assigns Flags or Sensors. The caller sets
 * DriverId and the matching lookup list (AvailableFlags or AvailableAIs) first, then the
 * collection. The collection setter copies that list onto every row, rebinds sytarexElement, hides
 * the controls that do not apply and shows the rows in the table. Selecting a row binds the detail
 * panel to it, Add and Delete change the bound collection in place, and the node picker writes a
 * path into the row's Name. OK and Cancel only set DialogResult.
 */
using SYTAREX.Application;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SYTAREX.UI.Controls;
using SYTAREX.Resources;

namespace SYTAREX.External.WS.uManage
{
    /// <summary>
    /// Interaction logic for EditFlags.xaml
    /// </summary>
    public partial class EditFlags : Window
    {
        /// <summary>
        /// Backing field for Flags; it stays null in sensor mode, and Add and Delete check it to
        /// decide which collection to change.
        /// </summary>
        private ObservableCollection<uManageItem> flags = null;

        /// <summary>
        /// Key into uManageHelper.MapSensorFullNameToId; the node picker opens only when this
        /// driver has an entry there.
        /// </summary>
        public Guid DriverId { get; set; }

        public ObservableCollection<uManageItem> Flags 
        { 
            get
            { return this.flags; }
            set
            {
                // The field is stored even when the value is null, but a null value leaves the
                // table and bindings as they were.
                this.flags = value;
                if (value != null)
                {
                    // sytarexElement's selected value binds two-way to Id and writes back on every
                    // property change, so choosing an entry updates the row's Id.
                    Binding binding = new Binding("Id");
                    binding.Mode = BindingMode.TwoWay;
                    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    this.sytarexElement.SelectedValueBinding = binding;

                    // Entries come from each row's own AvailableFlags, which is why the loop below
                    // copies the list onto every row.
                    this.sytarexElement.ItemSourceBinding = new Binding("AvailableFlags");

                    this.tbSetValue.Visibility = Visibility.Hidden;
                    this.tbSetValue1.Visibility = Visibility.Hidden;

                    foreach (var item in value)
                    { 
                        // Copies the window's current AvailableFlags reference; if that list is
                        // assigned after Flags, existing rows keep the old or null list.
                        item.AvailableFlags = AvailableFlags;
                    }
                
                    this.table.ItemsSource = value;
                    // Selecting row 0 raises SelectionChanged, which binds and enables the detail
                    // panel; an empty list leaves nothing selected.
                    if (value.Count > 0)
                    {
                        this.table.SelectedIndex = 0;
                    }
                }
            }
        }


        private ObservableCollection<uManageItem> sensors = null;

        public ObservableCollection<uManageItem> Sensors
        {
            get
            { return this.sensors; }
            set
            {
                this.sensors = value;
                if (value != null)
                {
                    Binding binding = new Binding("Id");
                    binding.Mode = BindingMode.TwoWay;
                    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    this.sytarexElement.SelectedValueBinding = binding;

                    this.sytarexElement.ItemSourceBinding = new Binding("AvailableAIs");

                    // Sensor mode hides the on/off choices of both sections, whereas flag mode
                    // hides tbSetValue and tbSetValue1 instead.
                    this.rbSetValueAtToOff.Visibility = Visibility.Hidden;
                    this.rbSetValueAtToOn.Visibility = Visibility.Hidden;
                    this.rbSetValueAtToOff1.Visibility = Visibility.Hidden;
                    this.rbSetValueAtToOn1.Visibility = Visibility.Hidden;

                    foreach (var item in value)
                    {
                        // Same order rule as Flags: AvailableAIs must already be set for the rows
                        // to receive a lookup list.
                        item.AvailableAIs = AvailableAIs;
                    }

                    this.table.ItemsSource = value;
                    if (value.Count > 0)
                    {
                        this.table.SelectedIndex = 0;
                    }

                }

            }
        }


        public EditFlags()
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.WindowStyle = WindowStyle.ToolWindow;


            // Lets XAML bindings without an explicit source resolve against this window's own
            // properties.
            this.DataContext = this;

            this.btnAdd.Source = Utils.GetImageSource(SytarexImages.ToolBar_Add);
            this.btnAdd.ToolTip = SytarexDictionary.ToolBar_Add_ToolTip;
            this.btnAdd.Click += new RoutedEventHandler(BtnAdd_Click);
            this.btnDelete.Source = Utils.GetImageSource(SytarexImages.ToolBar_Delete);
            this.btnDelete.ToolTip = SytarexDictionary.ToolBar_Delete_ToolTip;
            this.btnDelete.Click += new RoutedEventHandler(BtnDelete_Click);
            // Stays disabled until a row is selected; Table_SelectionChanged keeps it in step with
            // the selection.
            this.btnDelete.IsEnabled = false;

            this.table.SelectionMode = DataGridSelectionMode.Single;
            this.table.SelectionChanged += Table_SelectionChanged;

            this.btnSelectFlag.Click += BtnSelectFlag_Click;

            this.btnOK.Content = SytarexDictionary.OK;
            this.btnCancel.Content = SytarexDictionary.Cancel;
            this.btnOK.Click += BtnOK_Click;
            this.btnCancel.Click += BtnCancel_Click;


            this.tbFlag.Text = SytarexDictionary.RemoteFlagName;
            this.cbSetValueAt.Content = SytarexDictionary.SetValueAt;

            this.tbSetValueTo.Text = SytarexDictionary.SetValueTo;
            this.rbSetValueAtToOff.Content = SytarexDictionary.Off;
            this.rbSetValueAtToOn.Content = SytarexDictionary.On;
            this.cbMaxDaysNoChange.Content = SytarexDictionary.MaxDaysNoChange;
            this.tbCheckAt.Text = SytarexDictionary.CheckAt;
            this.tbSetValueTo1.Text = SytarexDictionary.SetValueTo;
            this.rbSetValueAtToOff1.Content = SytarexDictionary.Off;
            this.rbSetValueAtToOn1.Content = SytarexDictionary.On;

            // In this code only these Checked and Unchecked events change pnl1 and pnl2 IsEnabled,
            // so the panels follow the check boxes, not the row values directly.
            cbSetValueAt.Checked += CbSetValueAt_Checked;
            cbSetValueAt.Unchecked += CbSetValueAt_Unchecked;
            cbMaxDaysNoChange.Checked += CbMaxDaysNoChange_Checked;
            cbMaxDaysNoChange.Unchecked += CbMaxDaysNoChange_Unchecked;
        }

        private void CbMaxDaysNoChange_Unchecked(object sender, RoutedEventArgs e)
        {
            this.pnl2.IsEnabled = false;
        }

        private void CbMaxDaysNoChange_Checked(object sender, RoutedEventArgs e)
        {
            this.pnl2.IsEnabled = true;
        }

        private void CbSetValueAt_Unchecked(object sender, RoutedEventArgs e)
        {
            this.pnl1.IsEnabled = false;
        }

        private void CbSetValueAt_Checked(object sender, RoutedEventArgs e)
        {
            this.pnl1.IsEnabled = true;
        }

        private void BtnSelectFlag_Click(object sender, RoutedEventArgs e)
        {
            // Works on the row selected in the table; nothing happens without one.
            var selectedItem = this.table.SelectedItem as uManageItem;
            if (selectedItem == null)
            {
                return;
            }

            SelectNode sn = new SelectNode();
            // Without a node tree for this DriverId the picker is not shown and Name stays
            // unchanged.
            if(!uManageHelper.MapSensorFullNameToId.ContainsKey(this.DriverId))
            {
                return;
            }
                
            sn.SetNodes(uManageHelper.MapSensorFullNameToId[this.DriverId]);
            // Preselects the tree path stored in Name, a '..'-joined string of node names such as
            // 'A..B..C'.
            sn.SetNode(selectedItem.Name);
            sn.FlowDirection = this.FlowDirection;
            sn.Owner = Utils.GetWindow(this);
            // Cancel leaves SelectedItem null, so only OK changes Name; pressing OK with nothing
            // selected in the tree returns an empty string and clears Name.
            if (sn.ShowDialog() == true)
            {
                if (sn.SelectedItem != null)
                {
                    if(string.IsNullOrEmpty(sn.SelectedItem))
                        selectedItem.Name = string.Empty;
                    else
                        selectedItem.Name = sn.SelectedItem;
                }
            }
        }

        private void Table_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing first detaches the detail bindings from the previous row before they attach
            // to the new one; with no selection the panel stays cleared and disabled.
            this.details.DataContext = null;
            this.details.DataContext = this.table.SelectedItem;
            this.details.IsEnabled = this.table.SelectedItem != null;
            this.btnDelete.IsEnabled = this.table.SelectedItem != null;
        }

        /// <summary>
        /// Plain store; setting it later does not reach rows already assigned through Sensors, only
        /// rows added afterwards.
        /// </summary>
        public List<SensorLookupData> AvailableAIs
        {
            get { return this.availableAIs; }
            set
            {
                this.availableAIs = value;
                
            }
        }


        /// <summary>
        /// Plain store; rows receive this list only when Flags is assigned or a row is added, so
        /// assign it before Flags.
        /// </summary>
        public List<LookupData> AvailableFlags
        {
            get { return this.availableFlags; }
            set
            {
                this.availableFlags = value;

            }
        }

        #region Handlers

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Edits were already written into the bound items, so Cancel only reports false to the
            // caller; it does not restore earlier values.
            this.DialogResult = false;
            this.Close();
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// A new row gets the current lookup list and a SensorType matching the mode. It is added
        /// to whichever collection is set, then selected and scrolled into view, which opens it in
        /// the detail panel.
        /// </summary>
        private void BtnAdd_Click(object sender, EventArgs e)
        {
            var flag = new uManageItem();
            if (this.Flags != null)
            {
                flag.AvailableFlags = this.AvailableFlags;
                flag.SensorType = IccEntityType.ExternalFlag;
                this.Flags.Add(flag);
                this.table.SelectedItem = flag;
                this.table.ScrollIntoView(flag);
            }
            if (this.Sensors != null)
            {
                flag.AvailableAIs = this.AvailableAIs;
                flag.SensorType = IccEntityType.AnalogInput;
                this.Sensors.Add(flag);
                this.table.SelectedItem = flag;
                this.table.ScrollIntoView(flag);
            }
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            // Removes the selected row from the collection in use; the resulting selection change
            // updates the detail panel and the Delete button.
            if (this.Flags != null)
            {
                uManageItem selectedItem = this.table.SelectedItem as uManageItem;
                if (selectedItem != null)
                    this.Flags.Remove(selectedItem);
            }
            if (this.Sensors != null)
            {
                uManageItem selectedItem = this.table.SelectedItem as uManageItem;
                if (selectedItem != null)
                    this.Sensors.Remove(selectedItem);
            }
        }


        #endregion Handlers







        private List<SensorLookupData> availableAIs;
        private List<LookupData> availableFlags;

        #region Handlers

        private void btnSelectFlag_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion Handlers
    }
}
