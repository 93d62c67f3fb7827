/*
 * Shows a yes/no prompt, with an optional cancel choice, and stores the user's answer in
 * PromptReturn before closing. Answers come from the buttons or from the Y, N, C and Escape keys.
 * C and Escape are ignored unless cancel is enabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MILATOR.Wordvote.View
{
	public partial class YesNoWindow : Window
	{
		public YesNoWindow(string titleText, string bodyText, bool useCancel)
		{
			InitializeComponent();

			TitleText.Text = titleText;
			BodyText.Text = bodyText;
			CancelButton.Visibility = useCancel ? Visibility.Visible : Visibility.Collapsed;

			// Holding the left button anywhere on the window drags it.
			MouseDown += (sender, e) =>
			{
				if (e.LeftButton == MouseButtonState.Pressed)
					DragMove();
			};

			YesButton.Click += (sender, e) =>
			{
				PromptReturn = PromptReturnEnum.Yes;
				Close();
			};

			NoButton.Click += (sender, e) =>
			{
				PromptReturn = PromptReturnEnum.No;
				Close();
			};

			if (useCancel)
			{
				CancelButton.Click += (sender, e) =>
				{
					PromptReturn = PromptReturnEnum.Cancel;
					Close();
				};
			}

			// Keys are handled on release. Any other key returns before Close, so the window stays
			// open.
			KeyUp += (sender, e) =>
			{
				switch (e.Key)
				{
					case Key.Y:
						PromptReturn = PromptReturnEnum.Yes;
						break;

					case Key.N:
						PromptReturn = PromptReturnEnum.No;
						break;

					case Key.C:
						if (!useCancel)
							return;
						PromptReturn = PromptReturnEnum.Cancel;
						break;

					case Key.Escape:
						if (!useCancel)
							return;
						PromptReturn = PromptReturnEnum.Cancel;
						break;

					default:
						return;
				}

				Close();
			};
		}

		/// <summary>
		/// This keeps its default value if the window is closed in some way other than these
		/// buttons or keys.
		/// </summary>
		public PromptReturnEnum PromptReturn { get; private set; }
	}
}
