/*
 * Wires focus and click handling for a search bar made of a text box, next and previous buttons
 * and an options popup. The popup opens from the options button, with the case-sensitive item set
 * as its focused element, and closes when the button is clicked again, when the text box or either
 * button gets focus, or when focus leaves for an element outside the control. Each time the
 * control becomes visible, focus moves to the text box, and tooltips and menu headers are filled
 * from localized strings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYTAREX.UI.Controls
{
	/// <summary>
	/// Interaction logic for SearchToolBar.xaml
	/// </summary>
	public partial class SearchToolBar : UserControl
	{
		public SearchToolBar()
		{
			this.InitializeComponent();
			this.IsVisibleChanged += this.SearchToolBar_IsVisibleChanged;
			this.OptionsMenu.Click += this.OptionsMenu_Click;
			this.LostFocus += this.SearchToolBar_LostFocus;
			this.SearchTextBox.GotFocus += this.SearchTextBox_GotFocus; ;
			this.NextButton.GotFocus += this.NextButton_GotFocus; ;
			this.PreviousButton.GotFocus += this.PreviousButton_GotFocus; ;
			this.OptionPopup.LostFocus += this.OptionPopup_LostFocus;
			this.OptionPopup.Focusable = true;
			this.Translate();
		}

		private void OptionPopup_LostFocus(object sender, RoutedEventArgs e)
		{
		}

		private void PreviousButton_GotFocus(object sender, RoutedEventArgs e)
		{
			this.HideOptionMenu();
		}

		private void NextButton_GotFocus(object sender, RoutedEventArgs e)
		{
			this.HideOptionMenu();
		}

		private void SearchTextBox_GotFocus(object sender, RoutedEventArgs e)
		{
			this.HideOptionMenu();
		}

		private void HideOptionMenu()
		{
			this.OptionPopup.IsOpen = false;
		}


		/// <summary>
		/// Walks up the logical parents of the element now holding keyboard focus, and leaves the
		/// popup open if any step has the popup or this control as its parent. If nothing is
		/// focused, or the chain reaches a parent that is not a FrameworkElement, the popup is
		/// closed.
		/// </summary>
		private void SearchToolBar_LostFocus(object sender, RoutedEventArgs e)
		{
			var element = Keyboard.FocusedElement as FrameworkElement;

			while (element != null)
			{
				if (element.Parent == this.OptionPopup)
				{
					return;
				}

				if (element.Parent == this)
				{
					return;
				}
				element = element.Parent as FrameworkElement;
			}
			this.HideOptionMenu();
		}

		private void OptionsMenu_Click(object sender, RoutedEventArgs e)
		{
			if (this.OptionPopup.IsOpen)
			{
				this.HideOptionMenu();
			}
			else
			{
				this.OptionPopup.IsOpen = true;
				// Sets the case-sensitive item as the popup's logically focused element rather
				// than calling Focus on it directly.
				FocusManager.SetFocusedElement(this.OptionPopup, this.IsCaseSensitiveMenuItem);
			}
		}

		private void SearchToolBar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (this.IsVisible)
			{
				// Focus is queued at Background priority so it runs after the visibility change
				// has been processed, when the text box can accept focus.
				this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
				{
					this.SearchTextBox.Focus();
				}));
			}
		}

		private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			var text = (sender as TextBox).Text;
			// The placeholder image shows only while the text is null or empty; Hidden keeps its
			// layout slot, so the bar does not resize as typing starts.
			this.NoSearchImage.Visibility = string.IsNullOrEmpty(text) ? Visibility.Visible : Visibility.Hidden;
		}

		/// <summary>
		/// Can be called again later to reapply the current strings to the tooltips and menu
		/// headers.
		/// </summary>
		public void Translate()
		{
			this.NextButton.ToolTip = SYTAREX.Resources.SytarexDictionary.SearchNext;
			this.PreviousButton.ToolTip = SYTAREX.Resources.SytarexDictionary.SearchPrevious;
			this.OptionsMenu.ToolTip = SYTAREX.Resources.SytarexDictionary.Options;
			this.IsCaseSensitiveMenuItem.Header = SYTAREX.Resources.SytarexDictionary.CaseSensitive;
			this.IsWholeWordMenuItem.Header = SYTAREX.Resources.SytarexDictionary.WholeWord;

			this.IsCaseSensitiveMenuItem.Header = SYTAREX.Resources.SytarexDictionary.CaseSensitive;
			this.IsWholeWordMenuItem.Header = SYTAREX.Resources.SytarexDictionary.WholeWord;
		}
	}
}
