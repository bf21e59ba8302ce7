/*
 * Shows and edits numeric quantity cells of a WPF DataGrid through a QuantityField control. The
 * column holds its settings as plain Binding objects, a few flags and some dependency properties.
 * GenerateEditingElement copies each non-null setting onto a new QuantityField; most bindings are
 * handed over wrapped in one-element List<Binding> values rather than applied with SetBinding.
 * GenerateElement builds the display element by calling the same builder, so display and editing
 * cells share every binding and enable/edit rule. It then swaps the background to transparent,
 * applies the colour bindings and applies per-row colouring from ICustomizedCell items.
 * lastEditControl keeps the most recently built field until Dispose clears it.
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
    /// Represent the DataGridQuantityColumn Column that allow the use of QuantityField
    /// </summary>
    public class DataGridQuantityColumn : DataGridTextColumn, IDataGridEditableColumn, IDisposable
    {
        public DataGridQuantityColumn()
        {
        }

        #region IsEnabled

        /// <summary>
        /// Fallback enable state, read only when ForceDisabled is false and IsEnabledBinding is
        /// null; the default true leaves generated fields enabled.
        /// </summary>
        private bool isEnabled = true;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>
        /// Stores a Binding object itself, not a bound boolean; the builder applies it to the
        /// field's IsEnabled unless ForceDisabled is true.
        /// </summary>
        public static readonly DependencyProperty IsEnabledBindingProperty = DependencyProperty.Register("IsEnabledBinding",
            typeof(Binding), typeof(DataGridQuantityColumn), new UIPropertyMetadata(null));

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
        /// cf. : DataGridTextMaskColumn.SupportIsReadOnly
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
        /// Passed on to the field's ValidationPath only when ValidationBinding is non-null and this
        /// string is non-empty; otherwise the field keeps its own value.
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
            typeof(bool), typeof(DataGridQuantityColumn), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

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
        /// When set, it is wrapped in a one-element list and assigned to
        /// QuantityField.DecimalPlaces. The null check reads the property and the assignment reads
        /// this field, and both hold the same reference.
        /// </summary>
        private Binding decimalPlacesBinding;
        
        public Binding DecimalPlacesBinding
        {
            get
            {
                return decimalPlacesBinding;
            }
            set
            {
                decimalPlacesBinding = value;
            }
        }

        public static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces",
            typeof(int), typeof(DataGridQuantityColumn), new UIPropertyMetadata(0));
        
        public int DecimalPlaces
        {
            get
            {
                return (int)GetValue(DecimalPlacesProperty);
            }
            set
            {
                SetValue(DecimalPlacesProperty, value);
            }
        }
        /// <summary>
        /// The min/max time bindings reach the field through SetValue on
        /// MinimumTimeProperty/MaximumTimeProperty as one-element lists, so the field receives the
        /// Binding objects and not resolved values.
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

        private Binding minimumValueBinding;

        public Binding MinimumValueBinding
        {
            get
            {
                return minimumValueBinding;
            }
            set
            {
                minimumValueBinding = value;
            }
        }

        /// <summary>
        /// Defaults of Double.MinValue here and Double.MaxValue for MaximumValue describe an
        /// unbounded range until a value is set.
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register("MinimumValue",
            typeof(double), typeof(DataGridQuantityColumn), new UIPropertyMetadata(Double.MinValue));

        public double MinimumValue
        {
            get
            {
                return (double)GetValue(MinimumValueProperty);
            }
            set
            {
                SetValue(MinimumValueProperty, value);
            }
        }

        private Binding maximumValueBinding;

        public Binding MaximumValueBinding
        {
            get
            {
                return maximumValueBinding;
            }
            set
            {
                maximumValueBinding = value;
            }
        }

        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register("MaximumValue",
            typeof(double), typeof(DataGridQuantityColumn), new UIPropertyMetadata(Double.MaxValue));

        public double MaximumValue
        {
            get
            {
                return (double)GetValue(MaximumValueProperty);
            }
            set
            {
                SetValue(MaximumValueProperty, value);
            }
        }

        /// <summary>
        /// Overwritten on every call to GenerateEditingElement, including calls made by
        /// GenerateElement for display cells, so it refers to whichever cell was built last.
        /// </summary>
        private FrameworkElement lastEditControl;

        #region UI

        /// <summary>
        /// A property path string. It is turned into a new Binding for the field's CanEdit only
        /// when CanEditBinding is null.
        /// </summary>
        public string CanEdit { get; set; }
        public Binding ValueVolumeBinding { get; set; }
        public Binding TimeValueBinding { get; set; }
        public Binding ValidationBinding { get; set; }
        public Binding QuantityUnitBinding { get; set; }
        public Binding DisplayTypeBinding { get; set; }
        /// <summary>
        /// When true, the field is disabled whatever IsEnabledBinding or IsEnabled say.
        /// </summary>
        public bool ForceDisabled { get; set; }
        public Binding CanEditBinding { get; set; }
        public Binding VisibityBinding { get; set; }
        public Binding ForegroundBinding { get; set; }
        public Binding BackColorBinding { get; set; }
        public Binding FocusBackColorBinding { get; set; }

        #endregion

        /// <summary>
        /// Détruire tous les objets lié pour libérer de la mémoire
        /// </summary>
        public void Dispose()
        {
            // Only drops references. After this, DecimalPlacesBinding reads null, so fields
            // generated later get no DecimalPlaces binding; all other bindings stay set.
            lastEditControl = null;
            decimalPlacesBinding = null;
        }

        /// <summary>
        /// Méthode générant le QuantityField
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            //Créer une fournée pour la Quantity Field
            var QF = new QuantityField();
#pragma warning disable CS0219 // La variable est affectée mais sa valeur n'est jamais utilisée
            var col = cell.Column;
#pragma warning restore CS0219 // La variable est affectée mais sa valeur n'est jamais utilisée
            //forcer le link d'origine a le prendre pleine cellule
            QF.HorizontalAlignment = HorizontalAlignment.Stretch;
            // NaN width means automatic width, so the Stretch alignment above lets the field fill
            // the cell.
            QF.Width = Double.NaN;

            //forcer un fond blanc
            QF.Background = Brushes.White;
            QF.Foreground = Brushes.Black;
            // The column's font size is copied only from 8 upward; for example, 12 is copied while
            // 6 leaves the field's default font size.
            if (this.FontSize >= 8.0)
                QF.FontSize = this.FontSize;

            //Bindiner le binding avec le QuantityFied.Valume et ValueVolumeBindingProperty
            if (ValueVolumeBinding != null)
                QF.ValueVolume = new List<Binding>() { ValueVolumeBinding };

            //Bindiner le binding avec le QuantityFied.TimeValue et TimeValueBindingProperty
            if (TimeValueBinding != null)
                QF.ValueTime = new List<Binding>() { TimeValueBinding };

            //Bindiner le binding avec le QuantityFied.DecimalPlaces et decimalPlacesBindingProperty
            if (DecimalPlacesBinding != null)
                QF.DecimalPlaces = new List<Binding>() { decimalPlacesBinding };
            
            //Bindiner le binding avec le QuantityFied.Unit et QuantityUnitBindingProperty
            if (QuantityUnitBinding != null)
                QF.Unit = new List<Binding>() { QuantityUnitBinding };
            
            //Bindiner le binding avec le QuantityFied.DisplayType et DisplayTypeBindingProperty
            if (DisplayTypeBinding != null)
                QF.SetBinding(QuantityField.DisplayTypeProperty, DisplayTypeBinding);
            else
                QF.DisplayType = 3;
            
            // Validation is passed as a one-element list, and the path is attached only together
            // with it.
            if (ValidationBinding != null)
            {
                QF.Validation = new List<Binding>() { ValidationBinding };

                if (!string.IsNullOrEmpty(validationPath))
                    QF.ValidationPath = this.validationPath;
            }

            // Enable precedence: ForceDisabled first, then IsEnabledBinding, then the IsEnabled
            // value.
            if (ForceDisabled)
                QF.IsEnabled = false;
            else
            {
                if (IsEnabledBinding != null)
                    QF.SetBinding(TextBox.IsEnabledProperty, IsEnabledBinding);
                else
                    QF.IsEnabled = IsEnabled;
            }

            // CanEdit precedence: CanEditBinding, then a binding built from the CanEdit path
            // string, then IsReadOnly forcing false. If none applies, the field keeps its own
            // CanEdit default.
            if (CanEditBinding != null)
                QF.SetBinding(QuantityField.CanEditProperty, CanEditBinding);
            else if (!string.IsNullOrEmpty(CanEdit))
            {
                // This binding has no explicit source, so the path is resolved against the field's
                // DataContext.
                Binding b = new Binding(CanEdit);
                QF.SetBinding(QuantityField.CanEditProperty, b);
            }
            else if (IsReadOnly)
                QF.CanEdit = false;

            // There is no fallback here; without a binding, the field's visibility is left as it
            // is.
            if (VisibityBinding != null)
                QF.SetBinding(QuantityField.VisibilityProperty, VisibityBinding);

            // The focus background is only bound; no plain-value counterpart exists on this
            // column.
            if (FocusBackColorBinding != null)
                QF.SetBinding(QuantityField.FocusBackgroundProperty, FocusBackColorBinding);

            // Each range setting is applied only when its binding is non-null, so any subset of
            // min/max time and quantity can be set.
            if (minimumTimeBinding != null)
                QF.SetValue(QuantityField.MinimumTimeProperty,new List<Binding>() { minimumTimeBinding });

            if (maximumTimeBinding != null)
                QF.SetValue(QuantityField.MaximumTimeProperty, new List<Binding>() { maximumTimeBinding } );

            if (minimumValueBinding != null)
                QF.SetValue(QuantityField.MinimumQuantityProperty, new List<Binding>() { minimumValueBinding });
            
            if (maximumValueBinding != null)
                QF.SetValue(QuantityField.MaximumQuantityProperty, new List<Binding>() { maximumValueBinding });

            
            // The same object is stored that the remaining lines change, so the border, alignment
            // and InGrid settings below also show on lastEditControl.
            lastEditControl = QF;

            // Retirer les bordures: 
            QF.BorderThickness = new Thickness(0);

            QF.VerticalContentAlignment = VerticalAlignment.Center;

            QF.InGrid = true;

            // Focus is requested on every generated field, including those built for display
            // through GenerateElement.
            QF.Focus();

            return QF;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // Reuses the editing builder, so display cells carry the same bindings, enable rules
            // and CanEdit rules; only the colours are changed below. The as-cast yields null only
            // if the builder returns something other than a QuantityField.
            QuantityField QF = GenerateEditingElement(cell, dataItem) as QuantityField;

            if (QF == null)
                return null;

            // Replaces the builder's white background so the cell's own background shows through;
            // BackColorBinding below takes over when it is set.
            QF.Background = Brushes.Transparent;

            if (ForegroundBinding != null)
                QF.SetBinding(QuantityField.ForegroundProperty, ForegroundBinding);

            if (BackColorBinding != null)
                QF.SetBinding(QuantityField.BackgroundProperty, BackColorBinding);

            // Row items can ask for per-cell colours by implementing ICustomizedCell and setting
            // NeedCustomize.
            if (dataItem is SYTAREX.Application.Common.ICustomizedCell)
            {
                SYTAREX.Application.Common.ICustomizedCell customizedItem = (SYTAREX.Application.Common.ICustomizedCell)dataItem;

                if (customizedItem.NeedCustomize)
                {
                    // The path is looked up by the column's current display position, so after
                    // columns are reordered the item is asked for the new position.
                    string bindPath = customizedItem.GetBackgroundBindingPath(cell.Column.DisplayIndex);

                    if (!string.IsNullOrEmpty(bindPath))
                    {
                        Binding binder = new Binding(bindPath);
                        binder.Mode = BindingMode.OneWay;
                        binder.Converter = SYTAREX.UI.Controls.Converters.ArgbToSolidBrushConverter.Converter;

                        // The background is bound on the DataGridCell, not on the field.
                        // ArgbToSolidBrushConverter turns the bound value into a brush.
                        cell.SetBinding(DataGridCell.BackgroundProperty, binder);

                        // The foreground path is asked for only when a background path was found.
                        // A background path made only of spaces passes the check above, while a
                        // foreground path made only of spaces is skipped.
                        bindPath = customizedItem.GetForegroundBindingPath(cell.Column.DisplayIndex);
                        if (!string.IsNullOrWhiteSpace(bindPath))
                        {
                            binder = new Binding(bindPath);
                            binder.Mode = BindingMode.OneWay;
                            binder.Converter = SYTAREX.UI.Controls.Converters.ArgbToSolidBrushConverter.Converter;

                            // Set after the ForegroundBinding step, so this per-item binding
                            // replaces it.
                            QF.SetBinding(QuantityField.ForegroundProperty, binder);
                        }

                        // The fixed height of 30 applies only to customized cells that got a
                        // background path.
                        cell.Height = 30;
                    }
                }
            }


            return QF;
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
