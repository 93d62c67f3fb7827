/*
 * Builds and wires the wordpad interface for the quiz game. Starting and stopping switch
 * WordvoteApp.ActiveGame between TheGame and the power-off game and attach or detach the
 * PowerPoint listener. A build sets the UI culture, creates the game's interface, links game,
 * interface and device to each other, and fills a zone map from the quiz items grouped by
 * attachment id. It then waits until 15 s have passed since the last session began before
 * initialising the device. A device becoming available triggers a build for the active game, and
 * ErrorReport summarises up to three item errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.Windows.Threading;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface.Wordpad2;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Interface;
using MILATOR.Wordvote.View;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.Logic
{
	class WordvoteFactory : IWordpadStatusListener
	{
		/// <summary>
		/// 15000 ms times ticks per millisecond gives 150,000,000 ticks, which is 15 s.
		/// </summary>
		private const long delayInTicks = 15000 * TimeSpan.TicksPerMillisecond;
		/// <summary>
		/// Static and initially 0, so the first build does not wait. It is set only after a session
		/// initialises without throwing.
		/// </summary>
		private static long startTicks;

		public string CurrentFileName { get; set; }
		public QuizGroup TheQuiz { get; set; }
		public WordvoteGame TheGame { get; set; }
		/// <summary>
		/// Becomes ActiveGame after StopTheGame.
		/// </summary>
		public PowerOffGame NullGame { get; private set; }

		public NameEntryEnum NameEntryMode { get; set; }

		public WordvoteFactory()
		{
			NameEntryMode = NameEntryEnum.Anonymous;

			TheQuiz = new QuizGroup();
			TheGame = new WordvoteGame();
			NullGame = new PowerOffGame();
		}

		public void StartTheGame()
		{
			WordvoteApp.ActiveGame = TheGame;
			WordvoteApp.TheFactory.TheGame.Reset();
			WordvoteApp.TheFactory.TheGame.IsPaused = false;
			WordvoteApp.TheWindowManager.Small.IsPaused = false;

			WordvoteApp.ThePowerPointManager.AttachPowerPointListener(TheGame);
			// The update is requested after attaching, so TheGame is already a listener when the
			// request is made.
			WordvoteApp.ThePowerPointManager.RequestSlideUpdate();
		}

		public void StopTheGame()
		{
			WordvoteApp.ThePowerPointManager.DetachPowerPointListener(TheGame);
			WordvoteApp.ActiveGame = NullGame;
		}

		public void BuildInterfaces(WordvoteGame game)
		{
			// When no device is available nothing is built here, and OnWordpadStatusChanged builds
			// later once one appears.
			if (WordvoteApp.TheDeviceManager.IsAvailable)
			{
				BuildInterface(game, WordvoteApp.TheDeviceManager.Device);
			}
		}

		void BuildInterface(WordvoteGame game, WordpadDevice device)
		{
			int localeId = SettingsManager.LocaleId;
			// A stored locale id of 0 falls back to 2057.
			if (localeId == 0)
			{
				localeId = 2057; // 'English (United Kingdom)'
			}
			// The culture is set before any page or unit is created.
			Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(localeId);

			// Ensure that the game is active.
			if (game == null)
			{
				return;
			}

			WordvoteWordpadInterface ui = game.CreateWordpadInterface();
			if (ui == null)
			{
				return;
			}

			ui.InitialiseFonts(SettingsManager.Wordpad2Keyboard);
			ui.IsInterferenceJump = SettingsManager.InterferenceJump;
			ui.RadioChannel = SettingsManager.RadioChannel;

			ui.WordvoteGame = game;
			// Game, interface and device are linked both ways.
			game.Interface = ui;
			device.Interface = ui;
			ui.Device = device;

			game.ZoneMap = BuildZoneMap(game);
			if (game.ZoneMap != null)
			{
				ui.AddInterfacePages(game.ZoneMap.GetWordpadPages());
				ui.CreateInterfaceUnits();
				// If the pages need different fonts, the fonts are reinitialised and the units
				// rebuilt to use them.
				if (ui.DetermineFontRequirements())
				{
					ui.InitialiseFonts(SettingsManager.Wordpad2Keyboard);
					ui.CreateInterfaceUnits();
				}
			}

			try
			{
				// Wait until initialisation delay is complete.
				long elapsedTicks = DateTime.Now.Ticks - startTicks;
				// This polls every 50 ms and blocks the calling thread. For example, if the last
				// session began 5 s ago, it loops for about 10 s more.
				while (elapsedTicks < delayInTicks)
				{
					elapsedTicks = DateTime.Now.Ticks - startTicks;
					Thread.Sleep(50);
				}

				// Initialise the interface and begin the session.
				ui.Initialize(device);
				ui.InitialiseSession();
				// This is reached only if both calls succeed, so a failed build leaves the
				// previous start time in place.
				startTicks = DateTime.Now.Ticks;
			}
			catch (WordpadException e)
			{
				// Display failure message.
				ShowHardwareFailure(e.Message);
			}
			catch (Exception e)
			{
				// Display failure message.
				ShowHardwareFailure(e.Message);
			}
		}

		/// <summary>
		/// Shows the failure to the teacher on the main thread, as the build runs on a thread of its
		/// own.
		/// </summary>
		static void ShowHardwareFailure(string message)
		{
			// BeginInvoke queues the prompt and returns without waiting for it.
			System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
				WordvoteApp.TheWindowManager.PromptBox(Resources.MessageHardwareFailTitle, message, PromptTypeEnum.Ok);
			}));
		}

		ZoneMap BuildZoneMap(WordvoteGame game)
		{
			ZoneMap map = new ZoneMap();
			// Any game other than TheGame gets an empty map.
			if (game == TheGame)
			{
				switch (NameEntryMode)
				{
					case NameEntryEnum.TextEntry:
						map.AddLobbyZone(new NameEntryWordpadPage(), null);
						break;

					case NameEntryEnum.PickById:
						{
							// Both pick modes link a search page to a pick page that lists all
							// identity text from the register.
							Zone zoneA = map.AddLobbyZone(new SearchNameWordpadPage(SearchNameEnum.Id), null);
							Zone zoneB = map.AddLobbyZone(new PickNameWordpadPage(WordvoteApp.TheRegister.GetAllIdentityText()), null);
							map.LinkZonesByNextPrevious(zoneA, zoneB);
						}
						break;

					case NameEntryEnum.PickByName:
						{
							Zone zoneA = map.AddLobbyZone(new SearchNameWordpadPage(SearchNameEnum.Name), null);
							Zone zoneB = map.AddLobbyZone(new PickNameWordpadPage(WordvoteApp.TheRegister.GetAllIdentityText()), null);
							map.LinkZonesByNextPrevious(zoneA, zoneB);
						}
						break;

					case NameEntryEnum.Anonymous:
						// No User Selection.
						break;

					default:
						// An unhandled name entry mode throws.
						throw new NotImplementedException();
				}

				// Build the sections for multi-item questions in order.
				List<List<Item>> sections = new List<List<Item>>();
				// Items are copied so that removing them below leaves TheQuiz.Items unchanged.
				List<Item> dataList = new List<Item>();
				foreach (Item data in TheQuiz.Items)
				{
					dataList.Add(data);
				}
				// Sections follow each attachment id's first appearance and keep item order within
				// it. For example, items with ids A, B, A, C give sections [A, A], [B], [C].
				while (dataList.Count != 0)
				{
					Item firstQuestion = dataList[0];
					List<Item> section = dataList.FindAll(
						delegate(Item i)
						{
							return (i.SafePowerPointAttachmentId == firstQuestion.SafePowerPointAttachmentId);
						}
					);

					sections.Add(section);

					foreach (Item i in section)
					{
						// Each pass removes at least firstQuestion, so the loop ends.
						dataList.Remove(i);
					}
				}

				// Add each of the questions.
				foreach (List<Item> section in sections)
				{
					Zone zoneFirst = null;
					Zone zonePrevious = null;

					for (int i = 0; i < section.Count; i++)
					{
						// Each zone carries its item and knows its position and section length for
						// the page.
						Zone zone = map.AddZone(BuildQuizPage(section[i], i, section.Count), section[i]);
						if (i == 0)
						{
							zoneFirst = zone;
						}
						else
						{
							map.LinkZonesByNextPrevious(zonePrevious, zone);
						}
						zonePrevious = zone;
					}

					// Each section ends with its own end zone linked after its last question.
					// Sections are not linked to one another here.
					Zone zoneComplete = map.AddZone(new SectionCompleteWordpadPage(), null);
					zoneComplete.IsEnd = true;
					map.LinkZonesByNextPrevious(zonePrevious, zoneComplete);
				}

				map.AddPausedZone(new WaitingWordpadPage(), null);
				// The progress zone is kept on TheGame.
				TheGame.ProgressZone = map.AddZone(new ProgressWordpadPage(), null);
			}

			map.DebugOutput();
			return map;
		}

		public WordpadPage BuildQuizPage(Item data, int itemIndex, int itemCount)
		{
			// Each item type maps to one page type, and any type not listed throws at the end.
			if (data is MultipleChoiceItem)
			{
				MultipleChoiceItem item = (MultipleChoiceItem)data;
				return new MultipleChoiceWordpadPage(itemIndex, itemCount, data.Question, item.ChoiceSubitemLabels, item.IsAbcLabelled, item.ChoicesAllowed);
			}
			else if (data is CheckListItem)
			{
				CheckListItem item = (CheckListItem)data;
				return new CheckListWordpadPage(itemIndex, itemCount, data.Question, item.ChoiceSubitemLabels);
			}
			else if (data is NumberScaleItem)
			{
				NumberScaleItem item = (NumberScaleItem)data;
				return new ScaleWordpadPage(itemIndex, itemCount, data.Question, item.ScaleMinimum, item.ScaleMaximum);
			}
			else if (data is OpenEndedItem)
			{
				OpenEndedItem item = (OpenEndedItem)data;
				if (item.IsNumeric)
				{
					return new NumberEntryWordpadPage(itemIndex, itemCount, data.Question);
				}
				else
				{
					return new TextEntryWordpadPage(itemIndex, itemCount, data.Question, item.CharacterLimit, item.SubmissionLimit);
				}
			}
			else if (data is AcceptedAnswerItem)
			{
				return new AcceptedAnswerWordpadPage(itemIndex, itemCount, data.Question);
			}
			else if (data is RankOrderItem)
			{
				RankOrderItem item = (RankOrderItem)data;
				// Any nonzero Marks value is passed as true.
				return new RankOrderWordpadPage(itemIndex, itemCount, data.Question, item.ChoiceSubitemLabels, item.Marks != 0);
			}
			else if (data is ReadMeItem)
			{
				return new ReadMeWordpadPage(itemIndex, itemCount, data.Question);
			}

			throw new NotImplementedException();
		}

		public void OnWordpadStatusChanged(WordpadDevice device, WordpadStatusEnum oldStatus, WordpadStatusEnum newStatus, bool wasAvailable, bool isAvailable)
		{
			// Only a change from unavailable to available triggers a build.
			if (isAvailable && !wasAvailable)
			{
				BuildInterface(WordvoteApp.ActiveGame, device);
			}
		}

		public string ErrorReport
		{
			get
			{
				// The report is null when no item has an error. Numbers count every item from 1,
				// so errors on items 2 and 5 give two lines, each showing its item number.
				int count = 0;
				string report = null;

				int itemNumber = 1;
				foreach (Item item in TheQuiz.Items)
				{
					if (item.ErrorReport != null)
					{
						count++;
						if (count > 1)
						{
							report += "\r\n";
						}
						report += "● " + Resources.ExportQuestion[0] + itemNumber + ": " + item.ErrorReport;

						// At most three entries are reported, and later errors are ignored.
						if (count == 3) return report;
					}

					itemNumber++;
				}
				return report;
			}
		}
	}
}
