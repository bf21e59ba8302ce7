/*
 * Renders user views to files on request from a hidden WPF window. On load it builds the data
 * cache and MEF container, hosts the user view tab and its view model, and then watches the
 * UserViews folder under application data for request files. Each request names a view id and a
 * culture. Paths are queued in a shared list, drained by a short dispatcher timer, and processed
 * one batch at a time under a semaphore. For each request the view is loaded, and a JSON item
 * layout and a Base64 PNG image are written next to the request file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SYTAREX.UI.Application.ViewModels;
using SYTAREX.UI.Controls.Design;
using SYTAREX.UI.Controls.Design.TypeSerialization;
using SYTAREX.UI.Presentation.Views.Fix;
using SYTAREX.UI.Presentation.Views.UserView;
using Newtonsoft.Json;

namespace SYTAREX.UserViewImageGenerator
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Only files ending in this extension are queued; the output file names are built by
        /// replacing this text in the full request path.
        /// </summary>
        private const string RequestExtension = ".req";
        /// <summary>
        /// Written as ItemType for buttons in place of an entity type; ItemId then holds the
        /// button's target view.
        /// </summary>
        private const int ButtonItemType = 253;

        private CompositionContainer container;
        /// <summary>
        /// Each timer fires once; it is created by StartUpdateTimer and stopped by its own tick.
        /// </summary>
        private DispatcherTimer timer;
        private TabUserViewListViewModel vm;
        private TabContentUserViewView tv;
        /// <summary>
        /// The request currently being processed; it is overwritten for each item of a batch.
        /// </summary>
        private string fileName;
        private MainWindowViewModel mainWindowViewModel;
        /// <summary>
        /// Culture name taken from the last request read; SetLang applies it.
        /// </summary>
        private string CurrentLang;
        /// <summary>
        /// Pending request paths, filled from the watcher thread and drained by Timer_Tick, with
        /// both sides locking on the list itself.
        /// </summary>
        private List<string> Requests = new List<string>();
        /// <summary>
        /// Lets only one ProcessRequests run at a time, because batches share vm, tv, fileName and
        /// the thread culture.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim processLock = new System.Threading.SemaphoreSlim(1, 1);

        public MainWindow()
        {
            InitializeComponent();
            ShowInTaskbar = false;
            // Suppresses message boxes from the shared controllers so nothing blocks the
            // unattended rendering.
            SYTAREX.UI.Application.Foundation.BaseController.PreventShowMessages = true;
            Width = 10000;
            Height = 10000;
            // Unless Debug is set, the window is moved far off screen so it stays out of sight.
            if (!Debug)
            {
                Left = 100000;
                Top = 100000;
            }
            // Work starts on Loaded so that grd and the window's dispatcher are ready before views
            // are built.
            Loaded += MainWindow_Loaded;
        }

        public static bool Debug { get; internal set; }

        /// <summary>
        /// Queues requests left from earlier runs, deletes every other file in the folder as stale
        /// output, then starts watching. Scan errors are swallowed, so watching still begins.
        /// </summary>
        private void MonitorWorkingFolder()
        {
            string folder = Path.Combine(SYTAREX.Common.CommonApplicationParameters.GetApplicationDataFolder(), "UserViews");
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            try
            {
                foreach (string request in Directory.GetFiles(folder, "*" + RequestExtension))
                {
                    // No lock is needed here because the watcher that also writes to Requests is
                    // not yet created.
                    Requests.Add(request);
                }

                foreach (string file in Directory.GetFiles(folder))
                {
                    if (Path.GetExtension(file) != RequestExtension)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (Exception)
            {
            }

            FileSystemWatcher watcher = new FileSystemWatcher { Path = folder };
            watcher.Created += Fsw_Created;
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Runs on a watcher thread, not the UI thread. The extension match is case-sensitive, so a
        /// file ending in ".REQ" is ignored.
        /// </summary>
        private void Fsw_Created(object sender, FileSystemEventArgs e)
        {
            string path = e.FullPath;
            if (!path.EndsWith(RequestExtension))
            {
                return;
            }

            lock (Requests)
            {
                Requests.Add(path);
            }
            StartUpdateTimer();
        }

        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // On failure Prepare has already asked the application to shut down.
            if (!await Prepare())
            {
                return;
            }

            grd.Children.Clear();
            tv = new TabContentUserViewView();
            vm = new TabUserViewListViewModel(container, (BackgroundWorker)null, tv);
            await vm.Initilize();
            tv.DataContext = vm;
            grd.Children.Add(tv);

            // Watching starts only after vm is initialised, so no request is processed before a
            // view model exists.
            MonitorWorkingFolder();
            if (Requests.Count > 0)
            {
                StartUpdateTimer();
            }
        }

        private void StartUpdateTimer()
        {
            // Marshals to the UI thread, because this is also called from the watcher thread and a
            // DispatcherTimer ticks on the dispatcher that created it. The 25 ms delay lets files
            // that arrive together be drained in one tick.
            Dispatcher.Invoke(() =>
            {
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(25);
                timer.Tick += Timer_Tick;
                timer.Start();
            });
        }

        /// <summary>
        /// Takes a snapshot of the queue and clears it under the lock. If several timers were
        /// started, only the first tick finds requests; the later ticks do nothing.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                (sender as DispatcherTimer)?.Stop();
                timer = null;

                List<string> batch = new List<string>();
                lock (Requests)
                {
                    if (Requests.Count > 0)
                    {
                        batch.AddRange(Requests);
                        Requests.Clear();
                    }
                }

                if (batch.Count > 0)
                {
                    // The returned task is not awaited, so the tick returns at ProcessRequests'
                    // first await. Failures are logged by ProcessRequests' own catch blocks.
                    Dispatcher.CurrentDispatcher.Invoke<Task>(() => ProcessRequests(batch));
                }
            }
            catch (Exception ex)
            {
                SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Each failing request is logged and skipped, and the rest of the batch continues. The
        /// semaphore is released in finally, so a failure cannot block later batches.
        /// </summary>
        private async Task ProcessRequests(List<string> batch)
        {
            await processLock.WaitAsync();
            try
            {
                foreach (string request in batch)
                {
                    try
                    {
                        fileName = request;
                        int viewId = await GetViewId(fileName);
                        // A zero id means the request could not be read within GetViewId's
                        // retries, so no output files are written for it.
                        if (viewId == 0)
                        {
                            continue;
                        }

                        SetLang();
                        // For example, "...\UserViews\12.req" gives "...\UserViews\12.img" and
                        // "...\UserViews\12.items".
                        string bmpFile = Path.GetFullPath(fileName).Replace(RequestExtension, ".img");
                        string itemsFile = Path.GetFullPath(fileName).Replace(RequestExtension, ".items");

                        await vm.LoadSpecificView(viewId);
                        // The culture is applied both before and after the view load, so this
                        // request's culture is in force while the view is updated and rendered.
                        SetLang();
                        tv.UpdateView(vm.CurrentView, vm.CurrentViewDetails);
                        // The items file must come first. CreateItemsFile sizes the control to its
                        // surface, and CreateBitmap reads that size.
                        CreateItemsFile(tv.CurrentViewForm, itemsFile);
                        CreateBitmap(tv.CurrentViewForm, bmpFile);
                    }
                    catch (Exception ex)
                    {
                        SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
                    }
                }
            }
            finally
            {
                processLock.Release();
            }
        }

        /// <summary>
        /// Expects exactly two space-separated words, for example "42 en-US", which gives view 42
        /// and the culture en-US. Read errors, bad cultures and malformed text are retried every 25
        /// ms for 21 attempts, about half a second, since the file may still be being written when
        /// Created fires. The result is 0 if no attempt succeeds.
        /// </summary>
        private async Task<int> GetViewId(string path)
        {
            int viewId = 0;
            int retries = 0;
            do
            {
                try
                {
                    string[] parts = File.ReadAllText(path).Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        // The culture is stored and applied even when the id then fails to parse.
                        CurrentLang = parts[1];
                        SetLang();
                        if (int.TryParse(parts[0], out viewId))
                        {
                            return viewId;
                        }
                    }
                }
                catch
                {
                }

                await Task.Delay(25);
                retries++;
            }
            while (retries <= 20);

            return 0;
        }

        /// <summary>
        /// Sets both the thread's culture and its UI culture. It also sets the window's flow
        /// direction, so a right-to-left culture such as "ar-SA" lays the view out mirrored. A null
        /// or unknown name makes CultureInfo throw.
        /// </summary>
        private void SetLang()
        {
            CultureInfo.CurrentCulture = new CultureInfo(CurrentLang);
            CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture;
            FlowDirection = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft
                ? FlowDirection.RightToLeft
                : FlowDirection.LeftToRight;
        }

        private async Task<bool> Prepare()
        {
            try
            {
                // The cache, catalog and container are built only when no cache exists yet. Any
                // exception shuts the application down and returns false.
                if (SYTAREX.Application.CacheData.Cache == null)
                {
                    SYTAREX.Application.CacheData cacheData = new SYTAREX.Application.CacheData();

                    List<SYTAREX.Domain.FieldUnitType> fieldUnitTypes = await new SYTAREX.Application.FieldUnitTypeSAL().GetAll();
                    cacheData.BuildData(fieldUnitTypes);

                    List<SYTAREX.Domain.IOModuleType> ioModuleTypes = await new SYTAREX.Application.IOModuleTypeSAL().GetAll();
                    cacheData.BuildData(ioModuleTypes);

                    List<SYTAREX.Domain.Unit> units = await new SYTAREX.Application.UnitSAL().GetAll();
                    cacheData.BuildData(units);

                    SYTAREX.Application.CacheData.Cache = cacheData;

                    AggregateCatalog catalog = new AggregateCatalog();
                    catalog.Catalogs.Add(new AssemblyCatalog(typeof(System.Waf.Applications.Controller).Assembly));
                    catalog.Catalogs.Add(new AssemblyCatalog(typeof(SYTAREX.UI.Presentation.Views.MainWindowView).Assembly));
                    catalog.Catalogs.Add(new AssemblyCatalog(typeof(SYTAREX.UI.Application.ApplicationController).Assembly));
                    catalog.Catalogs.Add(new AssemblyCatalog(typeof(SYTAREX.Application.Factories.CommProfileFactory).Assembly));
                    catalog.Catalogs.Add(new AssemblyCatalog(typeof(SYTAREX.Application.Validation.ValidationBase).Assembly));
                    catalog.Catalogs.Add(new AssemblyCatalog(typeof(SYTAREX.Application.Services.IEntityTypeService).Assembly));
                    catalog.Catalogs.Add(new AssemblyCatalog(typeof(SYTAREX.Application.CacheData).Assembly));

                    container = new CompositionContainer(catalog);
                    CompositionBatch batch = new CompositionBatch();
                    // The container exports itself and the cache instance so that composed parts
                    // can import them.
                    batch.AddExportedValue(container);
                    container.ComposeExportedValue<SYTAREX.Application.ICacheData>(cacheData);
                    container.Compose(batch);
                }
            }
            catch (Exception)
            {
                System.Windows.Application.Current.Shutdown();
                return false;
            }

            // A new active supervisor is installed as the current user before view models are
            // resolved.
            SYTAREX.Application.UserBL.CurrUser = new SYTAREX.Domain.User();
            SYTAREX.Application.UserBL.CurrUser.Active = true;
            SYTAREX.Application.UserBL.CurrUser.Supervisor = true;

            mainWindowViewModel = container.GetExportedValue<MainWindowViewModel>();
            mainWindowViewModel.Container = container;
            await mainWindowViewModel.BuildFieldUnitsList();
            return true;
        }

        /// <summary>
        /// Returns false without writing when the form has no items to copy. The surface size is
        /// truncated to whole pixels, and the control is resized to it. Element items keep their
        /// entity type and id, buttons get ButtonItemType and their target view, and any other kind
        /// of item is left out.
        /// </summary>
        private bool CreateItemsFile(UserViewForm control, string fileName)
        {
            DesignerCanvas.SerializedList viewItems = control.GetViewItems();
            if (viewItems?.ItemsToCopy == null)
            {
                return false;
            }

            UserViewInfo info = new UserViewInfo();
            info.ViewWidth = (int)control.SurfaceSize.Width;
            info.ViewHeight = (int)control.SurfaceSize.Height;
            control.Width = info.ViewWidth;
            control.Height = info.ViewHeight;

            List<UserViewItem> items = new List<UserViewItem>();
            foreach (BaseUserFormData data in viewItems.ItemsToCopy)
            {
                if (data is BaseElementUserData element)
                {
                    items.Add(new UserViewItem
                    {
                        Left = (int)data.Left,
                        Top = (int)data.Top,
                        Width = (int)data.Width,
                        Height = (int)data.Height,
                        ItemType = (int)element.EntityType,
                        ItemId = element.EntityId
                    });
                }
                else if (data is ButtonUserData button)
                {
                    items.Add(new UserViewItem
                    {
                        Left = (int)button.Left,
                        Top = (int)button.Top,
                        Width = (int)button.Width,
                        Height = (int)button.Height,
                        ItemType = ButtonItemType,
                        ItemId = button.TargetView
                    });
                }
            }

            info.Items = items.ToArray();
            // Produces, for example,
            // {"ViewWidth":800,"ViewHeight":600,"Items":[{"Left":10,"Top":20,...}]}.
            string json = JsonConvert.SerializeObject(info);
            File.WriteAllText(fileName, json);
            return true;
        }

        /// <summary>
        /// Lays the control out at its current Width and Height and renders it at 96 DPI, so the
        /// pixel size equals the size in device-independent units. The PNG bytes are stored as
        /// Base64 text, not as a binary image.
        /// </summary>
        private bool CreateBitmap(UserViewForm control, string fileName)
        {
            control.UpdateLayout();
            double width = control.Width;
            double height = control.Height;
            control.Measure(new Size(width, height));
            control.Arrange(new Rect(new Size(width, height)));

            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)width, (int)height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(control);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            BitmapFrame frame = BitmapFrame.Create(bitmap);
            // A right-to-left render is flipped horizontally with a scale of -1 on X before
            // encoding.
            if (control.FlowDirection == FlowDirection.RightToLeft)
            {
                TransformedBitmap mirrored = new TransformedBitmap();
                mirrored.BeginInit();
                mirrored.Source = frame;
                mirrored.Transform = new ScaleTransform(-1, 1);
                mirrored.EndInit();
                mirrored.Freeze();
                encoder.Frames.Add(BitmapFrame.Create(mirrored));
            }
            else
            {
                encoder.Frames.Add(BitmapFrame.Create(frame));
            }

            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                File.WriteAllText(fileName, Convert.ToBase64String(stream.ToArray()));
            }
            return true;
        }

        /// <summary>
        /// One entry of the items JSON. All coordinates are truncated to whole numbers.
        /// </summary>
        public class UserViewItem
        {
            public int Left { get; set; }

            public int Top { get; set; }

            public int Width { get; set; }

            public int Height { get; set; }

            public int ItemType { get; set; }

            public int ItemId { get; set; }
        }

        /// <summary>
        /// Root object serialized into the ".items" file, with the view's surface size and its
        /// items.
        /// </summary>
        public class UserViewInfo
        {
            public int ViewWidth { get; set; }

            public int ViewHeight { get; set; }

            public UserViewItem[] Items { get; set; }
        }
    }
}
