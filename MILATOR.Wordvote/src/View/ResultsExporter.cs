using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.View
{
	/// <summary>
	/// Coordinates the various pages and export formats that comprise the functionality to create an Excel file 
	/// containing a worksheet for each quiz item, where the vote totals are calculated by formulas.
	/// </summary>
	public class ResultsExporter
	{
		/// <summary>
		/// Shared by all exporters; the order here is the order passed to the choice page.
		/// </summary>
		private static readonly ExportFormat[] exportFormats = new ExportFormat[] {
			new ExcelExportFormat(),
			new ClipboardLogExportFormat(),
			new CsvLogExportFormat(),
			new ClipboardSummaryExportFormat(), 
			new CsvSummaryExportFormat()
		};

		/// <summary>
		/// Static, so it outlives this exporter; it is set only once a format has been chosen and
		/// its progress page shown.
		/// </summary>
		private static ExportFormat lastFormatChosen = null;

		// properties

		/// <summary>
		/// must be set for this class to work
		/// </summary>
		public Frame Frame { get; set; }

		/// <summary>
		/// return event to indicate whether the user cancelled or completed the export
		/// </summary>
		public ReturnEventHandler<bool> Return;
		private ExportFormat chosenFormat;
		/// <summary>
		/// get/set the actual chosen export format -- used by the question index selection page to
		/// prompt the question type
		/// </summary>
		private ExportChoicePage exportChoice;

		// methods

		private void InvokeReturn(bool result)
		{
			// use a single place to invoke the return event handler
			Return(this, new ReturnEventArgs<bool>(result));
		}

		public int DefaultQuestionIndex { get; set; }

		public void Export()
		{
			// Export navigates the frame at once, so a missing frame must fail before any page is
			// built.
			if (Frame == null)
			{
				throw new InvalidOperationException("Frame property must be set for excel import");
			}
			exportChoice = new ExportChoicePage(exportFormats);
			Frame.Navigate(exportChoice);
			// The handler is attached after Navigate, which is fine because Return is raised only
			// by user action on the page.
			exportChoice.Return = delegate(Object sender, ReturnEventArgs<bool> e)
			{
				if (!e.Result)
				{
					// user cancelled from export choice page
					InvokeReturn(false);
				}
				else
				{
					// A fresh ProgressBarPage is given to the chosen format on every export,
					// replacing any page from an earlier run.
					chosenFormat = exportChoice.ChosenFormat;
					Mouse.OverrideCursor = Cursors.Wait;

					chosenFormat.ProgressBar = new ProgressBarPage();
					Frame.Navigate(chosenFormat.ProgressBar);
					lastFormatChosen = chosenFormat;
					chosenFormat.ProgressBar.Redraw();  // needed in case ProgressBar constructor failed to render the page -- observed on some computers
					// A null QuestionIndex means the whole quiz; otherwise the question number
					// passed is one-based, so index 0 is exported as question 1.
					if (!exportChoice.QuestionIndex.HasValue)
					{
						// export all
						chosenFormat.Export(WordvoteApp.TheFactory.TheQuiz);
					}
					else
					{
						// export just the specific question requested
						chosenFormat.Export(WordvoteApp.TheFactory.TheQuiz.Items[exportChoice.QuestionIndex.Value], exportChoice.QuestionIndex.Value + 1);
					}
					// The wait cursor is cleared only on this path; if Export throws, it stays set
					// and Return is not raised.
					Mouse.OverrideCursor = null;
					InvokeReturn(true);
				}
			};
		}
	}
}
