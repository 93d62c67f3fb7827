/*
 * A dialog page where the user picks what to export (the whole quiz or one question), an export
 * format and an export mode, from the ExportFormat objects passed in. The three lists cascade:
 * changing the question rebuilds the formats allowed for a quiz or an item, and changing the
 * format rebuilds its modes. On OK the page looks up the ExportFormat matching the selected format
 * and mode, stores it with the question index, and returns true. Cancel, or no match, returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
    internal partial class ExportChoicePage : PageReturn<bool>
    {
        private ExportFormat[] exportFormats;
        /// <summary>
        /// Parallel to Formats.Items: entry i is the format shown at list position i, so selection
        /// indexes map straight back to enum values. availableModes pairs with Modes in the same
        /// way.
        /// </summary>
        private List<ExportFormatEnum> availableFormats = new List<ExportFormatEnum>();
        private List<ExportModeEnum> availableModes = new List<ExportModeEnum>();

        /// <summary>
        /// An empty array is rejected as well as a null one.
        /// </summary>
        public ExportChoicePage(ExportFormat[] exportFormats)
        {
            this.exportFormats = exportFormats;
            if(exportFormats == null || exportFormats.Length == 0)
                throw new ArgumentNullException();

            InitializeComponent();

            // These calls run before the change handlers are attached, so each list is filled
            // explicitly here once.
            CompileQuestions();
            CompileFormats();
            CompileModes();

            // question changed - recompile formats
            this.Questions.SelectionChanged += (object sender, SelectionChangedEventArgs e) => { CompileFormats(); };
            // format changed - recompile modes
            this.Formats.SelectionChanged += (object sender, SelectionChangedEventArgs e) => { CompileModes(); };

            // ok - select export format
            this.OkButton.Click += (object sender, RoutedEventArgs e) =>
            {
                // establish selected item (or quiz)
                if (Questions.SelectedIndex >= 1)
                    this.QuestionIndex = Questions.SelectedIndex - 1;
                else
                    this.QuestionIndex = null;
                
                // Position 0 is "All questions", so list position n maps to quiz item n-1:
                // position 3 gives QuestionIndex 2, and position 0 gives null.
                ExportFormatEnum selectedFormat;
                ExportModeEnum selectedMode;
                if (Formats.SelectedIndex < 0 || Modes.SelectedIndex < 0)
                {
                    InvokeReturn(false);
                    return;
                }
                selectedFormat = availableFormats[Formats.SelectedIndex];
                selectedMode = availableModes[Modes.SelectedIndex];
                // The first ExportFormat with both the chosen format and the chosen mode is used.
                foreach (ExportFormat exportFormat in exportFormats)
                {
                    if (exportFormat.Mode == selectedMode && exportFormat.Format == selectedFormat)
                    {
                        this.ChosenFormat = exportFormat;
                        InvokeReturn(true);
                        return;
                    }
                }
                InvokeReturn(false);
            };

            // cancel - cancel
            this.CancelButton.Click += (object sender, RoutedEventArgs e) => { InvokeReturn(false); };
        }

        public ExportFormat ChosenFormat { get; private set; }
        public int? QuestionIndex { get; private set; }

        /// <summary>
        /// Rebuilds the question list from the current quiz, numbering items from 1, and selects
        /// the whole quiz.
        /// </summary>
        private void CompileQuestions()
        {
            string item = "All questions";
            Questions.Items.Clear();
            Questions.Items.Add(item);
            QuizGroup quiz = WordvoteApp.TheFactory.TheQuiz;
            for (int itemIndex = 0; itemIndex < quiz.Items.Count; itemIndex++)
            {
                item = (itemIndex + 1).ToString() + " - " + quiz.Items[itemIndex].Question;
                Questions.Items.Add(item);
            }
            Questions.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists each format once, keeping only those that can export the current selection, then
        /// selects the first.
        /// </summary>
        private void CompileFormats()
        {
            if (Questions.SelectedIndex == -1)
                return;
            Formats.Items.Clear();
            availableFormats.Clear();
            foreach (ExportFormat exportFormat in exportFormats)
            {
                // Position 0 needs CanExportQuiz, and any later position needs CanExportItem.
                if ((Questions.SelectedIndex == 0 && exportFormat.CanExportQuiz) || (exportFormat.CanExportItem && Questions.SelectedIndex > 0))
                {
                    if (!availableFormats.Contains(exportFormat.Format))
                    {
                        availableFormats.Add(exportFormat.Format);
                        Formats.Items.Add(ExportFormat.GetExportFormatTitle(exportFormat.Format));
                    }
                }
            }
            Formats.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists the modes offered for the selected format under the same quiz-or-item filter. The
        /// early return also covers the moment Formats has been cleared and has no selection.
        /// </summary>
        private void CompileModes()
        {
            if (Formats.SelectedIndex == -1 || Questions.SelectedIndex == -1)
                return;
            ExportFormatEnum format = availableFormats[Formats.SelectedIndex];
            Modes.Items.Clear();
            availableModes.Clear();
            foreach (ExportFormat exportFormat in exportFormats)
            {
                if ((Questions.SelectedIndex == 0 && exportFormat.CanExportQuiz) || (exportFormat.CanExportItem && Questions.SelectedIndex > 0))
                {
                    if (exportFormat.Format == format && !availableModes.Contains(exportFormat.Mode))
                    {
                        availableModes.Add(exportFormat.Mode);
                        Modes.Items.Add(ExportFormat.GetExportModeTitle(exportFormat.Mode));
                    }
                }
            }
            Modes.SelectedIndex = 0;
        }
    }
}
