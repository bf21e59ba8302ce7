/*
 * Hosts a WPF design surface on which form elements are placed, selected, aligned, reordered,
 * copied, pasted and saved. Each element is a BaseUserFormData whose visual (a
 * DesignItemContainer) sits in Children, while the data object sits in the parallel elements list,
 * and the insert, remove and reorder methods update both in the same order. Selection lives in
 * selectedItems plus a reference item, firstSelectedItem, and assigning SelectedItemsCount raises
 * the count, selection and status notifications. Most editing methods build an undo command before
 * changing anything, give it the new state afterwards and push it to the UndoManager, whose
 * StateChanged refreshes the Can* flags. Clipboard data and saved layouts both travel as a
 * SerializedList turned into XML with the statically registered knownTypes.
 */
using SYTAREX.UI.Controls.Design.UndoRedo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.Windows.Markup;
using System.IO;
using SYTAREX.Common;
using System.Runtime.Serialization;
using System.Reflection;
using SYTAREX.Application.Helper;

namespace SYTAREX.UI.Controls.Design
{
    public class DesignerCanvas : Canvas
    {
        /// <summary>
        /// Changing this flag, which defaults to false, invalidates measure, arrange and render of
        /// the canvas.
        /// </summary>
        public static readonly DependencyProperty MirrorBackgroundImageProperty = DependencyProperty.Register("MirrorBackgroundImage", typeof(bool), typeof(DesignerCanvas), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Highest element group id handed out so far. Paste treats group 0 as "no group" and
        /// leaves it untouched, so real group ids start at 1.
        /// </summary>
        int lastElementGroupId = 0;

        public int LastElementGroupId
        {
            get { return lastElementGroupId; }
            set { lastElementGroupId = value; }
        }
        /// <summary>
        /// Increments before returning, so after ResetElementGroupId the first id issued is 1 and 0
        /// stays free to mean "ungrouped".
        /// </summary>
        public int GetNextElementGroupId()
        {
            lastElementGroupId++;
            return lastElementGroupId;
        }
        public void ResetElementGroupId()
        {
            lastElementGroupId = 0;
        }

        /// <summary>
        /// Object handed to each pasted element through SetViewModel; ClearData sets it back to
        /// null.
        /// </summary>
        public object ViewModel { get; set; }
        public bool MirrorBackgroundImage
        {
            get { return (bool)GetValue(MirrorBackgroundImageProperty); }
            set { SetValue(MirrorBackgroundImageProperty, value); }
        }
        WpfPropertyGrid propertyGrid;
        /// <summary>
        /// Moves the ValueChanged subscription from the old grid to the new one. Assigning the same
        /// instance returns early, so the handler is never attached twice to one grid.
        /// </summary>
        public WpfPropertyGrid PropertyGrid
        {
            get { return propertyGrid; }
            set
            {
                if (propertyGrid == value)
                    return;
                if (propertyGrid != null)
                {
                    propertyGrid.ValueChanged -= propertyGrid_ValueChanged;
                }
                propertyGrid = value;
                if (propertyGrid != null)
                {
                    propertyGrid.ValueChanged += propertyGrid_ValueChanged;
                }
            }
        }

        /// <summary>
        /// Turns one property grid edit into an undoable command. OldValues pairs each edited
        /// element with its previous value; they are split into two lists in the same order, and
        /// the single NewValue is applied as the new state of all of them. Example: Width edited on
        /// three elements holding 10, 20 and 30 and set to 50 records three old values and one new
        /// value of 50.
        /// </summary>
        private void propertyGrid_ValueChanged(object sender, WpfPropertyGrid.ValueChangedEventArgs e)
        {

            List<BaseUserFormData> elements = new List<BaseUserFormData>();
            List<object> objs = new List<object>();
            foreach (var pair in e.OldValues)
            {
                elements.Add(pair.Key);
                objs.Add(pair.Value);
            }
            string name = e.PropertyName;
            var cmd = new CommandChangeState(elements, name, objs);
            cmd.NewState(elements, e.NewValue);
            AddCommandToHistory(cmd);
        }
        #region DesignMode
        /// <summary>
        /// Defaults to false; the change callback copies the new value onto every element's
        /// DesignMode.
        /// </summary>
        public static readonly DependencyProperty DesignModeProperty = DependencyProperty.Register("DesignMode", typeof(bool), typeof(DesignerCanvas), new UIPropertyMetadata(false, OnDesignModeChanged));
        private static void OnDesignModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DesignerCanvas dc = d as DesignerCanvas;
            // The Elements setter can replace the list with null, so the callback returns early in
            // that case.
            if (dc.elements == null)
                return;
            foreach (BaseUserFormData bufd in dc.elements)
                bufd.DesignMode = dc.DesignMode;
        }
        public bool DesignMode
        {
            get
            {
                return (bool)GetValue(DesignModeProperty);
            }
            set
            {
                SetValue(DesignModeProperty, value);
            }
        }
        #endregion
        #region SelectedItems
        /// <summary>
        /// Current selection in the order items were selected; firstSelectedItem is the reference
        /// the alignment, sizing and z-order methods measure from.
        /// </summary>
        private List<DesignItemContainer> selectedItems = new List<DesignItemContainer>();

        public List<DesignItemContainer> SelectedItems
        {
            get { return selectedItems; }
        }
        /// <summary>
        /// Adds only children that are not yet selected, checking Contains so the list holds no
        /// duplicates. The first child added becomes the reference item when none exists.
        /// SelectedItemsCount is assigned once after the loop, so the notifications fire once
        /// rather than per child.
        /// </summary>
        public void SelectAll()
        {
            foreach (var child in GetChildren())
            {
                if (child.IsSelected == false)
                {
                    if (selectedItems.Contains(child) == false)
                    {
                        selectedItems.Add(child);
                    }

                    if (firstSelectedItem == null)
                    {
                        firstSelectedItem = child;
                    }
                    child.IsSelected = true;
                }
            }
            SelectedItemsCount = SelectedItems.Count();
        }
        public void DeselectAll()
        {
            // Iterates a copy because clearing IsSelected can lead back into ItemSelected, which
            // removes from selectedItems while the loop is running.
            foreach (var child in SelectedItems.ToList())
            {
                child.IsSelected = false;
            }
            firstSelectedItem = null;
            selectedItems.Clear();
        }
        #endregion
        #region  Status Changed
        public event EventHandler<EventArgs> StatusChanged;

        public bool CanSelectAll { get; private set; }
        public bool CanUnselectAll { get; private set; }
        public bool CanDelete { get; private set; }
        public bool CanDeleteAll { get; private set; }
        public bool CanMoveToFront { get; private set; }
        public bool CanMoveToBack { get; private set; }

