/*
 * Builds the results analysers for five question types from records added to the factory's game,
 * and compares their summary and detail rows as text. Each analyser is made from the type its item
 * names, linked to the item and built over all records, so records of other items must not count.
 * Two further tests check that a list change dispatched after its handler is removed fails
 * nothing, and that rebuilding after a reset empties the text summary.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Threading;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.Toolbox;
using MILATOR.Wordvote.View;
using Xunit;

namespace MILATOR.Tests.Results
{
    [Collection("WordvoteApp")]
    public class AnalyserTests
    {
        /// <summary>
        /// The analyser type comes from the item, and LinkedItem is set before Build so that Build
        /// reads that item's records.
        /// </summary>
        static Analyser Build(Item item)
        {
            var analyser = (Analyser)Activator.CreateInstance(item.LinkedAnalyserType);
            analyser.LinkedItem = item;
            analyser.Build(AnalyserBuildEnum.All);
            return analyser;
        }

        /// <summary>
        /// One "Category=Value" pair per summary row, joined by spaces in row order.
        /// </summary>
        static string Summary(Analyser analyser)
        {
            return string.Join(" ", analyser.SummaryData.Select(r => r.Category + "=" + r.Value));
        }

        /// <summary>
        /// Rows become "Column1 / Column2" joined by " | ", so the tests can compare the whole list
        /// as one string.
        /// </summary>
        static string Detail(Analyser analyser)
        {
            return string.Join(" | ", analyser.DetailedData.Select(r => r.Column1 + " / " + r.Column2));
        }

        /// <summary>
        /// The first label gets 2 as its second argument and the rest 0; the detail rows show this
        /// number in brackets, as in "Paris (2)" for Ann's pick.
        /// </summary>
        static T WithChoices<T>(T item, params string[] labels) where T : Item
        {
            for (int i = 0; i < labels.Length; i++)
                item.Subitems.Add(new ChoiceSubitem(labels[i], i == 0 ? 2 : 0));
            return item;
        }

        /// <summary>
        /// Job: the results of each question type count only that question's records for the
        /// summary and list one row per record with the participant, as the results window shows.
        /// </summary>
        [Fact]
        public void EachQuestionTypeSummarisesAndListsItsOwnRecords()
        {
            // A new factory and register give a game whose records hold only those added below.
            WordvoteApp.TheFactory = new WordvoteFactory();
            WordvoteApp.TheRegister = new Register();
            var ann = WordvoteApp.TheRegister.CreatePlayer(new WordpadDeviceNode(3001, 0));
            var ben = WordvoteApp.TheRegister.CreatePlayer(new WordpadDeviceNode(3002, 0));
            ann.Forename = "Ann";
            ben.Forename = "Ben";
            var choice = WithChoices(new MultipleChoiceItem { IsAbcLabelled = true }, "Paris", "Rome", "Oslo");
            var check = WithChoices(new CheckListItem(), "Tea", "Milk", "Sugar");
            // The minimum is above the maximum, and the summary lists 5 down to 1. A recorded
            // value counts steps from 5 toward 1: Ann's 0 gives 5 and Ben's 3 gives 2.
            var scale = new NumberScaleItem { ScaleMinimum = 5, ScaleMaximum = 1 };
            var accepted = WithChoices(new AcceptedAnswerItem(), "Rome", "Roma");
            var text = new OpenEndedItem();
            var records = WordvoteApp.TheFactory.TheGame.Records;
            records.Add(new MultipleChoiceRecord(ann, choice, new[] { true, false, false }, 0));
            records.Add(new MultipleChoiceRecord(ben, choice, new[] { false, true, false }, 0));
            records.Add(new CheckListRecord(ann, check, new[] { true, true, false }, 0));
            records.Add(new CheckListRecord(ben, check, new[] { false, true, false }, 0));
            records.Add(new NumberScaleRecord(ann, scale, 0, 0));
            records.Add(new NumberScaleRecord(ben, scale, 3, 0));
            // "rome" is counted under Rome despite its case, and Ben's "Paris", which matches no
            // label, goes to "Other answers".
            records.Add(new AcceptedAnswerRecord(ann, accepted, "rome", 0));
            records.Add(new AcceptedAnswerRecord(ben, accepted, "Paris", 0));
            // The summary puts "Dark blue" and "dark  blue!" together as "dark blue", ignoring
            // case, the doubled space and the "!". The detail rows keep each answer as typed.
            records.Add(new OpenEndedRecord(ann, text, "Dark blue", 0));
            records.Add(new OpenEndedRecord(ben, text, "dark  blue!", 0));
            records.Add(new OpenEndedRecord(ben, text, "Red", 0));

            var analyser = Build(choice);
            Assert.Equal("Paris=1 Rome=1 Oslo=0", Summary(analyser));
            Assert.Equal("Paris (2) / Ann | Rome (0) / Ben", Detail(analyser));
            // The item is ABC-labelled, so position 1 gets the letter "B".
            Assert.Equal("B", analyser.GetPositionLabel(1));

            analyser = Build(check);
            // Each ticked box counts once, so Milk, ticked by both, gets 2. Ann's detail row joins
            // her two ticks with a comma.
            Assert.Equal("Tea=1 Milk=2 Sugar=0", Summary(analyser));
            Assert.Equal("Tea, Milk / Ann | Milk / Ben", Detail(analyser));

            analyser = Build(scale);
            Assert.Equal("5=1 4=0 3=0 2=1 1=0", Summary(analyser));
            Assert.Equal("5 / Ann | 2 / Ben", Detail(analyser));

            analyser = Build(accepted);
            Assert.Equal("Rome=1 Roma=0 Other answers=1", Summary(analyser));
            Assert.Equal("rome (2) / Ann | Paris (0) / Ben", Detail(analyser));

            analyser = Build(text);
            Assert.Equal("dark blue=2 red=1", Summary(analyser));
            Assert.Equal("Dark blue / Ann | dark  blue! / Ben | Red / Ben", Detail(analyser));
            Assert.True(analyser.IsSummaryAvailable && analyser.IsDetailedAvailable && analyser.IsUpToDate);
        }

        /// <summary>
        /// Job 7: list changes reach their handlers later, on the main thread; a handler detached
        /// meanwhile, as a closing window's is, is not called and nothing fails.
        /// </summary>
        [Fact]
        public void AChangeDispatchedAfterItsLastHandlerLeftFailsNothing()
        {
            var main = ThreadManager.MainDispatcher;
            // The list's notifications go to ThreadManager.MainDispatcher, so pointing it at this
            // thread's dispatcher lets the frame below run them. The old value is restored in
            // finally.
            ThreadManager.MainDispatcher = Dispatcher.CurrentDispatcher;
            try
            {
                var list = new ObservableList<int>();
                NotifyCollectionChangedEventHandler handler = (sender, e) => { };
                list.CollectionChanged += handler;
                list.Add(1);
                // The handler is removed after Add has queued its notification but before the
                // dispatcher runs it.
                list.CollectionChanged -= handler;
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                // PushFrame runs this thread's dispatcher until the Background-priority callback
                // ends the frame, so work queued at a higher priority has run by then. The test
                // passes if nothing throws.
                Dispatcher.PushFrame(frame);
            }
            finally
            {
                ThreadManager.MainDispatcher = main;
            }
        }

        /// <summary>
        /// Job 7: once Clear or a new vote resets the records, the text-entry summary holds no
        /// phrases from the last class.
        /// </summary>
        [Fact]
        public void TextSummaryIsEmptyOnceTheAnswersAreReset()
        {
            WordvoteApp.TheFactory = new WordvoteFactory();
            WordvoteApp.TheRegister = new Register();
            var text = new OpenEndedItem();
            WordvoteApp.TheFactory.TheGame.Records.Add(new OpenEndedRecord(WordvoteApp.TheRegister.CreatePlayer(new WordpadDeviceNode(3001, 0)), text, "Paris", 0));
            var analyser = Build(text);

            // Reset clears the game's records. The same analyser is rebuilt, so its summary must
            // come from the now empty records and not from what the first build held.
            WordvoteApp.TheFactory.TheGame.Reset();
            analyser.Build(AnalyserBuildEnum.All);

            Assert.Empty(analyser.SummaryData);
        }
    }
}
