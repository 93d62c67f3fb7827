/*
 * Shows and edits the application settings, then hides rather than closes the window. The
 * constructor copies SettingsManager values into the controls. Close copies them back again, so
 * unsaved edits are dropped, while Done writes the controls to SettingsManager and asks for a
 * restart when the language changed. Click handlers keep the three language boxes exclusive.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
	public partial class SettingsWindow : Window
	{
		public SettingsWindow()
		{
			InitializeComponent();
			// Any left-button press on the window drags it.
			MouseDown += (sender, e) =>
			{
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					DragMove();
				}
			};
			CloseButton.Click += (sender, e) =>
			{
				// Reloads the saved values so the next Show starts from them rather than from the
				// abandoned edits.
				InterferenceJump.IsChecked = SettingsManager.InterferenceJump;
				RadioChannel.Value = SettingsManager.RadioChannel;
				// A LocaleId of 0 is shown as English, matching the Done handler.
				EnglishLanguage.IsChecked = SettingsManager.LocaleId == 2057 || SettingsManager.LocaleId == 0;
				RussianLanguage.IsChecked = SettingsManager.LocaleId == 1049;
				LatvianLanguage.IsChecked = SettingsManager.LocaleId == 1062;
				Hide();
			};
			DoneButton.Click += (sender, e) =>
			{
				// SAVE CHANGES
				SettingsManager.InterferenceJump = InterferenceJump.IsChecked.Value;
				SettingsManager.RadioChannel = RadioChannel.Value;
				// The prompt is shown only when the locale actually changed; picking the current
				// language again gives no prompt.
				// A LocaleId of 0 is shown as English, so ticking English again changes nothing.
				int oldLocale = SettingsManager.LocaleId == 0 ? 2057 : SettingsManager.LocaleId;
				// If no language box is checked, LocaleId keeps its old value and no prompt
				// follows.
				if (EnglishLanguage.IsChecked == true) { SettingsManager.LocaleId = 2057; }
				if (RussianLanguage.IsChecked == true) { SettingsManager.LocaleId = 1049; }
				if (LatvianLanguage.IsChecked == true) { SettingsManager.LocaleId = 1062; }
				if (oldLocale != SettingsManager.LocaleId)
				{
					WordvoteApp.TheWindowManager.PromptBox(MILATOR.Wordvote.Properties.Resources.MessageLanguageRestartTitle,
						MILATOR.Wordvote.Properties.Resources.MessageLanguageRestartBody, PromptTypeEnum.Ok);
				}
				Hide();
			};
			// Each language handler sets all three boxes, so exactly one is checked after any
			// click.
			EnglishLanguage.Click += (sender, e) => 
			{
				EnglishLanguage.IsChecked = true;
				RussianLanguage.IsChecked = false;
				LatvianLanguage.IsChecked = false;
			};
			RussianLanguage.Click += (sender, e) =>
			{
				EnglishLanguage.IsChecked = false;
				RussianLanguage.IsChecked = true;
				LatvianLanguage.IsChecked = false;
			};
			LatvianLanguage.Click += (sender, e) =>
			{
				EnglishLanguage.IsChecked = false;
				RussianLanguage.IsChecked = false;
				LatvianLanguage.IsChecked = true;
			};
			// The settings are read last, after the controls exist and the handlers are wired.
			VersionText.Text = WordvoteApp.ApplicationVersion;

			InterferenceJump.IsChecked = SettingsManager.InterferenceJump;
			RadioChannel.Value = SettingsManager.RadioChannel;
			EnglishLanguage.IsChecked = SettingsManager.LocaleId == 2057 || SettingsManager.LocaleId == 0;
			RussianLanguage.IsChecked = SettingsManager.LocaleId == 1049;
			LatvianLanguage.IsChecked = SettingsManager.LocaleId == 1062;
		}
	}
}
