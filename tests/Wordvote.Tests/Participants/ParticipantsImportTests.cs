using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ClosedXML.Excel;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.View;
using Xunit;

namespace MILATOR.Tests.Participants
{
    /// <summary>
    /// The importer's file readers and its register import. The dialog, the preview page (where the
    /// header row is found and the columns mapped) and the prompts are WPF, which Mono lacks: the
    /// tests set what the page sets and check that each reader goes on to the page.
    /// </summary>
    [Collection("WordvoteApp")]
    public class ParticipantsImportTests
    {
        const string ClassList = "Class 7B\nForename,Surname,ID\nAnn,Lee,101\n\nBen,Okafor,102\n";

        static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// The call ends on a WPF page or prompt: Mono cannot load it, or (once it has failed to) the
        /// window manager that shows prompts is not made.
        /// </summary>
        static void RunsUpToWpf(Action call)
        {
            var e = Assert.ThrowsAny<Exception>(call);
            Assert.True(e is NullReferenceException || e.Message.Contains("PresentationFramework"), e.ToString());
        }

        static ParticipantsImporter ReadText(string text)
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, text);
                var importer = new ParticipantsImporter();
                RunsUpToWpf(() => Call(importer, "OpenText", path));
                return importer;
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>What the preview page does for the header on row 2, then OK.</summary>
        static void Confirm(ParticipantsImporter importer)
        {
            importer.IgnoredRows = 2;
            importer.ForenameColumn = 0;
            importer.SurnameColumn = 1;
            importer.UniqueIdColumn = 2;
            Call(importer, "ImportIdentities");
        }

        static string[] Identities()
        {
            return WordvoteApp.TheRegister.Identities.Select(i => i.ImportOrder + ":" + i.Forename + " " + i.Surname + " " + i.UniqueId).ToArray();
        }

        public ParticipantsImportTests()
        {
            WordvoteApp.TheRegister = new Register();
            WordvoteApp.TheRegister.Identities.Add(new Identity { Forename = "Old" });
        }

        /// <summary>
        /// Job: a class list in a CSV file, below a title and a header row, replaces the register's
        /// identities, numbered in file order; ids make pick-by-id the default entry mode.
        /// </summary>
        [Fact]
        public void ClassListFileReplacesTheIdentities()
        {
            Confirm(ReadText(ClassList));

            Assert.Equal(new[] { "0:Ann Lee 101", "1:Ben Okafor 102" }, Identities());
            Assert.Equal(NameEntryEnum.PickById, WordvoteApp.TheRegister.DefaultNameEntryMode);
        }

        /// <summary>
        /// Job: the same list on the second sheet of a workbook, read through Excel after the sheet
        /// choice, gives the same identities; blank rows are dropped and the progress counts rows.
        /// </summary>
        [Fact]
        public void ClassListWorkbookSheetGivesTheSameIdentities()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            using (var book = new XLWorkbook())
            {
                book.AddWorksheet("Notes").Cell(1, 1).Value = "Not a list";
                var sheet = book.AddWorksheet("7B");
                string[] lines = ClassList.Split('\n');
                for (int row = 0; row < lines.Length; row++)
                {
                    string[] cells = lines[row].Split(',');
                    for (int column = 0; column < cells.Length; column++)
                        sheet.Cell(row + 1, column + 1).Value = cells[column];
                }
                sheet.Cell(4, 5).Value = " ";
                book.SaveAs(path);
            }
            try
            {
                var importer = new ParticipantsImporter();
                Assert.Equal(new[] { "Notes", "7B" }, (List<string>)Call(importer, "OpenWorkbook", path));
                dynamic progress = new ExpandoObject();
                Func<int, object> showProgress = rows => { progress.Maximum = rows; return progress; };
                RunsUpToWpf(() => Call(importer, "ReadWorksheet", 1, showProgress));

                Assert.Equal(5, progress.Maximum);
                Assert.Equal(5, progress.Position);
                Assert.Equal(5, importer.Columns);
                Assert.Equal(4, importer.Rows.Count);
                Confirm(importer);
                Assert.Equal(new[] { "0:Ann Lee 101", "1:Ben Okafor 102" }, Identities());
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// A file that Excel cannot open fails the import and shuts the hidden Excel down.
        /// </summary>
        [Fact]
        public void WorkbookThatCannotBeOpenedShutsExcelDown()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                File.WriteAllText(path, ClassList);
                var importer = new ParticipantsImporter();
                RunsUpToWpf(() => Call(importer, "OpenWorkbook", path));
                Assert.Null(typeof(ParticipantsImporter).GetField("application", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(importer));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void TabCommaAndSemicolonAllSeparateAndShortRowsArePadded()
        {
            var importer = ReadText("Ann\tLee;101\r\n\r\nBen,Okafor\r\n");

            Assert.Equal(3, importer.Columns);
            Assert.Equal(new[] { "Ann|Lee|101", "Ben|Okafor|" }, importer.Rows.Select(r => string.Join("|", r.ColumnData)).ToArray());
        }

        [Fact]
        public void HeaderRowsLeaveTheFrontAndComeBackInOrder()
        {
            var importer = ReadText("a\nb\nc\n");

            importer.IgnoredRows = 2;
            Assert.Equal("c", importer.Rows.Single().ColumnData[0]);
            importer.IgnoredRows = 1;
            Assert.Equal(new[] { "b", "c" }, importer.Rows.Select(r => r.ColumnData[0]).ToArray());
            importer.IgnoredRows = 9;
            Assert.Equal(3, importer.IgnoredRows);
            Assert.Empty(importer.Rows);
        }

        /// <summary>
        /// A header naming only some columns maps only those: the others stay unchosen and import
        /// nothing, so these names get no id.
        /// </summary>
        [Fact]
        public void OnlyTheMappedColumnsAreImported()
        {
            var importer = ReadText("Lee;Ann;101\nOkafor;Ben;102\n");
            importer.ForenameColumn = 1;
            importer.SurnameColumn = 0;
            Call(importer, "ImportIdentities");

            Assert.Equal(new[] { "0:Ann Lee ", "1:Ben Okafor " }, Identities());
            Assert.Equal(NameEntryEnum.PickByName, WordvoteApp.TheRegister.DefaultNameEntryMode);
        }

        /// <summary>
        /// Characters a handset cannot type are dropped and listed in the warning; ids of 50
        /// characters or more are cut to 49 with a warning. Both warnings are prompts.
        /// </summary>
        [Fact]
        public void UntypableCharactersAndLongIdsAreMendedWithAWarning()
        {
            var importer = ReadText("Zoë,Lee," + new string('7', 60) + "\n");
            importer.ForenameColumn = 0;
            importer.UniqueIdColumn = 2;
            RunsUpToWpf(() => Call(importer, "ImportIdentities"));

            Assert.Equal(new[] { "0:Zo  " + new string('7', 49) }, Identities());
            Assert.Contains("ë", WordpadString.FilterForTypingExclusions);
        }
    }
}
