/*
 * Provides context help for the WPF application from a compiled HTML help (.chm) file, shown
 * through the Windows Forms help viewer. The static constructor binds ApplicationCommands.Help on
 * every FrameworkElement. Executed then finds a topic through the Topic attached property by
 * walking the visual tree. It resolves the file with GetHelpFileName and opens the viewer at that
 * topic. GetHelpFileName searches culture-specific folders and records each file it finds in a
 * static culture-to-temp-copy map, and the finalizer deletes those copies. FileName and
 * NeedInstallHelpText must be set before help is requested, and OpenIndex and OpenSearch share the
 * same lookup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Windows.Interop;
using SYTAREX.Common;
using MessageBox = System.Windows.MessageBox;
using MessageBoxOptions = System.Windows.MessageBoxOptions;

namespace SYTAREX.Application
{
    public class Help : IDisposable
    {
		/// <summary>
		/// Created once by the static constructor. Stop disposes it and sets it to null, which
		/// drops the last reference so the finalizer that deletes the temp help copies can run.
		/// </summary>
		public static Help Instance { get; private set; }

		/// <summary>
		/// Executed reads Topic through FindTopic. The file it opens comes from the static
		/// FileName, not from the Filename property.
		/// </summary>
		public static readonly DependencyProperty FilenameProperty = DependencyProperty.RegisterAttached("Filename", typeof(string), typeof(Help));
		public static readonly DependencyProperty TopicProperty = DependencyProperty.RegisterAttached("Topic", typeof(string), typeof(Help));

		/// <summary>
		/// Initializes static members of the <see cref="Help"/> class.
		/// </summary>
		static Help()
		{
			Instance = new Help();
			// A class binding on FrameworkElement routes the Help command from any element in the
			// application (F1 by default) to Executed and CanExecute here, so no window needs its
			// own binding.
			CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(ApplicationCommands.Help, Executed, CanExecute));
		}

		public static void Stop()
		{
			// A second call does nothing because Instance is already null.
			if (Instance != null)
			{
				Instance.Dispose();
				Instance = null;
			}
		}

		/// <summary>
		/// The key is a culture name, or the empty string for the file at a root folder; the value
		/// is the temp copy made by GetTempHelpFile. Once a culture is cached, GetHelpFileName
		/// returns that copy without searching the disk again.
		/// </summary>
		static Dictionary<string, string> mapCultureToHelpFile = new Dictionary<string, string>();

		~Help()
		{
			try
			{
				// Deletes each temp copy created in this process. Any error is swallowed so the
				// finalizer never throws.
				foreach (string cultureCode in mapCultureToHelpFile.Keys)
				{
					if (File.Exists(mapCultureToHelpFile[cultureCode]))
					{
						File.Delete(mapCultureToHelpFile[cultureCode]);
					}
				}
			}
			catch (Exception) { }
		}

        static Window mainWindow = null;
        /// <summary>
        /// Owner for the message boxes and the help viewer. While nothing has been assigned it
        /// falls back to the current WPF Application's main window, and it returns null if neither
        /// exists.
        /// </summary>
        public static Window MainWindow
        {
            get
            {
                if (mainWindow == null && System.Windows.Application.Current != null)
                {
                    return System.Windows.Application.Current.MainWindow;
                }
                return mainWindow;
            }
            set
            {
                mainWindow = value;
            }
        }

		/// <summary>
		/// Bare file name of the .chm. GetHelpFileName combines it with each candidate folder and
		/// returns it unchanged when no folder holds the file.
		/// </summary>
		public static string FileName { get; set; }

		/// <summary>
		/// Warning text shown when no help path resolves or the resolved file does not exist.
		/// </summary>
		public static string NeedInstallHelpText { get; set; }

		/// <summary>
		/// Sets the filename.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="value">The value.</param>
		public static void SetFilename(UIElement element, string value)
		{
			element.SetValue(FilenameProperty, value);
		}

        /// <summary>
        /// Gets the filename.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static string GetFilename(UIElement element)
		{
			return (string)element.GetValue(FilenameProperty);
		}

        /// <summary>
        /// Gets the topic.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <returns></returns>
        public static string GetTopic(DependencyObject d)
		{
			return (string)d.GetValue(TopicProperty);
		}

        /// <summary>
        /// Sets the topic.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="value">The value.</param>
        public static void SetTopic(DependencyObject d, string value)
		{
			d.SetValue(TopicProperty, value);
		}

		// This executes when the CommandBinding attached to FrameworkElement captures
		// the event: help can execute when a help file name is available.
		private static void CanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			// CanExecute is left false otherwise. Because GetHelpFileName falls back to FileName,
			// this check passes whenever FileName is non-empty, even if the file is missing;
			// Executed then shows NeedInstallHelpText. The call can also copy the help file to
			// temp the first time a culture is found.
			if (!String.IsNullOrEmpty(Help.GetHelpFileName()))
			{
				args.CanExecute = true;
			}	
		}

		// This executes when the CommandBinding attached to FrameworkElement captures
		// the event.
		private static void Executed(object sender, ExecutedRoutedEventArgs args)
		{
            // OriginalSource is the element that raised the command, so the topic search starts
            // where the command was raised.
            string chmTopic = Help.FindTopic(args.OriginalSource as DependencyObject);

			string chmFile = Help.GetHelpFileName();
			MessageBoxOptions mbOptions = MessageBoxOptions.None;

			// Right-to-left UI cultures get RtlReading so the warning text lays out correctly.
			// OpenIndex and OpenSearch repeat the same check.
			if (Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
			{
				mbOptions = MessageBoxOptions.RtlReading;
			}
			if (String.IsNullOrWhiteSpace(chmFile))
            {
				MessageBox.Show(Help.MainWindow, Help.NeedInstallHelpText, "SYTAREX Help file", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, mbOptions);
				return;
			}

			// An empty name and a missing file both lead to the same warning, and no viewer is
			// opened.
			if (!File.Exists(chmFile))
            {
				MessageBox.Show(Help.MainWindow, Help.NeedInstallHelpText, "SYTAREX Help file", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, mbOptions);
				return;
            }

			if (!String.IsNullOrEmpty (chmTopic))
			{
				// A '#' separates page and anchor, so 'setup#step2' becomes 'setup.htm#step2'.
				// With more than one '#' only the first two parts are kept: 'a#b#c' becomes
				// 'a.htm#b'. Without a '#', 'setup' becomes 'setup.htm' while 'setup.html' stays
				// as it is.
				string[] t = chmTopic.Split(new char[]{'#'});
				if (t.Length > 1)
				{
					chmTopic = t[0] + ".htm#" + t[1];
				}
				else
				{
                    if(!chmTopic.EndsWith(".htm") && !chmTopic.EndsWith(".html"))
                    {
                        chmTopic += ".htm";
                    }
				}

                // Viewer errors are reported in a message box instead of escaping the routed
                // command handler.
                try
                {
                    Control tmp = GetOwner();
                    System.Windows.Forms.Help.ShowHelp(tmp, chmFile, HelpNavigator.Topic, chmTopic);
                }
                catch (Exception e)
                {
                    MessageBox.Show(Help.MainWindow, e.Message, "SYTAREX Help file", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
			} else
			{
                // No topic was found on the element, its ancestors or its descendants, so the file
                // opens at its default page.
                try
                {
                    Control tmp = GetOwner();
                    System.Windows.Forms.Help.ShowHelp(tmp, chmFile);
                }
                catch (Exception e)
                {
                    MessageBox.Show(Help.MainWindow, e.Message, "SYTAREX Help file", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
			}
		}

		// Obtains the Help topic for the specified UIElement.
		// It first checks if the Topic attached property is set, if it's not it then checks its parent
		// and so on trying to obtain the topic.
		private static string FindTopic(DependencyObject sender)
		{
			// try to find the topic in the parents
			string topic = FindParentTopic(sender);

			if (!String.IsNullOrWhiteSpace(topic))
            {
				return topic;
            }

			//Try to find the topic int the children
			topic = FindChildTopic(sender);
			// Reached only when no ancestor has a topic. The descendants are searched depth-first,
			// so the first topic in child order wins. A null result makes Executed open the file
			// without a topic.
			return topic;
		}

		private static string FindParentTopic(DependencyObject sender)
		{
			if (sender != null)
			{
				// The nearest ancestor wins: the walk returns at the first element with a
				// non-empty Topic, and returns null once GetParent runs past the visual root.
				string topic = GetTopic(sender);
				if (!String.IsNullOrEmpty(topic))
					return topic; // We found a topic, stop here
				else
					// Didn't find a topic, look into the parent:

					return FindParentTopic(VisualTreeHelper.GetParent(sender));
			}
			return null; // No topic anywhere here...
		}

		private static string FindChildTopic(DependencyObject sender)
		{
			if (sender != null)
			{
				string topic = GetTopic(sender);
				if (!String.IsNullOrEmpty(topic))
					return topic; // We found a topic, stop here

				//Try to find the topic int the children
				for (int i = 0; i < VisualTreeHelper.GetChildrenCount(sender); i++)
				{
					// Preorder depth-first search: a child's whole subtree is searched before its
					// next sibling.
					DependencyObject child = VisualTreeHelper.GetChild(sender, i);
					if (child != null)
					{
						topic = FindChildTopic(child);
						if (!String.IsNullOrEmpty(topic))
							return topic;
					}
				}
			}
			return null; // No topic anywhere here...
		}

		public static void OpenIndex()
		{
			// Opens the table of contents after the same RTL and file checks as Executed. Unlike
			// Executed, errors thrown by the viewer are not caught here.
			MessageBoxOptions mbOptions = MessageBoxOptions.None;

			if (Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
			{
				mbOptions = MessageBoxOptions.RtlReading;
			}
			string chmFile = Help.GetHelpFileName();
			if (String.IsNullOrWhiteSpace(chmFile))
            {
				MessageBox.Show(Help.MainWindow, Help.NeedInstallHelpText, "SYTAREX Help file", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, mbOptions);
				return;
			}

			if (!File.Exists(chmFile))
            {
				MessageBox.Show(Help.MainWindow, Help.NeedInstallHelpText, "SYTAREX Help file", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, mbOptions);
				return;
            }

            Control tmp = GetOwner();
            System.Windows.Forms.Help.ShowHelp(tmp, chmFile, HelpNavigator.TableOfContents);
		}

		public static void OpenSearch()
		{
			// Same as OpenIndex, but opens the viewer's Find page with an empty query.
			MessageBoxOptions mbOptions = MessageBoxOptions.None;

			if (Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
			{
				mbOptions = MessageBoxOptions.RtlReading;
			}
			string chmFile = Help.GetHelpFileName();
			if (String.IsNullOrWhiteSpace(chmFile))
            {
				MessageBox.Show(Help.MainWindow, Help.NeedInstallHelpText, "SYTAREX Help file", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, mbOptions);
				return;
			}

			if (!File.Exists(chmFile))
            {
				MessageBox.Show(Help.MainWindow, Help.NeedInstallHelpText, "SYTAREX Help file", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, mbOptions);
				return;
            }

            Control tmp = GetOwner();
            System.Windows.Forms.Help.ShowHelp(tmp, chmFile, HelpNavigator.Find, "");
		}


		public void Dispose()
		{
		}

        /// <summary>
        /// Wraps the WPF main window's handle for the Windows Forms help API. Control.FromHandle
        /// yields null when the handle does not belong to a Windows Forms control. Any exception,
        /// or having no main window, also gives null, so ShowHelp is then called without a parent.
        /// </summary>
        private static Control GetOwner()
        {
			try
			{
				if (Help.MainWindow != null)
				{
					WindowInteropHelper t = new WindowInteropHelper(Help.MainWindow);
					return Control.FromHandle(t.Handle);
				}
			}
			catch (Exception)
			{
			}
			return null;

        }
		
		/// <summary>
		/// Tries two roots in order: the ICCPROHELP folder under the application data folder, then
		/// the entry assembly's folder. In each root the candidates are &lt;culture&gt;\FileName,
		/// &lt;parent culture&gt;\FileName, FileName at the root, then en and en-US subfolders; for
		/// UI culture de-DE that means de-DE before de. The first existing file is copied to temp
		/// and cached under its culture key. That first call returns the original path, and later
		/// calls return the cached copy.
		/// </summary>
		internal static string GetHelpFileName()
        {
			try
			{
				string par1 = CommonApplicationParameters.GetApplicationDataFolder();
				par1 = System.IO.Path.Combine(par1, "ICCPROHELP");

                // Each step checks the cache by culture key before touching the disk. The cache
                // does not record which root a copy came from, so a key cached from the first root
                // is also returned during the second.
                string cultureCode = Thread.CurrentThread.CurrentUICulture.Name;
                if (mapCultureToHelpFile.ContainsKey (cultureCode))
                {
                    return mapCultureToHelpFile[cultureCode];
                }

				string path = System.IO.Path.Combine(par1, cultureCode);
				path = System.IO.Path.Combine(path, Help.FileName);
				if (File.Exists(path))
				{
					string tmpFile = Help.GetTempHelpFile (path);
					mapCultureToHelpFile.Add (cultureCode, tmpFile);
					return path;
				}

				// look for parent culture
				if (Thread.CurrentThread.CurrentUICulture.Parent != null)
				{
					// The parent of a specific culture such as de-DE is the neutral de, so a
					// regional UI culture can use a language-level help file.
					cultureCode = Thread.CurrentThread.CurrentUICulture.Parent.Name;
                    if (mapCultureToHelpFile.ContainsKey(cultureCode))
                    {
                        return mapCultureToHelpFile[cultureCode];
                    }

					path = System.IO.Path.Combine(par1, cultureCode);
					path = System.IO.Path.Combine(path, Help.FileName);
					if (File.Exists(path))
					{
						string tmpFile = Help.GetTempHelpFile (path);
						mapCultureToHelpFile.Add (cultureCode, tmpFile);
						return path;
					}
				}

				//default
                if (mapCultureToHelpFile.ContainsKey(String.Empty))
                {
                    // The empty key stands for the file placed directly in the root folder.
                    return mapCultureToHelpFile[String.Empty];
                }

				path = System.IO.Path.Combine(par1, Help.FileName);
				if (File.Exists(path))
				{
					string tmpFile = Help.GetTempHelpFile (path);
					mapCultureToHelpFile.Add (String.Empty, tmpFile);
					return path;
				}

                // Culture en

				path = System.IO.Path.Combine(par1, string.Format("en\\{0}", Help.FileName));

                if (mapCultureToHelpFile.ContainsKey("en"))
                {
                    return mapCultureToHelpFile["en"];
                }

                if (File.Exists(path))
                {
					string tmpFile = Help.GetTempHelpFile (path);
					mapCultureToHelpFile.Add ("en", tmpFile);
                    return path;
                }

                // Culture en-US

                if (mapCultureToHelpFile.ContainsKey("en-US"))
                {
                    return mapCultureToHelpFile["en-US"];
                }

                path = System.IO.Path.Combine(par1, string.Format("en-US\\\\{0}", Help.FileName));
                if (File.Exists(path))
                {
					string tmpFile = Help.GetTempHelpFile (path);
					mapCultureToHelpFile.Add ("en-US", tmpFile);
                    return path;
                }
            }
            catch (Exception)
            {
            }

            // Try in path locations

            try
            {
                // Second root, used when the application data folder has no match or its lookup
                // threw. It is the folder of the entry assembly, searched in the same order with
                // the same cache keys.
                string par1 = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);

                string cultureCode = Thread.CurrentThread.CurrentUICulture.Name;
                if (mapCultureToHelpFile.ContainsKey (cultureCode))
                {
                    return mapCultureToHelpFile[cultureCode];
                }

                string path = System.IO.Path.Combine(par1, cultureCode);
                path = System.IO.Path.Combine(path, Help.FileName);
                if (File.Exists(path))
                {
                    string tmpFile = Help.GetTempHelpFile (path);
                    mapCultureToHelpFile.Add(cultureCode, tmpFile);
                    return path;
                }

                // look for parent culture
                if (Thread.CurrentThread.CurrentUICulture.Parent != null)
                {
                    cultureCode = Thread.CurrentThread.CurrentUICulture.Parent.Name;
                    if (mapCultureToHelpFile.ContainsKey(cultureCode))
                    {
                        return mapCultureToHelpFile[cultureCode];
                    }

                    path = System.IO.Path.Combine(par1, cultureCode);
                    path = System.IO.Path.Combine(path, Help.FileName);
                    if (File.Exists(path))
                    {
                        string tmpFile = Help.GetTempHelpFile (path);
                        mapCultureToHelpFile.Add(cultureCode, tmpFile);
                        return path;
                    }
                }

                //default
                if (mapCultureToHelpFile.ContainsKey(String.Empty))
                {
                    return mapCultureToHelpFile[String.Empty];
                }

                path = System.IO.Path.Combine(par1, Help.FileName);
                if (File.Exists(path))
                {
                    string tmpFile = Help.GetTempHelpFile (path);
                    mapCultureToHelpFile.Add(String.Empty, tmpFile);
                    return path;
                }

                // Culture en

                path = System.IO.Path.Combine(par1, string.Format("en\\{0}", Help.FileName));

                if (mapCultureToHelpFile.ContainsKey("en"))
                {
                    return mapCultureToHelpFile["en"];
                }

                if (File.Exists(path))
                {
                    string tmpFile = Help.GetTempHelpFile (path);
                    mapCultureToHelpFile.Add("en", tmpFile);
                    return path;
                }

                // Culture en-US

                if (mapCultureToHelpFile.ContainsKey("en-US"))
                {
                    return mapCultureToHelpFile["en-US"];
                }

                path = System.IO.Path.Combine(par1, string.Format("en-US\\\\{0}", Help.FileName));
                if (File.Exists(path))
                {
                    string tmpFile = Help.GetTempHelpFile (path);
                    mapCultureToHelpFile.Add("en-US", tmpFile);
                    return path;
                }

				// Nothing was found in either root, so the bare FileName is returned. File.Exists
				// in the callers then resolves it against the current directory.
				return Help.FileName;
            }
            catch (Exception)
            {
            }

            return Help.FileName;
        }

        static string GetTempHelpFile(string chmPath)
        {
            // Hack!
            // Workaround for Microsoft bug where opening a file in another process
            // would close the current Help file opened.  (this is a reference count issue)

            string tmpPath = Path.GetTempFileName() + ".chm";
            // Each call yields a new path, so every cached culture has its own copy; the finalizer
            // deletes these copies.
            File.Copy (chmPath, tmpPath, true);
            return tmpPath;
        }
	}
}