        /// <summary>
        /// Select-all, unselect-all and delete-all need at least one element; delete and the
        /// z-order moves need at least one selected item.
        /// </summary>
        private void UpdateState()
        {
            bool haveControl = Elements.Count > 0;
            bool haveSelection = SelectedItemsCount > 0;

            CanSelectAll = haveControl;
            CanUnselectAll = haveControl;
            CanDelete = haveSelection;
            CanDeleteAll = haveControl;
            CanMoveToFront = haveSelection;
            CanMoveToBack = haveSelection;
        }

        /// <summary>
        /// Recomputes the flags before raising StatusChanged so that handlers read current values.
        /// </summary>
        private void InformStatusChanged()
        {
            UpdateState();
            if (StatusChanged != null)
            {
                StatusChanged(this, new EventArgs());
            }
        }
        #endregion
        #region MouseEventHandling

        /// <summary>
        /// Raised when the empty canvas is pressed in design mode. A subscriber that sets Handled
        /// prevents a rubber-band drag from starting at that point.
        /// </summary>
        public event EventHandler<InformMouseDownEventArgs> InformMouseDown;
        public class InformMouseDownEventArgs : EventArgs
        {
            public Point Location { get; set; }
            public bool Handled { get; set; }
            public InformMouseDownEventArgs(Point p)
            {
                Location = p;
            }
        }
        /// <summary>
        /// Reacts only in design mode and only when the press lands on the canvas itself, not on a
        /// child. Every such press clears the selection first. If a subscriber handles the press,
        /// no drag start is kept; otherwise the selection change is announced and the press point
        /// becomes the rubber-band start. In both branches the canvas takes focus and the event is
        /// marked handled.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (DesignMode == false)
                return;
            if (e.Source == this)
            {
                DeselectAll();
                if (InformMouseDown != null)
                {
                    InformMouseDownEventArgs args = new InformMouseDownEventArgs(e.GetPosition(this));
                    InformMouseDown(this, args);
                    if (args.Handled)
                    {
                        dragStartPoint = null;
                    }
                    else
                    {
                        InformSelectionChanged();
                        dragStartPoint = new Point?(e.GetPosition(this));
                    }
                    EnsureFocus();
                    e.Handled = true;
                }
                else
                {
                    dragStartPoint = new Point?(e.GetPosition(this));
                    EnsureFocus();
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// A Canvas is not focusable by default, so Focusable is set just before Focus; focus lets
        /// Ctrl+A and the Copy, Cut and Paste bindings reach this canvas.
        /// </summary>
        private void EnsureFocus()
        {
            Focusable = true;
            Focus();
        }
        /// <summary>
        /// Extra shift added to pasted items. Copy resets it to (10,10), each paste increases it by
        /// 10 on both axes, and FillFromSerializedData sets it to (0,0).
        /// </summary>
        private Point currentOffset = new Point(10, 10);
        /// <summary>
        /// Start point of a rubber-band selection; null while no such drag is in progress.
        /// </summary>
        private Point? dragStartPoint = null;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // A move with the left button released ends any pending drag, so a stale start point
            // cannot start a rubber band later.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                dragStartPoint = null;
            }

            if (dragStartPoint.HasValue)
            {
                // While a start point is set, a RubberbandAdorner anchored at that point is added
                // to the canvas's adorner layer. Nothing is added when the canvas has no adorner
                // layer above it.
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
                if (layer != null)
                {
                    RubberbandAdorner adorner = new RubberbandAdorner(this, dragStartPoint);
                    if (adorner != null)
                    {
                        Adorner[] existing = layer.GetAdorners(this);
                        layer.Add(adorner);
                    }
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Accepts a XAML string dropped under the "DESIGNER_ITEM" data format. The string is
        /// parsed only after IsSafeDesignerXaml accepts it, and it must produce a FrameworkElement,
        /// which is then wrapped in a new DesignItemContainer. The container goes into Children
        /// only: it is not added to elements and no undo command is recorded. It becomes the only
        /// selected item.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            string xaml = e.Data.GetData("DESIGNER_ITEM") as string;
            if (string.IsNullOrEmpty(xaml) == false && IsSafeDesignerXaml(xaml))
            {
                DesignItemContainer dic = null;
                FrameworkElement fe = XamlReader.Load(XmlReader.Create(new StringReader(xaml))) as FrameworkElement;
                if (fe != null)
                {
                    dic = new DesignItemContainer();
                    dic.Content = fe;

                    Point point = e.GetPosition(this);
                    // Both minimums must be non-zero for the doubled size to be used. Example:
                    // MinWidth 40 and MinHeight 20 dropped at (30, 100) give an 80 x 40 container,
                    // Left max(0, 30 - 40) = 0 and Top 100 - 20 = 80. Otherwise the container is
                    // 65 x 65.
                    if(fe.MinHeight!=0 && fe.MinWidth!=0)
                    {
                        dic.Width = fe.MinWidth *2;
                        dic.Height = fe.MinHeight*2;
                    }
                    else
                    {
                        dic.Width = 65;
                        dic.Height = 65;
                    }
                    // Centres the container on the drop point, clamped so it cannot start left of
                    // or above the canvas origin.
                    SetLeft(dic, Math.Max(0, point.X-dic.Width/2));
                    SetTop(dic, Math.Max(0, point.Y - dic.Height / 2));

                    this.Children.Add(dic);
                    DeselectAll();
                    dic.IsSelected = true;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Scans the XAML node stream with XamlXmlReader without creating any objects. Every object
        /// node must be a DispatcherObject, ResourceDictionary, MarkupExtension, value type or
        /// string. A type the WPF schema context cannot resolve has a null UnderlyingType and is
        /// rejected. The x:Code, x:FactoryMethod and x:Arguments directives are rejected. Malformed
        /// XAML or XML returns false instead of throwing.
        /// </summary>
        private static bool IsSafeDesignerXaml(string xaml)
        {
            try
            {
                using (var reader = new System.Xaml.XamlXmlReader(XmlReader.Create(new StringReader(xaml)), XamlReader.GetWpfSchemaContext()))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == System.Xaml.XamlNodeType.StartObject)
                        {
                            Type t = reader.Type.UnderlyingType;
                            // The null check comes first, so unresolved types fail before
                            // IsAssignableFrom is called.
                            if (t == null || !(typeof(System.Windows.Threading.DispatcherObject).IsAssignableFrom(t) || typeof(ResourceDictionary).IsAssignableFrom(t) || typeof(MarkupExtension).IsAssignableFrom(t) || t.IsValueType || t == typeof(string)))
                                return false;
                        }
                        else if (reader.NodeType == System.Xaml.XamlNodeType.StartMember && reader.Member.IsDirective
                            && (reader.Member == System.Xaml.XamlLanguage.Code || reader.Member == System.Xaml.XamlLanguage.FactoryMethod || reader.Member == System.Xaml.XamlLanguage.Arguments))
                        {
                            return false;
                        }
                    }
                }
                // Reached only when the whole stream has been read without any rejected node.
                return true;
            }
            catch (System.Xaml.XamlException)
            {
                return false;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// The desired size is the furthest right and bottom edge of any child plus a 10 unit
        /// margin, independent of the available size, so an enclosing scroll viewer can reach every
        /// element. An unset Left or Top is NaN and counts as 0. Example: a child at Left 100 with
        /// a desired width of 50 gives a width of 160. A child whose desired size is NaN is
        /// measured but does not count toward the size.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size s = new Size();

            foreach (UIElement child in this.Children)
            {
                double left = GetLeft(child);
                double top = GetTop(child);
                left = double.IsNaN(left) ? 0 : left;
                top = double.IsNaN(top) ? 0 : top;

                //measure desired size for each child
                child.Measure(constraint);

                Size desiredSize = child.DesiredSize;
                if (!double.IsNaN(desiredSize.Width) && !double.IsNaN(desiredSize.Height))
                {
                    s.Width = Math.Max(s.Width, left + desiredSize.Width);
                    s.Height = Math.Max(s.Height, top + desiredSize.Height);
                }
            }
            // add extra space so elements won't be on edge
            s.Width = s.Width + 10;
            s.Height = s.Height + 10;
            return s;
        }

        #region Events
        /// <summary>
        /// Raised through InformSelectionChanged, which schedules it at Background priority.
        /// </summary>
        public event EventHandler<EventArgs> SelectedControlChanged;
        #endregion

        #region ImageBackground
        /// <summary>
        /// Drawn by OnRender at the canvas origin and sized according to BackgroundImageStretch.
        /// </summary>
        public ImageSource BackgroundImage
        {
            get { return (ImageSource)GetValue(BackgroundImageProperty); }
            set { SetValue(BackgroundImageProperty, value); }
        }

        public static readonly DependencyProperty BackgroundImageProperty
            = DependencyProperty.Register("BackgroundImage", typeof(ImageSource), typeof(DesignerCanvas),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion
        #region Grid lines

        /// <summary>
        /// Thin black pen shared by every grid line; it is frozen in the constructor so the same
        /// instance is reused across renders.
        /// </summary>
        private readonly Pen pen;
        public double GridSize
        {
            get { return (double)GetValue(GridSizeProperty); }
            set { SetValue(GridSizeProperty, value); }
        }
        /// <summary>
        /// Spacing between grid lines in device-independent units; defaults to 10 and triggers a
        /// re-render when changed.
        /// </summary>
        public static readonly DependencyProperty GridSizeProperty
            = DependencyProperty.Register("GridSize", typeof(double), typeof(DesignerCanvas),
            new FrameworkPropertyMetadata((double)10, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool ShowGridLines
        {
            get { return (bool)GetValue(ShowGridLinesProperty); }
            set { SetValue(ShowGridLinesProperty, value); }
        }

        public static readonly DependencyProperty ShowGridLinesProperty
            = DependencyProperty.Register("ShowGridLines", typeof(bool), typeof(DesignerCanvas),
            new FrameworkPropertyMetadata(false,
            FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        /// <summary>
        /// The undo manager is created with this canvas and its StateChanged is hooked here, so
        /// every history change refreshes the Can* flags and raises StatusChanged. The pen is
        /// frozen once because it is reused on every render.
        /// </summary>
        public DesignerCanvas()
        {
            this.SnapsToDevicePixels = false;
            undoManager = new UndoManager(this);
            undoManager.StateChanged += undoManager_StateChanged;
            pen = new Pen(Brushes.Black, 0.1);
            pen.Freeze();
            BindCommands();
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Ideal);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.Auto);
            this.FlowDirection = FlowDirection.LeftToRight;

        }

        /// <summary>
        /// These bindings run only when the routed command reaches this canvas, for example while
        /// it has focus.
        /// </summary>
        private void BindCommands()
        {
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, CopyExecuted, CopyEnabled));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, CutExecuted, CutEnabled));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, PasteExecuted, PasteEnabled));
        }


