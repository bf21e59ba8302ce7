/*
 * Shows time values in a WPF DataGrid as a TimeSpinnerTextBlock and edits them with a TimeSpinner.
 * Most settings can come from a Binding or from a nullable plain value: the binding wins, the
 * plain value applies only when non-null, and otherwise the control keeps its own default. The
 * display and editing elements are built separately. Only the time value, time length, visibility
 * and colours reach the display element, while range, seconds, validation, enable and edit rules
 * go to the editor. lastEditControl keeps the latest editor until Dispose clears it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Collections.Generic;

using Microsoft.Win32;
using SYTAREX.Application.Common;
using SYTAREX.Application.Helper;

namespace SYTAREX.UI.Controls
{
     /// <summary>
    /// Represent the DataGridTimeSpinnerColumn Column that allow the use of TimeSpinner
    /// </summary>
    public class DataGridTimeSpinnerColumn : DataGridTextColumn, IDataGridEditableColumn, IDisposable
    {
        public DataGridTimeSpinnerColumn()
        {
        }

        #region IsEnabled

        /// <summary>
        /// Fallback enable state, read only when ForceDisabled is false and IsEnabledBinding is
        /// null.
        /// </summary>
        private bool isEnabled = true;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>
        /// Stores a Binding object itself. A binding whose path text is exactly "FALSE" is treated
        /// as a constant false rather than bound.
        /// </summary>
        public static readonly DependencyProperty IsEnabledBindingProperty = DependencyProperty.Register("IsEnabledBinding",
            typeof(Binding), typeof(DataGridTimeSpinnerColumn), new UIPropertyMetadata(null));

        public Binding IsEnabledBinding
        {
            get { return (Binding)GetValue(IsEnabledBindingProperty); }
            set { SetValue(IsEnabledBindingProperty, value); }
        }

        #endregion

        //Active le support de "IsReadOnly":
        //Par défaut = false, pour rester compatible avec les anciens formulaires
        private bool supportIsReadOnly = false;

        /// <summary>
        /// cf. : DataGridTimeSpinnerColumn.SupportIsReadOnly
        /// </summary>
        public bool SupportIsReadOnly
        {
            get
            {
                return supportIsReadOnly;
            }
            set
            {
                supportIsReadOnly = value;
            }
        }

        /// <summary>
        /// Attached to the spinner only when ValidationBinding is non-null and this string is
        /// non-empty.
        /// </summary>
        private string validationPath;

        /// <summary>
        /// Contient la string de référence pour trouver, depuis binding, la valeur dans la liste d'entité Control
        /// Cf : DataGridEdit.HandleErrorCells
        /// </summary>
        public string ValidationPath
        {
            get
            {
                return validationPath;
            }
            set
            {
                validationPath = value;
            }
        }

        /// <summary>
        /// Boolean dependency property with default false and the Inherits metadata option; the
        /// generation code in this class reads ValidationBinding, not this flag.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register("Validation",
            typeof(bool), typeof(DataGridTimeSpinnerColumn), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public bool Validation
        {
            get
            {
                return (bool)GetValue(ValidationProperty);
            }
            set
            {
                SetValue(ValidationProperty, value);
            }
        }
        /// <summary>
        /// Takes precedence over MinimumTime; the maximum pair (maximumTimeBinding and MaxTime)
        /// follows the same rule.
        /// </summary>
        private Binding minimumTimeBinding;

        public Binding MinimumTimeBinding
        {
            get
            {
                return minimumTimeBinding;
            }
            set
            {
                minimumTimeBinding = value;
            }
        }

        private Binding maximumTimeBinding;

        public Binding MaximumTimeBinding
        {
            get
            {
                return maximumTimeBinding;
            }
            set
            {
                maximumTimeBinding = value;
            }
        }

        /// <summary>
        /// Takes precedence over the SecondResolution byte value.
        /// </summary>
        private Binding secondResolutionBinding;

        public Binding SecondResolutionBinding
        {
            get
            {
                return secondResolutionBinding;
            }
            set
            {
                secondResolutionBinding = value;
            }
        }

        /// <summary>
        /// Set only by GenerateEditingElement; display elements built by GenerateElement are not
        /// stored here.
        /// </summary>
        private FrameworkElement lastEditControl;

        #region UI

        public string CanEdit { get; set; }
        public Binding TimeValueBinding { get; set; }
        public Binding ValidationBinding { get; set; }
        public bool ForceDisabled { get; set; }
        public Binding CanEditBinding { get; set; }
        public Binding VisibityBinding { get; set; }
        public Binding ForegroundBinding { get; set; }
        public Binding BackColorBinding { get; set; }
        public Binding FocusBackColorBinding { get; set; }
        /// <summary>
        /// Nullable plain values: null means the spinner keeps its default. For example, with
        /// IsTimeLengthBinding and IsTimeLength both null, TimeLength is never assigned.
        /// </summary>
        public Binding IsTimeLengthBinding { get; set; }
        public bool? IsTimeLength { get; set; }
        public Binding ShowSecondsBinding { get; set; }
        public bool? ShowSeconds { get; set; }
        /// <summary>
        /// Has no binding counterpart and is applied only when non-null.
        /// </summary>
        public bool? CanEnableDisable { get; set; }
        public int? MinimumTime{ get; set; }
        public int? MaxTime { get; set; }
        public byte? SecondResolution{ get; set; }

        #endregion

        /// <summary>
        /// Detruire tous les objets lié pour libérer de la mémoire
        /// </summary>
        public void Dispose()
        {
            // Clears only the editor reference; all bindings and values stay, so the column can
            // still generate cells afterwards.
            lastEditControl = null;
        }

        /// <summary>
        /// Méthode générant le TimeSpinner
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            //Créer une fournée pour le TimeSpinner
            var spinner = new TimeSpinner();
#pragma warning disable CS0219 // La variable est affectée mais sa valeur n'est jamais utilisée
            var col = cell.Column;
#pragma warning restore CS0219 // La variable est affectée mais sa valeur n'est jamais utilisée

            //forcer le link d'origine a le prendre pleine cellule
            spinner.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            // NaN width means automatic width, so the Stretch alignment fills the cell.
            spinner.Width = Double.NaN;

            //forcer un fond transparent
            spinner.Background = Brushes.Transparent;

            // Forcing LeftToRight keeps the time layout from being mirrored when a parent uses
            // right-to-left flow.
            spinner.FlowDirection = FlowDirection.LeftToRight;
            
            // The column's font size is copied only from 8 upward; smaller values leave the
            // spinner's default.
            if (this.FontSize >= 8.0)
                spinner.FontSize = this.FontSize;

            //Bindiner le binding avec le TimeSpinner.Value et ValueProperty
            if (TimeValueBinding != null)
            {
                spinner.SetBinding(TimeSpinner.ValueProperty, TimeValueBinding);
            }
            
            // Binding first, then the nullable value; GetValueOrDefault here always sees a
            // non-null value.
            if (IsTimeLengthBinding != null)
                spinner.SetBinding(TimeSpinner.TimeLengthProperty, IsTimeLengthBinding);
            else if (IsTimeLength != null)
                spinner.TimeLength = IsTimeLength.GetValueOrDefault();

            if (ShowSecondsBinding != null)
                spinner.SetBinding(TimeSpinner.ShowSecondsProperty, ShowSecondsBinding);
            else if (ShowSeconds != null)
                spinner.ShowSeconds = ShowSeconds.GetValueOrDefault();

            // Only a non-null value changes the spinner's CanEnableDisable.
            if (CanEnableDisable != null)
                spinner.CanEnableDisable = CanEnableDisable.Value;

            // Unlike the quantity field, validation is bound directly with SetBinding, and the
            // path is attached only together with it.
            if (ValidationBinding != null)
            {
                spinner.SetBinding(TimeSpinner.ValidationProperty, ValidationBinding);

                if (!string.IsNullOrEmpty(validationPath))
                    spinner.ValidationPath = this.validationPath;
            }

            if (ForceDisabled)
                spinner.IsEnabled = false;
            else
            {
                if (IsEnabledBinding != null)
                {
                    // Expects IsEnabledBinding to have a Path. The comparison is case-sensitive,
                    // so only the exact text "FALSE" disables the spinner as a constant instead of
                    // binding to a property of that name.
                    if (IsEnabledBinding.Path.Path == "FALSE")
                        spinner.SetValue(System.Windows.Controls.TextBox.IsEnabledProperty, false);
                    else
                        spinner.SetBinding(TextBox.IsEnabledProperty, IsEnabledBinding);
                }
                else
                    spinner.IsEnabled = IsEnabled;
            }

            // CanEdit precedence: CanEditBinding, then a binding built from the CanEdit path
            // string, then IsReadOnly forcing false; otherwise the spinner keeps its own CanEdit
            // default.
            if (CanEditBinding != null)
                spinner.SetBinding(TimeSpinner.CanEditProperty, CanEditBinding);
            else if (!string.IsNullOrEmpty(CanEdit))
            {
                Binding b = new Binding(CanEdit);
                spinner.SetBinding(TimeSpinner.CanEditProperty, b);
            }
            else if (IsReadOnly)
                spinner.CanEdit = false;

            if (VisibityBinding != null)
                spinner.SetBinding(TimeSpinner.VisibilityProperty, VisibityBinding);

            // The editor also receives the foreground, background and focus-background bindings;
            // without them it keeps the transparent background set above.
            if (ForegroundBinding != null)
                spinner.SetBinding(Control.ForegroundProperty, ForegroundBinding);

            if (BackColorBinding != null)
                spinner.SetBinding(TimeSpinner.BackgroundProperty, BackColorBinding);

            if (FocusBackColorBinding != null)
                spinner.SetBinding(TimeSpinner.FocusBackgroundProperty, FocusBackColorBinding);

            // For example, with no MinimumTimeBinding and MinimumTime = 30, MinValue becomes 30;
            // with both null, MinValue is left at the spinner's default.
            if (minimumTimeBinding != null)
                spinner.SetBinding(TimeSpinner.MinValueProperty, minimumTimeBinding);
            else if (MinimumTime != null)
                spinner.MinValue = MinimumTime.GetValueOrDefault();

            if (maximumTimeBinding != null)
                spinner.SetBinding(TimeSpinner.MaxValueProperty, maximumTimeBinding);
            else if (MaxTime != null)
                spinner.MaxValue = MaxTime.GetValueOrDefault();

            // Same order for the seconds resolution: binding, then the byte value, then the
            // spinner default.
            if (secondResolutionBinding != null)
                spinner.SetBinding(TimeSpinner.SecondResolutionProperty, secondResolutionBinding);
            else if (SecondResolution != null)
                spinner.SecondResolution = SecondResolution.GetValueOrDefault();

            // The stored editor is the same object changed below, so the border, alignment and
            // InGrid settings also show on it.
            lastEditControl = spinner;

            // Retirer les bordures: 
            spinner.BorderThickness = new Thickness(0);

            spinner.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;

            spinner.InGrid = true;

            // Focus is requested on each editor as it is built.
            spinner.Focus();

            return spinner;
        }

        /// <summary>
        /// Display-only element. Only the time value, time length, visibility and colours are
        /// applied, so range, seconds and enable settings have no effect on how the value is shown.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            //Créer une TimeSpinnerTextBlock pour le TimeSpinner
            var spinner = new TimeSpinnerTextBlock();
#pragma warning disable CS0219 // La variable est affectée mais sa valeur n'est jamais utilisée
            var col = cell.Column;
#pragma warning restore CS0219 // La variable est affectée mais sa valeur n'est jamais utilisée

            // Right-aligned with a 20-unit right margin, unlike the stretched editor.
            spinner.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            spinner.Margin = new Thickness(0, 0, 20, 0);
            spinner.Width = Double.NaN;

            //forcer un fond transparent
            spinner.Background = Brushes.Transparent;
           
            // Left-to-right for the same reason as in the editor, so the displayed time is not
            // mirrored.
            spinner.FlowDirection = FlowDirection.LeftToRight;

            if (this.FontSize >= 8.0)
                spinner.FontSize = this.FontSize;
            
            //Bindiner le binding avec le TimeSpinner.Value et ValueProperty
            if (TimeValueBinding != null)
            {
                spinner.SetBinding(TimeSpinnerTextBlock.ValueProperty, TimeValueBinding);
            }

            if (IsTimeLengthBinding != null)
                spinner.SetBinding(TimeSpinnerTextBlock.TimeLengthProperty, IsTimeLengthBinding);
            else if (IsTimeLength != null)
                spinner.TimeLength = IsTimeLength.GetValueOrDefault();
           
            if (VisibityBinding != null)
                spinner.SetBinding(TimeSpinner.VisibilityProperty, VisibityBinding);

            // Without a binding, the text is black.
            if (ForegroundBinding != null)
                spinner.SetBinding(TextBlock.ForegroundProperty, ForegroundBinding);
            else
                spinner.Foreground = Brushes.Black;

            if (BackColorBinding != null)
                spinner.SetBinding(TextBlock.BackgroundProperty, BackColorBinding);

            spinner.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            spinner.Background = Brushes.Transparent;

            // The as-cast gives null for items that do not implement ICustomizedCell, and those
            // skip per-cell colouring.
            SYTAREX.Application.Common.ICustomizedCell customizedItem = dataItem as SYTAREX.Application.Common.ICustomizedCell;
            if (customizedItem != null && customizedItem.NeedCustomize)
            {
                // The path is looked up by the column's current display position, not by its
                // declaration order.
                string bindPath = customizedItem.GetBackgroundBindingPath(cell.Column.DisplayIndex);
                if (!string.IsNullOrEmpty(bindPath))
                {
                    Binding binder = new Binding(bindPath);
                    binder.Mode = BindingMode.OneWay;
                    binder.Converter = SYTAREX.UI.Controls.Converters.ArgbToSolidBrushConverter.Converter;
                    // The background is bound on the DataGridCell through
                    // ArgbToSolidBrushConverter, so it shows behind the transparent text block.
                    cell.SetBinding(DataGridCell.BackgroundProperty, binder);

                    bindPath = customizedItem.GetForegroundBindingPath(cell.Column.DisplayIndex);
                    // The foreground is looked up only after a background path was found.
                    // Whitespace-only foreground paths are skipped, while the background check
                    // rejects only null or empty paths.
                    if (!string.IsNullOrWhiteSpace(bindPath))
                    {
                        binder = new Binding(bindPath);
                        binder.Mode = BindingMode.OneWay;
                        binder.Converter = SYTAREX.UI.Controls.Converters.ArgbToSolidBrushConverter.Converter;
                        // Replaces the ForegroundBinding or the black default set earlier.
                        spinner.SetBinding(TextBlock.ForegroundProperty, binder);
                    }

                    // The fixed height of 30 applies only to customized cells that received a
                    // background path.
                    cell.Height = 30 ;
                }
            }

            return spinner;
        }

        private TextAlignment GetTextAlignment()
        {
            return TextAlignment.Left;
        }
        private VerticalAlignment GetVerticalAlignment()
        {
            return VerticalAlignment.Center;
        }

        private HorizontalAlignment GetHorizontalAlignment()
        {
            return HorizontalAlignment.Right;
        }

        #region IDataGridEditableColumn

        /// <summary>
        /// No-op: calling it through IDataGridEditableColumn changes no state in this column.
        /// </summary>
        public void CommitEdit()
        {
            
        }

        #endregion

    }
}