        private void CopyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CopyCurrentSelection();
        }
        /// <summary>
        /// Copy and Cut are enabled by the selectedItemsCount field, which changes only when
        /// SelectedItemsCount is assigned.
        /// </summary>
        private void CopyEnabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = selectedItemsCount > 0;
        }

        /// <summary>
        /// Private clipboard format name shared by Copy, Cut, Paste and PasteEnabled.
        /// </summary>
        private const string clipboardType_SytarexUserFormItems = "SytarexUserFormItems";

        /// <summary>
        /// Static list shared by every canvas and passed to every XmlHelper call here. A derived
        /// element type must be registered before items of that type are copied, pasted, saved or
        /// loaded. Null and already registered types are ignored.
        /// </summary>
        static List<Type> knownTypes = new List<Type>();
        public static void RegisterType(Type type)
        {
            if (type == null)
                return;
            if (knownTypes.Contains(type))
                return;
            knownTypes.Add(type);
        }
        /// <summary>
        /// Envelope for both clipboard data and saved layouts. CanvasData carries an arbitrary host
        /// object alongside the elements in ItemsToCopy.
        /// </summary>
        [Serializable]
        [DataContract]
        public class SerializedList
        {
            object canvasData;
            List<BaseUserFormData> itemsToCopy;

            [DataMember]
            public object CanvasData
            {
                get { return canvasData; }
                set { canvasData = value; }
            }
            [DataMember]
            public List<BaseUserFormData> ItemsToCopy
            {
                // Created on first read, so the getter never returns null.
                get { if (itemsToCopy == null) itemsToCopy = new List<BaseUserFormData>(); return itemsToCopy; }
            }
        }
        /// <summary>
        /// Serialises the selection and places it on the clipboard. Each element stores its
        /// position relative to the current mouse position so a later paste can place it relative
        /// to the cursor. The clipboard is cleared before the new data is set. currentOffset is
        /// then reset so that the first paste of this data shifts items by 10.
        /// </summary>
        private void CopyCurrentSelection()
        {
            var list = new SerializedList();
            var mousePosition = Mouse.GetPosition(this);
            

            foreach (DesignItemContainer dc in SelectedItems)
            {
                // Example: an element at (120, 80) copied with the mouse at (100, 50) stores
                // MouseOffset (20, 30). The offset is written onto the live element data.
                dc.UserData.MouseOffset = new Point(dc.UserData.Left - mousePosition.X, dc.UserData.Top - mousePosition.Y);
                list.ItemsToCopy.Add(dc.UserData);
            }


            var serializedData = XmlHelper.SerializeToXML(list,knownTypes);
            Clipboard.Clear();
            Clipboard.SetData(clipboardType_SytarexUserFormItems, serializedData);
            currentOffset = new Point(10, 10);
        }

        /// <summary>
        /// Copies first, then calls Delete, which records a CommandDelete, so the removal can be
        /// undone. The clipboard contents stay in place after an undo.
        /// </summary>
        private void CutExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CopyCurrentSelection();
            Delete();

        }
        private void CutEnabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = selectedItemsCount > 0;
        }

        /// <summary>
        /// Returns null when the clipboard lacks the private format, when the data is not a string,
        /// or when deserialisation yields no list.
        /// </summary>
        private List<BaseUserFormData> GetItemsFromClipboad()
        {
            if (Clipboard.ContainsData(clipboardType_SytarexUserFormItems) == false)
                return null;
            var list = XmlHelper.DeserializeFromXML<SerializedList>(Clipboard.GetData(clipboardType_SytarexUserFormItems) as string,knownTypes);
            if (list == null)
                return null;

            return list.ItemsToCopy;
        }


        /// <summary>
        /// Inserts the clipboard items with new ids and positions, remaps their groups, selects
        /// them and records one CommandAdd for the whole batch. The batch is left selected and the
        /// current selection is cleared first. Finally currentOffset grows by 10, so repeated
        /// pastes cascade instead of stacking exactly.
        /// </summary>
        private void PasteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var items = GetItemsFromClipboad();

            if (items == null)
                return;
            DeselectAll();

            // Raises LastElementGroupId to the highest group already on the canvas, so group ids
            // issued below cannot collide with existing groups.
            foreach (var elem in Elements)
            {
                var bed = elem as IBaseElementUserData;
                if (bed != null && bed.ElementGroup > LastElementGroupId)
                    LastElementGroupId = bed.ElementGroup;
            }

            // The command is built from the same item objects that the loop below moves and
            // inserts.
            CommandAdd commandAdd = new CommandAdd(items);

            Dictionary<int, int> elementGroups = new Dictionary<int, int>(); // для восстановления групповых id

            // The shift-only mode is chosen whenever Ctrl is held at paste time, which is always
            // the case for a Ctrl+V keystroke. A paste started without Ctrl places items at the
            // cursor instead.
            bool pasteWithShift = true;
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                pasteWithShift = false;

            Point mousePositionInControl = new Point(0, 0);
            // при вставке с курсором мыши - берем позицию курсора мыши
            if (pasteWithShift)
                mousePositionInControl = Mouse.GetPosition(this);

            foreach (var item in items)
            {
                // Each pasted item gets a new id through ReplaceId before it is inserted.
                item.ReplaceId();
                if (pasteWithShift == false)
                {
                    // Shift-only mode keeps the copied position and adds currentOffset. Example:
                    // Left 120 with offset (10, 10) becomes 130.
                    item.Left += currentOffset.X;
                    item.Top += currentOffset.Y;
                }
                else
                {
                    // Cursor mode: the saved offset from copy time, plus the cursor position, plus
                    // currentOffset. Example: MouseOffset (20, 30), cursor (200, 200) and
                    // currentOffset (10, 10) give (230, 240).
                    item.Left = item.MouseOffset.X + mousePositionInControl.X + currentOffset.X;
                    item.Top = item.MouseOffset.Y + mousePositionInControl.Y + currentOffset.Y;
                }

                InsertAtEnd(item);
                var bufd2 = item as IBaseElementUserData;

                if (bufd2 != null)
                {
                    int newgroupId = 0;
                    // Items that shared a group before pasting share one new group afterwards.
                    // Example: two items in group 3 and one in group 5, with 7 as the highest
                    // existing id, end up in groups 8, 8 and 9. Group 0 stays 0.
                    if(bufd2.ElementGroup!=0)
                    {
                        if (elementGroups.ContainsKey(bufd2.ElementGroup))
                            newgroupId = elementGroups[bufd2.ElementGroup];
                        else
                        {
                            newgroupId = GetNextElementGroupId();
                            elementGroups.Add(bufd2.ElementGroup, newgroupId);
                        }
                        bufd2.ElementGroup = newgroupId;                        
                    }                    
                    bufd2.SetViewModel(ViewModel);
                };
                var bufd3 = item as IBaseViewElementUserData;
                if (bufd3 != null) bufd3.SetViewModel(ViewModel);

                // Selection is set on the data object; the earlier DeselectAll means only the
                // pasted batch is selected.
                item.IsSelected = true;
            }

            AddCommandToHistory(commandAdd);

            currentOffset = new Point(currentOffset.X + 10, currentOffset.Y + 10);

        }

        private void PasteEnabled(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enables Paste whenever the private format is present, without checking that it
            // deserialises.
            e.CanExecute = Clipboard.ContainsData(clipboardType_SytarexUserFormItems);
        }
        #region Undo/Redo
        /// <summary>
        /// Public entry point for recording a command; the property grid handler and every edit
        /// method here go through it.
        /// </summary>
        public void AddCommandToHistory(CommandBase command)
        {
            undoManager.AddCommandToHistory(command);
        }
        public void ClearHistory()
        {
            undoManager.ClearHistory();
        }
        /// <summary>
        /// Each undo history change recomputes the Can* flags and raises StatusChanged.
        /// </summary>
        private void undoManager_StateChanged(object sender, EventArgs e)
        {
            InformStatusChanged();
        }
        public void Undo()
        {
            undoManager.Undo();
        }
        public void Redo()
        {
            undoManager.Redo();
        }
        private UndoManager undoManager;

        public bool CanUndo
        {
            get
            {
                return undoManager.CanUndo;
            }
        }

        public bool CanRedo
        {
            get
            {
                return undoManager.CanRedo;
            }
        }

        public bool IsDirty
        {
            get
            {
                return undoManager.IsDirty;
            }
        }
        #endregion

        /// <summary>
        /// Draws, in order, a hit-test surface, the Background brush, the optional background image
        /// and, when enabled, the grid lines.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            double width = this.ActualWidth;
            double height = this.ActualHeight;
            double lines_x = 0;
            double lines_y = 0;
            if (Double.IsNaN(height) || Double.IsNaN(width))
                return;
            // A fill with alpha 1 is practically invisible but makes the whole area hit-testable,
            // so presses on empty space reach OnMouseDown even when Background is null.
            dc.DrawRectangle(
            new SolidColorBrush(
                System.Windows.Media.Color.FromArgb(0x01, 0, 0, 0)),
                null,
                new Rect(0,
                   0,
                   width,
                   height));

            dc.DrawRectangle(this.Background, null, new Rect(0d, 0d, width, height));

            if (BackgroundImage != null)
            {
                double iWidth = BackgroundImage.Width;
                double iHeight = BackgroundImage.Height;

                // None keeps the image's own size, and Fill stretches it to the canvas. Uniform
                // and UniformToFill share one branch that scales by the smaller of the two ratios
                // so the whole image fits.
                switch (BackgroundImageStretch)
                {
                    case Stretch.None:
                        break;
                    case Stretch.Fill:
                        iHeight = height;
                        iWidth = width;
                        break;
                    case Stretch.Uniform:
                    case Stretch.UniformToFill:
                        {
                            // Clamping the image size to at least 1 keeps the ratios below from
                            // dividing by zero.
                            if (iHeight < 1) iHeight = 1;
                            if (iWidth < 1) iWidth = 1;

                            var removedBlack = height / iHeight;
                            var removedWhite = width / iWidth;
                            // Example: an 800 x 600 canvas and a 400 x 400 image give a height
                            // ratio of 1.5 and a width ratio of 2. The smaller ratio, 1.5, is
                            // applied, so the image is drawn 600 x 600.
                            if (removedBlack > removedWhite)
                            {
                                iHeight = iHeight * removedWhite;
                                iWidth = iWidth * removedWhite;
                            }
                            else
                            {
                                iHeight = iHeight * removedBlack;
                                iWidth = iWidth * removedBlack;
                            }
                            break;
                        }




                }


                // The image is always anchored at the top-left corner, not centred.
                dc.DrawImage(BackgroundImage, new Rect(0, 0, iWidth, iHeight));
            }

            if (ShowGridLines == false)
                return;

            var gs = GridSize;
            // Draws horizontal lines from 0 through the height inclusive, then vertical ones.
            // Example: a height of 25 with GridSize 10 gives lines at 0, 10 and 20. The loops
            // advance only when GridSize is positive.
            while (lines_y <= height)
            {
                dc.DrawLine(pen, new Point(0, lines_y), new Point(width, lines_y));
                lines_y = lines_y + gs;
            }

            while (lines_x <= width)
            {
                dc.DrawLine(pen, new Point(lines_x, 0), new Point(lines_x, height));
                lines_x = lines_x + gs;
            }
        }
        #region undo/redo/copy/cut/etc..

        /// <summary>
        /// Dispatcher.Invoke with Background priority queues the call behind higher-priority work,
        /// such as layout, and waits until SelectedControlChanged has been raised.
        /// </summary>
        internal void InformSelectionChanged()
        {
            Dispatcher.Invoke((Action)(() =>
            {
                if (SelectedControlChanged != null)
                {
                    SelectedControlChanged(this, new EventArgs());
                }
            
            
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        #endregion

        /// <summary>
        /// Reference item for alignment, sizing and z-order: the earliest item still selected. When
        /// it is deselected, the first remaining entry of selectedItems takes its place.
        /// </summary>
        DesignItemContainer firstSelectedItem;
        /// <summary>
        /// Mirrors a container's IsSelected into selectedItems and keeps the reference item valid.
        /// Example: with A, B and C selected and A as the reference, deselecting A makes B the
        /// reference, and deselecting B and C as well leaves it null. A null container is ignored.
        /// </summary>
        internal void ItemSelected(DesignItemContainer dic)
        {
            if(dic==null)
            {
                return;
            }
            if (dic.IsSelected == true)
            {
                if (selectedItems.Contains(dic) == false)
                    selectedItems.Add(dic);
                if (firstSelectedItem == null)
                    firstSelectedItem = dic;
            }
            else if(dic.IsSelected==false)
            {
                if (selectedItems.Contains(dic) == true)
                    selectedItems.Remove(dic);
                if(firstSelectedItem==dic)
                {
                    if (selectedItems.Count > 0)
                        firstSelectedItem = selectedItems[0];
                    else
                        firstSelectedItem = null;
                }
            }
            SelectedItemsCount = SelectedItems.Count();
        }
        public event EventHandler<EventArgs> SelectedItemsCountChanged;
        int selectedItemsCount = 0;
        /// <summary>
        /// The setter raises its notifications even when the value is unchanged: first
        /// SelectedItemsCountChanged, then the queued SelectedControlChanged, then the status
        /// update.
        /// </summary>
        public int SelectedItemsCount
        {
            get { return selectedItemsCount; }
            private set
            {
                selectedItemsCount = value;
                if (SelectedItemsCountChanged != null)
                {
                    SelectedItemsCountChanged(this, new EventArgs());
                }
                InformSelectionChanged();
                InformStatusChanged();
            }
        }
        /// <summary>
        /// Data objects kept in the same order as their visuals in Children; Insert and the z-order
        /// methods depend on the two sharing indices.
        /// </summary>
        private List<BaseUserFormData> elements = new List<BaseUserFormData>();
        public List<BaseUserFormData> Elements
        {
            get { return elements; }
            set { elements = value; }
        }
        /// <summary>
        /// Returns a copy of the selection only when a reference item exists and at least two items
        /// are selected; otherwise it returns null and the alignment and sizing methods do nothing.
        /// </summary>
        private List<DesignItemContainer> GetSelectedItemsForAlignment()
        {
            if (firstSelectedItem == null)
                return null;
            var items = SelectedItems.ToList();
            if (items.Count < 2)
                return null;
            return items;
        }
        /// <summary>
        /// Records the old Left values, then sets every selected item, including the reference, to
        /// the reference container's Canvas.Left plus 1. Example: a reference at 50 writes Left 51
        /// into each item's data. The command receives the new state after the change and is then
        /// pushed to history.
        /// </summary>
        public void LeftAlign()
        {
            var items = GetSelectedItemsForAlignment();
            if (items == null)
                return;

            CommandChangeState a = null;

            a = new CommandChangeState(this, new List<string> { "Left" });

            var firstLeft = Canvas.GetLeft(firstSelectedItem);
            for (var i = 0; i < items.Count; i++)
            {
                items[i].UserData.Left = firstLeft + 1;
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Aligns right edges to the reference's right edge, taken as its Left plus its container
        /// Width. Example: a reference at Left 50 with Width 100 has its right edge at 150, so an
        /// item of Width 40 gets Left 150 - 40 + 1 = 111. Only Left is recorded.
        /// </summary>
        public void RightAlign()
        {
            var items = GetSelectedItemsForAlignment();
            if (items == null)
                return;

            CommandChangeState a = null;
            a = new CommandChangeState(this, new List<string> { "Left" });

            var firstItem = firstSelectedItem;
            var lastRight = Canvas.GetLeft(firstItem) + firstItem.Width;

            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var newLeft = lastRight - item.Width;
                item.UserData.Left = newLeft + 1;
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Aligns horizontal centres. Example: a reference at Left 50 with Width 100 has its centre
        /// at 100, so an item of Width 40 gets Left 100 - 20 + 1 = 81.
        /// </summary>
        public void CenterAlign()
        {
            var items = GetSelectedItemsForAlignment();
            if (items == null)
                return;
            CommandChangeState a = null;
            a = new CommandChangeState(this, new List<string> { "Left" });

            var firstItem = firstSelectedItem;
            var lastCenter = Canvas.GetLeft(firstItem) + firstItem.Width / 2;

            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var newLeft = lastCenter - item.Width / 2;
                item.UserData.Left = newLeft + 1;
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Sets every item's Top to the reference container's Canvas.Top plus 1. Example: a
        /// reference at 30 writes 31.
        /// </summary>
        public void TopAlign()
        {
            var items = GetSelectedItemsForAlignment();
            if (items == null)
                return;
            CommandChangeState a = null;
            a = new CommandChangeState(this, new List<string> { "Top" });
            var firstTop = Canvas.GetTop(firstSelectedItem);
            for (var i = 0; i < items.Count; i++)
            {
                items[i].UserData.Top = firstTop + 1;
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Aligns bottom edges. Example: a reference at Top 20 with Height 60 has its bottom at 80,
        /// so an item of Height 30 gets Top 80 - 30 + 1 = 51.
        /// </summary>
        public void BottomAlign()
        {
            var items = GetSelectedItemsForAlignment();
            if (items == null)
                return;
            CommandChangeState a = null;
            a = new CommandChangeState(this, new List<string> { "Top" });
            var firstItem = firstSelectedItem;
            var lastBottom = Canvas.GetTop(firstItem) + firstItem.Height;
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var newTop = lastBottom - item.Height;
                item.UserData.Top = newTop + 1;
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Aligns vertical centres. Example: a reference at Top 20 with Height 60 has its middle at
        /// 50, so an item of Height 30 gets Top 50 - 15 + 1 = 36.
        /// </summary>
        public void MiddleAlign()
        {
            var items = GetSelectedItemsForAlignment();
            if (items == null)
                return;
            CommandChangeState a = null;
            a = new CommandChangeState(this, new List<string> { "Top" });

            var firstItem = firstSelectedItem;
            var lastMiddle = Canvas.GetTop(firstItem) + firstItem.Height / 2;

            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var newTop = lastMiddle - item.Height / 2;
                item.UserData.Top = newTop + 1;
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Copies the reference container's size, minus 2 on each axis, into every selected item's
        /// data, including the reference's own. Example: a 100 x 60 container writes 98 x 58. Width
        /// and Height are recorded together as one command.
        /// </summary>
        public void MakeSameSize()
        {
            var items = GetSelectedItemsForAlignment();
            if (items == null)
                return;
            CommandChangeState a = null;
            a = new CommandChangeState(this, new List<string> { "Width", "Height" });
            var firstItem = firstSelectedItem;
            var lastSameWidth = firstItem.Width;
            var lastSameHeight = firstItem.Height;

            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                item.UserData.Width = lastSameWidth - 2;
                item.UserData.Height = lastSameHeight - 2;
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Same as MakeSameSize on width only. Example: a reference Width of 100 writes 98.
        /// </summary>
        public void MakeSameWidth()
        {
            var items = GetSelectedItemsForAlignment();
            if (items == null)
                return;
            CommandChangeState a = null;
            a = new CommandChangeState(this, new List<string> { "Width" });
            var lastSameWidth = firstSelectedItem.Width;
            for (var i = 0; i < items.Count; i++)
            {
                items[i].UserData.Width = lastSameWidth - 2;
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Same as MakeSameSize on height only. Example: a reference Height of 60 writes 58.
        /// </summary>
        public void MakeSameHeight()
        {
            var items = GetSelectedItemsForAlignment();
            if (items == null)
                return;
            CommandChangeState a = null;
            a = new CommandChangeState(this, new List<string> { "Height" });
            var lastSameHeight = firstSelectedItem.Height;
            for (var i = 0; i < items.Count; i++)
            {
                items[i].UserData.Height = lastSameHeight - 2;
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Takes the selected items out of both lists, appends the others in selection order and
        /// appends the reference last, so it ends up topmost. Example: children A, B, C, D with A
        /// selected first and then C become B, D, C, A. The order command is created before the
        /// move and given the new order afterwards.
        /// </summary>
        public void BringToFront()
        {

            var firstItem = firstSelectedItem;
            var selectedItems = SelectedItems.ToList();
            if (firstItem == null || selectedItems.Count == 0)
                return;
            CommandChangeOrder a = new CommandChangeOrder(this);

            foreach (var item in selectedItems)
            {
                Elements.Remove(item.UserData);
                Children.Remove(item);
            }
            foreach (var dc in selectedItems)
            {
                if (dc != firstItem)
                {
                    Children.Add(dc);
                    Elements.Add(dc.UserData);
                }
            }
            Children.Add(firstItem);
            Elements.Add(firstItem.UserData);

            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Mirror of BringToFront built from insertions at index 0, which reverses the selection
        /// order, and the reference is inserted last so it ends up at the very back. Example: A, B,
        /// C, D with A selected first and then C become A, C, B, D.
        /// </summary>
        public void SendToBack()
        {
            var firstItem = firstSelectedItem;
            var selectedItems = SelectedItems.ToList();
            if (firstItem == null || selectedItems.Count == 0)
                return;
            CommandChangeOrder a = new CommandChangeOrder(this);

            foreach (var item in selectedItems)
            {
                Elements.Remove(item.UserData);
                Children.Remove(item);
            }
            foreach (var dc in selectedItems)
            {
                if (dc != firstItem)
                {
                    Children.Insert(0, dc);
                    Elements.Insert(0, dc.UserData);
                }
            }
            Children.Insert(0, firstItem);
            Elements.Insert(0, firstItem.UserData);

            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Rotates every selected item by -90 degrees. An item without a RotateTransform gets a new
        /// one at 0, which replaces any other kind of RenderTransform it had. Angles accumulate
        /// without wrapping: -90, -180, -270, -360 and so on. LoadFromVisual copies the visual's
        /// state back into the data before the new state is recorded.
        /// </summary>
        public void RotateLeft()
        {
            var firstItem = firstSelectedItem;
            var selectedItems = SelectedItems.ToList();
            if (firstItem == null || selectedItems.Count == 0)
                return;
            CommandChangeState a = null;
            a = new CommandChangeState(this, new List<string> { "Left", "Top", "Angle" });

            foreach (var dc in selectedItems)
            {
                var rt = dc.RenderTransform as RotateTransform;
                if (rt == null)
                {
                    rt = new RotateTransform(0);
                    dc.RenderTransform = rt;
                }
                if (rt != null)
                {
                    rt.Angle = rt.Angle - 90;
                    dc.InvalidateMeasure();
                }
                dc.UserData.LoadFromVisual();
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }

        /// <summary>
        /// Same as RotateLeft with +90 degrees per call.
        /// </summary>
        public void RotateRight()
        {
            var firstItem = firstSelectedItem;
            var selectedItems = SelectedItems.ToList();
            if (firstItem == null || selectedItems.Count == 0)
                return;
            CommandChangeState a = null;
            a = new CommandChangeState(this, new List<string> { "Left", "Top", "Angle" });

            foreach (var dc in selectedItems)
            {
                var rt = dc.RenderTransform as RotateTransform;
                if (rt == null)
                {
                    rt = new RotateTransform(0);
                    dc.RenderTransform = rt;
                }
                if (rt != null)
                {
                    rt.Angle = rt.Angle + 90;
                    dc.InvalidateMeasure();
                }
                dc.UserData.LoadFromVisual();
            }
            a.NewState(this);
            AddCommandToHistory(a);
        }


        #region	Data methods
        /// <summary>
        /// Removes the first container whose data has the given id, from both elements and
        /// Children, and returns its former index in elements, or -1 when no match exists. The
        /// index fits Insert, which puts an element back at a given position in both lists. No
        /// history is recorded.
        /// </summary>
        internal int Remove(int objectId)
        {
            DesignItemContainer conToRemove = null;
            BaseUserFormData elementToRemove = null;
            foreach (var child in Children)
            {
                DesignItemContainer container = child as DesignItemContainer;
                if (container != null)
                {
                    if (container.UserData != null && container.UserData.Id == objectId)
                    {
                        conToRemove = container;
                        elementToRemove = container.UserData;
                        break;
                    }
                }
            }
            var index = -1;
            if (elementToRemove != null)
            {
                elementToRemove.IsSelected = false;
                index = elements.IndexOf(elementToRemove);
                elements.Remove(elementToRemove);
            }

            if (conToRemove != null)
            {
                conToRemove.Content = null;
                Children.Remove(conToRemove);
                
            }
            return index;
        }

        /// <summary>
        /// Appends to both lists without recording history; paste and load rely on this because
        /// they handle history themselves. Design mode is switched off while the visual is obtained
        /// and added, then set to the canvas's current mode.
        /// </summary>
        internal void InsertAtEnd(BaseUserFormData newObject)
        {
            elements.Add(newObject);
            newObject.SetDesignMode(false);
            Children.Add(newObject.GetVisualElement());
            newObject.SetDesignMode(DesignMode);

        }
        /// <summary>
        /// Uses one index for both lists, so it keeps elements and Children aligned only while they
        /// are aligned beforehand.
        /// </summary>
        internal void Insert(BaseUserFormData newObject, int index)
        {
            elements.Insert(index, newObject);
            newObject.SetDesignMode(false);
            Children.Insert(index, newObject.GetVisualElement());
            newObject.SetDesignMode(DesignMode);
        }

        /// <summary>
        /// Same steps as InsertAtEnd, but records a CommandAdd when the canvas is in design mode.
        /// </summary>
        public void Add(BaseUserFormData newObject)
        {
            elements.Add(newObject);
            newObject.SetDesignMode(false);
            Children.Add(newObject.GetVisualElement());
            newObject.SetDesignMode(DesignMode);
            if (DesignMode == true)
                AddCommandToHistory(new CommandAdd(newObject));
        }

        /// <summary>
        /// Adds each object like InsertAtEnd and records no history, whatever the design mode.
        /// </summary>
        public void Add(List<BaseUserFormData> newObjects)
        {
            foreach (var newObject in newObjects)
            {
                elements.Add(newObject);
                newObject.SetDesignMode(false);
                Children.Add(newObject.GetVisualElement());
                newObject.SetDesignMode(DesignMode);
            }
        }

        /// <summary>
        /// The CommandDelete is created before anything is removed, while the selection is still
        /// intact. It is pushed only when at least one item was actually removed. Content that
        /// implements IDisposable is disposed before it is detached. The selection is then emptied
        /// directly, and the status is refreshed.
        /// </summary>
        public void Delete()
        {
            CommandDelete a = new CommandDelete(this);
            bool deleted = false;
            foreach (var conToDelete in SelectedItems.ToList())
            {
                var elementToDelete = conToDelete.UserData;
                elementToDelete.IsSelected = false;
                var disposable = conToDelete.Content as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                conToDelete.Content = null;
                elements.Remove(elementToDelete);
                Children.Remove(conToDelete);
                deleted = true;
            }

            if (deleted == true)
            {
                AddCommandToHistory(a);
            }
            selectedItems.Clear();
            firstSelectedItem = null;

            InformStatusChanged();
        }

        /// <summary>
        /// Removes every child and records a CommandDelete created with true, again before the
        /// removal. Every child is expected to be a DesignItemContainer, since the cast result is
        /// used without a check. Unlike Delete, the content is detached but not disposed.
        /// </summary>
        public void DeleteAll()
        {
            CommandDelete a = new CommandDelete(this, true);


            bool deleted = false;
            List<DesignItemContainer> elementsToDelete = new List<DesignItemContainer>();
            foreach (var child in Children)
            {
                elementsToDelete.Add(child as DesignItemContainer);
            }

            foreach (var conToDelete in elementsToDelete)
            {
                var elementToDelete = conToDelete.UserData;
                elementToDelete.IsSelected = false;
                conToDelete.Content = null;
                elements.Remove(elementToDelete);
                Children.Remove(conToDelete);
                deleted = true;
            }

            if (deleted == true)
            {
                AddCommandToHistory(a);
            }
            selectedItems.Clear();
            firstSelectedItem = null;
            InformStatusChanged();
        }

        /// <summary>
        /// Applies each name/value pair through SetValue to the first element with the given id. An
        /// unknown id does nothing, and no history is recorded.
        /// </summary>
        internal void Replace(int id, Dictionary<string, object> properties)
        {
            BaseUserFormData bufd = null;
            foreach (var element in Elements)
            {
                if (element.Id == id)
                {
                    bufd = element;
                    break;
                }
            }
            if (bufd == null)
                return;
            foreach (var key in properties.Keys)
            {
                bufd.SetValue(key.ToString(), properties[key]);
            }
        }
        #endregion


        /// <summary>
        /// Walks up the visual tree until it reaches a DesignerCanvas. It returns null when it
        /// reaches the root, or a parent that is not a Visual, without finding one.
        /// </summary>
        internal static DesignerCanvas GetCanvas(System.Windows.Media.Visual visual)
        {
            while (visual != null && !(visual is DesignerCanvas))
                visual = System.Windows.Media.VisualTreeHelper.GetParent(visual) as Visual;

            return visual as DesignerCanvas;

        }

        public System.Windows.Input.CanExecuteRoutedEventHandler CanExecutePaste
        {
            get;
            set;
        }

        #region Serilization / Deserilzation
        /// <summary>
        /// Serialises every element in z-order together with the host's canvasData, using the
        /// registered known types.
        /// </summary>
        public string GetSerializedItems(object canvasData)
        {
            var list = new SerializedList();
            list.CanvasData = canvasData;
            foreach (BaseUserFormData bufd in elements)
            {
                list.ItemsToCopy.Add(bufd);
            }
            return XmlHelper.SerializeToXML(list,knownTypes);
        }

        /// <summary>
        /// Deserialises a layout without touching the canvas.
        /// </summary>
        public SerializedList GetViewItems(string serilizedData)
        {
            return XmlHelper.DeserializeFromXML<SerializedList>(serilizedData,knownTypes);
        }
        /// <summary>
        /// Replaces the canvas contents with a saved layout and returns its CanvasData. Existing
        /// containers are removed and their disposable content disposed. The saved items get new
        /// ids and are appended in stored order. Null or empty input leaves an empty canvas and
        /// returns null. A deserialisation or insertion failure is logged and swallowed, and items
        /// inserted before the failure stay on the canvas.
        /// </summary>
        public object FillFromSerializedData(string serilizedData)
        {
            ClearHistory();
            currentOffset.X = 0;
            currentOffset.Y = 0;
            DeselectAll();

            List<DesignItemContainer> elementsToDelete = new List<DesignItemContainer>();
            foreach (var child in Children)
            {
                var container = child as DesignItemContainer;
                if (container != null)
                    elementsToDelete.Add(container);
            }
            foreach (var conToDelete in elementsToDelete)
            {
                var elementToDelete = conToDelete.UserData;
                elementToDelete.IsSelected = false;
                var disposable = conToDelete.Content as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                conToDelete.Content = null;
                elements.Remove(elementToDelete);
                Children.Remove(conToDelete);
            }
            selectedItems.Clear();
            firstSelectedItem = null;

            object canvasData = null;
            if (string.IsNullOrEmpty(serilizedData) == false)
            {

                try
                {
                    var list = XmlHelper.DeserializeFromXML<SerializedList>(serilizedData,knownTypes);
                    // These early returns skip the closing ClearHistory and status update below.
                    if (list == null)
                        return null;
                    var items = list.ItemsToCopy;
                    if (items == null)
                        return null;
                    foreach (BaseUserFormData bufd in items)
                    {
                        bufd.ReplaceId();
                        InsertAtEnd(bufd);
                    }
                    canvasData = list.CanvasData;
                }
                catch (Exception ex)
                {
                    SytarexLogging.MainLogDebugMessage(ex.ToString());
                }
            }
            // Cleared again after loading so that the loaded layout starts with an empty undo
            // history.
            ClearHistory();
            InformStatusChanged();
            return canvasData;

        }
        #endregion


        /// <summary>
        /// Plain CLR property: changing it does not trigger a re-render by itself.
        /// </summary>
        public Stretch BackgroundImageStretch { get; set; }

        //  Элемент строки для вставки может накладываться на рабочую область. 
        //  При перетаскивании нового элемента на строку вставка становится не возможной.
        public void ExitNewObjectPlacementMode()
        {
            // Restores hit testing on each element's visual and on its immediate parent, unless
            // that parent is the canvas itself.
            foreach (var element in elements)
            {
                var vi = element.GetVisualElement();
                if (vi != null)
                {
                    vi.IsHitTestVisible = true;
                    var parent = vi.Parent as FrameworkElement;
                    if (parent != null && parent != this)
                    {
                        parent.IsHitTestVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Turns off hit testing on each element's visual and its immediate parent, other than the
        /// canvas, so pointer input over elements passes through to whatever lies beneath.
        /// </summary>
        public void EnterNewObjectPlacementMode()
        {
            foreach (var element in elements)
            {
                var vi = element.GetVisualElement();
                if (vi != null)
                {
                    vi.IsHitTestVisible = false;
                    var parent = vi.Parent as FrameworkElement;
                    if (parent != null && parent != this)
                    {
                        parent.IsHitTestVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Children that are not DesignItemContainers are skipped.
        /// </summary>
        internal List<DesignItemContainer> GetChildren()
        {
            var list = new List<DesignItemContainer>();
            foreach (var child in Children)
            {
                if (child is DesignItemContainer)
                {
                    list.Add(child as DesignItemContainer);
                }
            }
            return list;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            bool shiftKey = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool ctrlKey = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            bool altKey = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
            // Ctrl+A selects everything in design mode and stops there; every other key goes on to
            // the base handler.
            if (e.Key == Key.A)
            {
                if (ctrlKey == true && DesignMode == true)
                {
                    SelectAll();
                    e.Handled = true;
                    return;
                }
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// Disposes elements and children that implement IDisposable, empties both collections and
        /// drops DataContext and ViewModel.
        /// </summary>
        public void ClearData()
        {
            if (elements != null)
            {
                foreach (var element in elements)
                {
                    var disposable = element as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                elements.Clear();
            }
            this.DataContext = null;
            ViewModel = null;
            foreach (var child in Children)
            {
                var disposable = child as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            this.Children.Clear();
        }

        /// <summary>
        /// Notifies the property grid of a change to the named property of its selected object,
        /// unless that property is marked [Browsable(false)]. The name must match a public property
        /// of the selected object's type.
        /// </summary>
        public void ChangeByPropertyGrid(string property)
        {
            if (propertyGrid == null)
                return;
            if (propertyGrid.SelectedItem == null)
                return;
            var ci = propertyGrid.SelectedItem.GetType().GetProperty(property);

            var attributesList = ci.GetCustomAttributes(true);

            bool blocked = false;
            if (attributesList != null)
            {
                foreach (var a in attributesList)
                {
                    if (a is BrowsableAttribute && (a as BrowsableAttribute).Browsable == false)
                    {
                        blocked = true;
                        break;
                    }
                }
            }
            if (blocked == true)
                return;

            propertyGrid.InformPropertyChanged(property);

        }
        /// <summary>
        /// Refreshes every grid property whenever a grid is attached.
        /// </summary>
        internal void RefreshPropertyGrid(string property)
        {
            if (propertyGrid != null)
                propertyGrid.RefreshGridProperties();
        }
    }
}
