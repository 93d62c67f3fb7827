using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MILATOR.Response.Core;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;
using MILATOR.Wordvote.View;
using PropertiesX = MILATOR.Wordvote.Properties.Xml;

namespace MILATOR.Wordvote.Logic
{
	/// <summary>
	/// Implements the core logic of the wordvote game.
	/// Enclosed in this class is the complete logic rule for creating new players,
	/// navigating players through the zone map, handling player input, binning
	/// player records, changing game states and managing game event views.
	/// The controller of the game is designed for bi-directional communcation
	/// with the a device node interface, to maintain handshaking with the
	/// group of wordpads using a wireless connection dongle.
	/// </summary>
    internal class WordvoteGame : IPowerPointListener, IWordvoteGame, IWordpadGame
    {
        #region -- Constructors --

        /// <summary>
        /// Creates a new instance of the game controller class (WordvoteGame).
        /// </summary>
        public WordvoteGame()
        {
            Records = new ObservableList<Record>();
        }

		/// <summary>
		/// Record types that ReadRecords can rebuild from file. An element whose type attribute
		/// matches none of these is skipped without error, so a new record type must be listed here
		/// or its saved records are silently lost on load.
		/// </summary>
		private static readonly System.Type[] allowedRecordTypes = new System.Type[]
		{
			typeof(MultipleChoiceRecord),
			typeof(NumberScaleRecord),
			typeof(OpenEndedRecord),
			typeof(AcceptedAnswerRecord),
			typeof(RankOrderRecord),
			typeof(CheckListRecord),
		};

        #endregion

        #region -- Properties --

        /// <summary>
        /// Gets or sets the zone map for the game defined by an author
        /// in the quiz state of wordvote application.
        /// </summary>
        public ZoneMap ZoneMap { get; set; }

        /// <summary>
        /// Gets or sets the zone used to introduce a number added to a players
        /// progress meter display on their device node interface, if the current
        /// implementation of the progress meter supports this.
        /// </summary>
        public Zone ProgressZone { get; set; }

        /// <summary>
        /// Gets the number of items in the quiz.
        /// </summary>
        public virtual int MaximumCompletedItems
        {
            get
            {
                return WordvoteApp.TheFactory.TheQuiz.Items.Count;
            }
        }

        /// <summary>
        /// Gets the type of game node this game controller should create
        /// for each device node it requests the wordvote register to
        /// create.
        /// </summary>
        public virtual System.Type GameNodeType
        {
            get
            {
                return typeof(WordvoteGameNode);
            }
        }

        /// <summary>
        /// Gets the list of records used to bin data collected by an instance
        /// of the wordvote game controller class.
        /// </summary>
        /// <remarks>
        /// Because the records list returned from this property is of type
        /// observable list, any listeners will receive events if the
        /// underlying collection this property holds changes. The wordvote
        /// game controller class takes advantage of this design feature
        /// in its implementation.
        /// </remarks>
        public ObservableList<Record> Records { get; private set; }

        /// <summary>
        /// Gets a collection of allowed record types. By default the
        /// instance of WordvoteGame allows all wordvote record types.
        /// </summary>
        protected System.Type[] AllowedRecordTypes
        {
            get { return allowedRecordTypes; }
        }

        #endregion

        #region -- Dictionaries --

        private Dictionary<Item, int> recordCountByItem = new Dictionary<Item, int>();

        private Dictionary<Player, int> recordCountByPlayer = new Dictionary<Player, int>();

        #endregion

        #region -- Records logic --

        /// <summary>
        /// Gets whether or not a player has submitted an item presented
        /// to them by the wordvote game.
        /// </summary>
        /// <param name="player">The player the record was made for.</param>
        /// <param name="item">The item the record was made for.</param>
        /// <returns>True if a record of a player and item exists, otherwise false.</returns>
        public bool DoesRecordExist(Player player, Item item)
        {
			lock (Records)
			{
				foreach ( Record record in Records )
					if (record.Player == player && record.SourceItem == item )
						return true;
			}
            return false;

        }

        /// <summary>
        /// Removes a record, and its marks from the player's score
        /// </summary>
        /// <param name="record">A reference of the record to remove.</param>
        public void RemoveRecord( Record record )
        {
			lock (Records)
			{
				Records.Remove(record);
			}
            if ( record.Marks != null )
                record.Player.Marks -= (int)record.Marks;
        }

        /// <summary>
        /// Gets a record by player and item.
        /// </summary>
        /// <param name="player">The player assocated with the record.</param>
        /// <param name="item">The item associated with the record.</param>
        /// <returns>A record, or null.</returns>
        public Record FindRecord( Player player, Item item )
        {
			lock (Records)
			{
				return Records.Find( i => i.Player == player && i.SourceItem == item );
			}
        }

        /// <summary>
        /// Finds all records that a player submitted for an item.
        /// </summary>
        /// <param name="player">The player assocated with the records.</param>
        /// <param name="item">The item associated with the records.</param>
        /// <returns>An array of records.</returns>
        /// <remarks>An item may have only one record it it does not support multiple users.
        /// For items that can have multiple users the item may request this method
        /// finds all records.</remarks>
        public Record[] FindRecords( Player player, Item item )
        {
			lock (Records)
			{
				return Records.FindAll( i => i.Player == player && i.SourceItem == item ).ToArray();
			}
        }

        /// <summary>
        /// Finds how many records a player submitted for an item.
        /// </summary>
        /// <param name="player">The player the record was made for.</param>
        /// <param name="item">The item the record was made for.</param>
        /// <returns>An integer value indicating how many records were found.</returns>
        public int CountRecords(Player player, Item item)
        {
            int count = 0;

			lock ( Records )
			{
				foreach (Record record in Records)
					if (record.Player == player && record.SourceItem == item)
						count++;
			}
            return count;
        }

        /// <summary>
        /// Creates the wordpad interface used by this game controller.
        /// </summary>
        /// <returns>A new wordpad interface.</returns>
        public virtual Interface.WordvoteWordpadInterface CreateWordpadInterface()
        {
            return new Interface.WordvoteWordpadInterface();
        }

        /// <summary>
        /// Gets the number of items that at least one or more records have
        /// been made for.
        /// </summary>
        public int StartedItems { get; set; }

        /// <summary>
        /// Gets the number of players who are enclosed in the zones defined
        /// as an "EndZone" in the zone map.
        /// </summary>
        public int PlayersCompleted { get; set; }

        /// <summary>
        /// Resets all player records to a completed or uncompleted state. (or all)
        /// </summary>
        public void Reset()
        {
			lock ( Records )
			{
				// The results of the items answered so far are out of date once their records go.
				foreach (Record record in Records)
					record.SourceItem.HasChanged = true;
	            Records.Clear();
			}

            recordCountByItem.Clear();

            recordCountByPlayer.Clear();

            StartedItems = 0;

            // A map with no lobby sends players to the start zone. PlayersCompleted is then
            // recomputed because every player has just been moved.
            Zone zone = FindStartOrLobbyZone(); // Find and set players back
            WordvoteApp.TheRegister.SetPlayersZone(zone);

            // If the reset zone is itself an end zone, every registered player counts as completed
            // at once.
            PlayersCompleted = ( zone != null && zone.IsEnd ) ? WordvoteApp.TheRegister.Players.Count : 0;

            WordvoteApp.TheRegister.ClearProgress();

            InvokeGameEventProgress();
        }

        /// <summary>
        /// Attempts to find the lobby zone. If the lobby zone is not defined in the zone
        /// map it will attempt to find the start zone, if that zone exists.
        /// </summary>
        /// <returns>The found start zone or null.</returns>
        protected Zone FindStartOrLobbyZone()
        {
            if (ZoneMap == null)
                return null;

            if ( ZoneMap.Lobby != null )
                return ZoneMap.Lobby;
            
            return FindStartZone();
        }

        /// <summary>
        /// Adds a record to the current record list.
        /// </summary>
        /// <param name="newRecord">The record to add.</param>
        protected void AddRecord(Record newRecord)
        {
            newRecord.SourceItem.HasChanged = true;

            // Determine the players new score

            int scoreForPlayer = newRecord.Player.Marks;
            // A record that carries no marks leaves the player's score as it is.
            if ( newRecord.Marks != null )
                scoreForPlayer += (int)newRecord.Marks;

            // Determine if this record replaces a record
            // in the current collection

            Record existingRecord = null;
			lock ( Records )
			{
				// A new record replaces any existing one it reports as a replacement, so the
				// player's score is first credited with the new marks and then debited the old
				// marks. For example, a player on 10 whose old record had 3 marks and whose new
				// one has 5 ends on 10 + 5 - 3 = 12.
				existingRecord = Records.Find( i => i.IsReplacement( newRecord )); 
				if (existingRecord != null)
				{
					if (existingRecord.Marks != null)
						scoreForPlayer -= (int)existingRecord.Marks;
					Records.Replace(newRecord, existingRecord);
				}
				else
				{
					Records.Add(newRecord);
				}
			}


            // Assign that score to the player

            newRecord.Player.Marks = scoreForPlayer;

            // Track the number of records per player and total items

            if (existingRecord == null)
            {
                int itemCount;
                if (recordCountByItem.TryGetValue(newRecord.SourceItem, out itemCount))
                    itemCount++;
                else
                {
                    itemCount = 1;
                    StartedItems++;
                }
                recordCountByItem[newRecord.SourceItem] = itemCount;

                // itemCount is reused here to hold the player's record count, and that player
                // count is what feeds the progress value below.
                if (recordCountByPlayer.TryGetValue(newRecord.Player, out itemCount))
                    itemCount++;
                else
                    itemCount = 1;
                recordCountByPlayer[newRecord.Player] = itemCount;

                // Progress is the share of quiz items this player has records for, e.g. 3 records
                // in a 12-item quiz gives 0.25. The check skips the division when there are no
                // items, as in PowerOffGame.
                if (MaximumCompletedItems > 0)
                    newRecord.Player.Progress = ((double)itemCount / MaximumCompletedItems);
            }
        }

        #endregion

        #region -- File handling --

        /// <summary>
        /// Called by the wordvote application when the state changes to cached state.
        /// The game controller is assigned the slot of an open stream, positioned
        /// at point where the game controller should read data.
        /// </summary>
        /// <param name="xml">The text reader to read game data from.</param>
        public void Read(XmlTextReader xml)
        {
            // Look for an element indicating the start of
            // this game

            for (int i = 0; i < 100; i++)
            {
                string elementName = xml.GoToElement(null, PropertiesX.GameElement);

                if (elementName == null)
                    return; // If we have no element just ignore the request
                else
                    if (elementName == PropertiesX.RecordsElement)
                        ReadRecords(xml);
                    else
                        throw new System.Xml.XmlException("unexpected element <" + elementName + ">");
            }

            throw new System.Xml.XmlException("expected element not found");
        }

        /// <summary>
        /// Called by the wordvote application when the state changes to cached state.
        /// The game controller is assigned the slot of an open stream, positioned
        /// at point where the game controller should write data.
        /// </summary>
        /// <remarks>The method is called after the method Stop above, so this method
        /// is guaranteed to write complete data from the end of a played game.</remarks>
        /// <param name="xml">The text writer to write game data to.</param>
        public void Write(XmlTextWriter xml)
        {
            xml.WriteStartElement(PropertiesX.GameElement);

            WriteRecords(xml);

            xml.WriteEndElement();
        }

        private void WriteRecords(XmlTextWriter xml)
        {
            xml.WriteStartElement(PropertiesX.RecordsElement);

            xml.WriteAttributeString(PropertiesX.DateAttribute, DateStarted.ToString("d", System.Globalization.CultureInfo.InvariantCulture));
            xml.WriteAttributeString(PropertiesX.TimeAttribute, DateStarted.ToString("t", System.Globalization.CultureInfo.InvariantCulture));

			lock ( Records )
			{
				foreach (Record record in Records)
					record.Write(xml);
			}
			
            xml.WriteEndElement();
        }

        private void ReadRecords(XmlTextReader xml)
        {
            string date = xml.GetAttribute(PropertiesX.DateAttribute);
            string time = xml.GetAttribute(PropertiesX.TimeAttribute);
            // The date and time are written as separate short strings by WriteRecords and joined
            // again here, in the invariant culture on both sides, so a file opens on any computer.
            DateStarted = System.DateTime.Parse(date + " " + time, System.Globalization.CultureInfo.InvariantCulture);

            Record[] templates = new Record[AllowedRecordTypes.Length];

            int i = 0;
            // One instance of each allowed type is made just to read its XmlType. Each matching
            // element then gets a fresh instance of that type, so the placeholder instances are
            // never added as records.
            foreach (System.Type type in AllowedRecordTypes) // Create dummys of allowed records
                templates[i++] = (Record)System.Activator.CreateInstance(type);

            // Returns when the reader runs out of elements below the records element. The large
            // bound only guards against a reader that never ends.
            for (int j = 0; j < 1000000; j++)
            {
                string elementName = xml.GoToElement(null, PropertiesX.RecordsElement);
                if (elementName == null)
                    return; // End of xml text reader data
                else
                    if (elementName == PropertiesX.RecordElement)
                    {
                        string elementType = xml.GetAttribute(PropertiesX.TypeAttribute);

                        foreach (Record template in templates)
                            if (template.XmlType == elementType)
                            {
                                Record newRecord = (Record)System.Activator.CreateInstance(template.GetType());
                                newRecord.Read(xml);
                                // Loaded records go through AddRecord, so scores, per-item and
                                // per-player counts, StartedItems and progress are rebuilt exactly
                                // as if the answers had been submitted live.
                                AddRecord(newRecord);
                                break;
                            }
                    }
            }

            throw new System.Xml.XmlException("too many records");
        }

        #endregion

        #region -- Timing --

        /// <summary>
        /// The time and date the game was started. This value
        /// is calculated after a user pressed a control key sequence,
        /// but is different than the start command received by
        /// the application framework.
        /// </summary>
        public System.DateTime DateStarted { get; private set; }

        #endregion

        #region -- Control back end --

        /// <summary>
        /// Called by the wordvote application when the states changes to running state.
        /// The game controller should prepare wordpads (or clients) for accepting
        /// connections.
        /// </summary>
        public void Start()
        {
            DateStarted = System.DateTime.Now;

			WordvoteApp.TheRegister.CreateGameNodes(GameNodeType);

            InvokeGameEventStart();
        }

        /// <summary>
        /// Called by the wordvote application when the states changes to completed state.
        /// The game controller should stop accepting connections from wordpads
        /// (or clients), release connections.
        /// </summary>
        /// <param name="isShuttingDown">True if application is shutting down,
        /// false if it is moving to a new (intermediate) state.</param>
        public void Stop(bool isShuttingDown)
        {
            WordvoteApp.TheRegister.SetPlayersJoined(false);

            if (isShuttingDown)
                InvokeGameEventShutdown();
            else
                InvokeGameEventEnd();
        }

        #endregion

        #region -- Control front end --

        /// <summary>
        /// Gets the IWordpadInterface this controller should forward
        /// messages to. If this returns null messages such as evaluating
        /// items for responses or if the user has solved the item will not
        /// be presented to the user.
        /// </summary>
        public MILATOR.Response.Wordpad.Interface.Wordpad2.IWordpadInterface Interface { private get; set; }

        /// <summary>
        /// Invokes a game event to the Interface property.
        /// </summary>
        protected void InvokeGameEventShutdown()
        {
            if (Interface != null)
                Interface.OnGameEventShutdown();
        }

        /// <summary>
        /// Invokes a player event to the Interface property.
        /// </summary>
        /// <param name="player">The player in question to invoke the event against.</param>
        /// <param name="hint">Additional data passed along with this event as meta-data
        /// with the same meaning as the zone associated with the player instance.</param>
        protected void InvokePlayerEventUpdate( WordpadPlayer player, object hint = null )
        {
            if (Interface != null)
                Interface.OnWordpadEventUpdate(player, hint);
        }

#endregion

#region -- Zone navigation --

        private string lastAttachmentId;

        /// <summary>
        /// Finds the zone defined to be the start zone in the zone map
        /// or null.
        /// </summary>
        /// <remarks>Because this method iterates through the zone map
        /// it is an expensive operation, so use sparsely.</remarks>
        /// <returns>The matched start zone, if found, or null.</returns>
        protected Zone FindStartZone()
        {
            foreach ( Zone zone in ZoneMap.Zones )
            {
                Item item = zone.Data as Item;

                // The start zone is the zone whose item belongs to the slide last seen. If no item
                // matches, the paused zone is used so that players always have somewhere to go.
                if ( item != null && item.SafePowerPointAttachmentId == lastAttachmentId )
                    return zone;
            }
            return ZoneMap.Paused; // We must return a zone or players are unable to play new quizzes
        }

        /// <summary>
        /// Keeps PlayersCompleted in step with moves into and out of end zones. Every change of
        /// CurrentZone needs to go through here first, or the completed count drifts.
        /// </summary>
        private void TrackCompleted(Zone oldZone, Zone newZone)
        {
            if (oldZone == null || newZone == null)
                return;

            // A move between two end zones, or between two zones that are not end zones, leaves
            // the count unchanged.
            if (oldZone.IsEnd == newZone.IsEnd) // If both are not the same then track players
                return;
            
            if ( oldZone.IsEnd ) // Was completed, but now it is in another zone, so there is one less completed player
                PlayersCompleted--;

            if ( newZone.IsEnd ) // Self-explanation
                PlayersCompleted++;

            InvokeGameEventProgress();
        }

        /// <summary>
        /// Called when the user changes slides in PowerPoint and the
        /// slide slection is monitored by the application framework.
        /// This method will release all users who have completed
        /// previous zones to a new zone.
        /// </summary>
        /// <param name="sender">The power point application watcher.</param>
        /// <param name="e">Additional data describing the event.</param>
        public void OnPowerPointSlideChange(
            object sender, PowerPointEventArgs e )
        {
            // Each slide id is acted on only once, and leaving the presentation is acted on only
            // once. Repeated notifications for the same slide therefore do not move players again.
            if ( e.IsPresenting )
            {
                if ( lastAttachmentId == e.AttachmentId )
                    return;
                lastAttachmentId = e.AttachmentId;
            }
            else
            {
                if ( lastAttachmentId == null )
                    return;
                lastAttachmentId = null;
            }

            Zone startZone = FindStartZone();
            if ( startZone == null )
                return;

			lock ( WordvoteApp.TheRegister.Players )
			{
				foreach (WordVotePlayer player in WordvoteApp.TheRegister.Players)
				{
					Item item = player.CurrentZone.Data as Item;
					// Players in the lobby stay there. A player already on an item for the current
					// slide is left in place, so answers in progress are kept.
					if (player.CurrentZone.IsLobby)
						continue;
					else
						if (item == null || item.SafePowerPointAttachmentId != lastAttachmentId)
						{
							TrackCompleted(player.CurrentZone, startZone);
							player.CurrentZone = startZone;
							InvokePlayerEventUpdate(player);
						}
				}
			}
        }
        #endregion

        #region -- Game event handling --

        private bool isPaused;

        /// <summary>
        /// Gets or sets whether the game is temporily disconnected / paused.
        /// Setting this reset state of player nodes and queues
        /// and refreshes each player players to normal input.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                return isPaused;
            }
            set
            {
                // The register and the devices are only touched on a real change, so setting the
                // same value twice does nothing.
                if (value != isPaused)
                {
                    isPaused = value;
                    if (value)
                        WordvoteApp.TheRegister.SetPlayersPaused( ZoneMap.Paused );
                    else
                        WordvoteApp.TheRegister.SetPlayersResume();
					lock ( WordvoteApp.TheRegister.Players )
					{
						foreach (WordVotePlayer player in WordvoteApp.TheRegister.Players)
							InvokePlayerEventUpdate(player);
					}
                }
            }
        }

        /// <summary>
        /// Invokes a game event to all views of the wordvote game controller.
        /// </summary>
        public void InvokeGameEventStart()
        {
            foreach ( IWordvoteView view in wordvoteViews )
                view.OnGameEventStart();
        }

        /// <summary>
        /// Invokes a game event to all views of the wordvote game controller.
        /// </summary>
        public void InvokeGameEventEnd()
        {
            foreach (IWordvoteView view in wordvoteViews)
                view.OnGameEventEnd();
        }

        /// <summary>
        /// Invokes a game event to all views of the wordvote game controller.
        /// </summary>
        public void InvokeGameEventProgress()
        {
            foreach (IWordvoteView view in wordvoteViews)
                view.OnGameEventProgress(StartedItems, PlayersCompleted);
        }

        private List<IWordvoteView> wordvoteViews =
                   new List<IWordvoteView>();

        /// <summary>
        /// Attaches views to this game controller.
        /// </summary>
        /// <param name="listener">The view to attach.</param>
        public void AttachWordvoteView(IWordvoteView listener)
        {
            wordvoteViews.Add(listener);
        }

        /// <summary>
        /// Detaches a view from this game controller.
        /// </summary>
        /// <param name="listener">The view to detach.</param>
        public void DetachWordvoteView(IWordvoteView listener)
        {
            wordvoteViews.Remove(listener);
        }

        /// <summary>
        /// Detaches all views.
        /// </summary>
        public void DetachWordvoteViews()
        {
            wordvoteViews.Clear();
        }

#endregion

#region -- Device node events --

        #region -- On Command Submit --

        /// <summary>
        /// Called by the device node register when a player submits text.
        /// </summary>
        /// <param name="player">The player providing the text.</param>
        /// <param name="textContent">The text received.</param>
        /// <param name="fieldIndex">The index of the field the text was typed
        /// into, base zero. Under the base set of items, the
        /// Open Ended Item (OE) and Accepted Answer Item (AA) are the only
        /// ones to accept a text response.</param>
        public void OnPlayerCommandSubmitText(WordVotePlayer player, string textContent, int fieldIndex)
        {
            if (player == null || player.CurrentZone == null)
                return;

            // A field index of -1 is taken to mean the text arrived without a valid field. The
            // device is simply refreshed so it can redisplay.
            if (fieldIndex == -1) // Text or other data was received, but filed value is invalid
            {
                InvokePlayerEventUpdate(player);
                return;
            }
            // This and the later casts assume the player's game node is a WordvoteGameNode. Any
            // other node type would leave gameNode null.
            WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode; // Type is defined by caller, keep static type

            if (player.CurrentZone.IsLobby)
            {
                switch (WordvoteApp.TheFactory.NameEntryMode)
                {
                    case NameEntryEnum.TextEntry: // Send the text to the identity delegate
                        if (fieldIndex == 0)
                        {
                            player.Forename = textContent;
                            gameNode.NameEntered = true;
                        }
                        if (fieldIndex == 1)
                        {
                            player.Surname = textContent;
                            gameNode.NameEntered = true;
                            // The surname is taken as the last name field, so it returns without
                            // falling through. A forename alone only breaks out of the switch,
                            // which leaves the method without a further update.
                            return;
                        }
                        break;

                    case NameEntryEnum.PickByName: // Send the text to the identity delegate
                        gameNode.IdentityIndex = 0;
                        gameNode.IdentityChoices = WordvoteApp.TheRegister.SearchForIdentitiesByName(textContent); // Causes delegate to search name storage register
                        // With no identity matches the submission is withdrawn so the player can
                        // search again. With matches, the player moves on to pick from the list.
                        if (gameNode.IdentityChoices == null || gameNode.IdentityChoices.Length == 0)
                        {
                            gameNode.HasSubmitted = false;   // Unsubmit, there are no options
                            InvokePlayerEventUpdate(player);
                        }
                        else
                        {
                            gameNode.HasSubmitted = true;
                            OnWordpadCommandNext(player);
                        }
                        return;

                    case NameEntryEnum.PickById: // Send the text to the identity delegate
                        gameNode.IdentityIndex = 0;
                        gameNode.IdentityChoices = WordvoteApp.TheRegister.SearchForIdentitiesById(textContent); // Causes delegate to search ID storage register
                        if (gameNode.IdentityChoices == null || gameNode.IdentityChoices.Length == 0) // Ditto
                        {
                            gameNode.HasSubmitted = false;   // Unsubmit, there are no options
                            InvokePlayerEventUpdate(player);
                        }
                        else
                        {
                            gameNode.HasSubmitted = true;
                            OnWordpadCommandNext(player);
                        }
                        return;

                    default: throw new System.InvalidOperationException("unknown name entry mode");
                }
            }
            else
            {
                int delayTime = 0;

                OpenEndedItem openEnded = player.CurrentZone.Data as OpenEndedItem;
                if (openEnded != null)
                {
                    gameNode.HasSubmitted = true;
                    AddRecord(new OpenEndedRecord(player, openEnded, textContent, delayTime));

                    Record[] records = FindRecords(player, openEnded);
                    // The open-ended item accepts answers until the submission limit is reached,
                    // and only then moves on. If a record arrives past the limit, the earliest one
                    // found is dropped so the count stays at the limit.
                    if ( records.Length >= openEnded.SubmissionLimit )
                    {
                        if ( records.Length > openEnded.SubmissionLimit )
                            RemoveRecord( records[0] ); // Should rarely be hit, this can occur if user is writing and counter max has been reached
                        OnWordpadCommandNext(player);
                    }
                    else
                        InvokePlayerEventUpdate(player);
                }
                else
                {
                    AcceptedAnswerItem accepted = player.CurrentZone.Data as AcceptedAnswerItem;
                    if (accepted != null)
                    {
                        gameNode.HasSubmitted = true;
                        // Accepted answers are trimmed before they are stored, so stray spaces at
                        // either end do not affect matching.
                        AddRecord(new AcceptedAnswerRecord(player, accepted, textContent.Trim(), delayTime));
                        OnWordpadCommandNext(player);
                    }
                }
            }
        }

        /// <summary>
        /// Called by the device node register when a player submits choices.
        /// </summary>
        /// <param name="player">The player providing the text.</param>
        /// <param name="choices">The checked items, or if ranked, the avaliable items
        /// left to choose from.</param>
        /// <param name="selected">The item selected, if ranked, this value is -1 if no
        /// selection, otherwise the item index of the item checked.</param>
        public void OnPlayerCommandSubmitChoices(WordVotePlayer player, bool[] choices, int selected)
        {
            WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode; // Type is defined by caller, keep static type

            int delayTime = 0;

            MultipleChoiceItem multiple = player.CurrentZone.Data as MultipleChoiceItem;
            if (multiple != null)
            {
                int numChecked = 0;
                foreach (bool isChecked in choices)
                {
                    if (isChecked) { numChecked++; }
                }
                // A multiple-choice answer counts only when exactly the allowed number of boxes is
                // checked. Fewer or more leaves it unsubmitted and the player stays on the item.
                gameNode.HasSubmitted =
                    (numChecked == multiple.ChoicesAllowed);

                if (gameNode.HasSubmitted)
                {
                    AddRecord(new MultipleChoiceRecord(player, multiple, choices, delayTime));
                    OnWordpadCommandNext(player);
                }
                return;
            }

            CheckListItem checkList = player.CurrentZone.Data as CheckListItem;
            if (checkList != null)
            {
                // A check list is recorded on every change but never moves the player on by
                // itself.
                AddRecord(new CheckListRecord(player, checkList, choices, delayTime));
                return;
            }

            RankOrderItem rankOrder = player.CurrentZone.Data as RankOrderItem;
            if (rankOrder != null)
            {
                // The ranking list starts again when there is none yet, or when a full set is left
                // over from before.
                if (gameNode.RankedSubitems == null || (gameNode.RankedSubitems.Count == rankOrder.Subitems.Count)) // (Re)set ?
                    gameNode.RankedSubitems = new List<int>();

                // No selection (-1) only draws the list again as it stands, the whole page while
                // nothing is ranked yet.
                if (selected < 0 || gameNode.RankedSubitems.Contains(selected)) // Should only occur if bad data is passed from wordpad menu listing
                {
                    InvokePlayerEventUpdate(player, gameNode.RankedSubitems.Count > 0 ? gameNode.RankedSubitems : null);
                }
                else
                {
                    gameNode.RankedSubitems.Add(selected);

                    // Once only one subitem is left unranked, it is appended automatically. For
                    // example, with 4 subitems, picking 3 completes the order.
                    if (gameNode.RankedSubitems.Count + 1 == rankOrder.Subitems.Count) // Only one subitem left, rank it automatically
                    {
                        for (int i = 0; i < rankOrder.Subitems.Count; i++)
                        {
                            if (!gameNode.RankedSubitems.Contains(i))
                            {
                                gameNode.RankedSubitems.Add(i);
                                break;
                            }
                        }
                    }

                    if (gameNode.RankedSubitems.Count == rankOrder.Subitems.Count)
                    {
                        gameNode.HasSubmitted = true;
                        AddRecord(new RankOrderRecord(player, rankOrder, gameNode.RankedSubitems.ToArray(), delayTime));
                        gameNode.RankedSubitems = null;

                        OnWordpadCommandNext(player);
                    }
                    else
                        InvokePlayerEventUpdate(player, gameNode.RankedSubitems);
                }
            }
        }

        /// <summary>
        /// Called by the device node register when a player submits a scale input.
        /// </summary>
        /// <param name="player">The player providing the text.</param>
        /// <param name="scaleValue">The raw value from the device node menu selection.
        /// </param>
        public void OnPlayerCommandSubmitScale(WordVotePlayer player, int scaleValue)
        {
            WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode; // Type is defined by caller, keep static type

            int delayTime = 0;

            NumberScaleItem scale = player.CurrentZone.Data as NumberScaleItem;
            if (scale != null)
            {
                // The raw value counts steps from zero, so it can range from 0 to the width of the
                // scale. A scale from 1 to 5 accepts 0 to 4.
                if (scaleValue < 0 || scaleValue > System.Math.Abs(scale.ScaleMinimum - scale.ScaleMaximum))
                {
                    InvokePlayerEventUpdate(player); // Should not be hit, but just in case
                }
                else
                {
                    gameNode.HasSubmitted = true;
                    AddRecord(new NumberScaleRecord(player, scale, scaleValue, delayTime));
                    OnWordpadCommandNext(player);
                }
            }
        }

        /// <summary>
        /// Called by the device node register when the user selects an option on their device
        /// node menu.
        /// </summary>
        /// <param name="player">The player providing the text.</param>
        /// <param name="selectionChange">The new selection state.
        /// </param>
        public void OnPlayerCommandSelect(WordVotePlayer player, SelectEnum selectionChange)
        {
            WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode;

            // Without identity choices the player is not picking a name, so any selection simply
            // starts the quiz.
            if ( gameNode.IdentityChoices == null ) // This is not lobby input
            {
                OnWordpadCommandStart(player); // Kick start the quiz
                return;
            }
            if (gameNode.IdentityChoices.Length == 0)
                return; // Should not happen

            switch (selectionChange)
            {
                case SelectEnum.Select:
                    if ( gameNode.AssumeIdentity() )
                        OnWordpadCommandStart(player);
                    else
                        OnWordpadCommandLobby(player, true);
                    break;

                case SelectEnum.Previous:
                    // Previous and Next stop at the ends of the choice list instead of wrapping
                    // round.
                    if (gameNode.IdentityIndex == 0)
                        return;
                    gameNode.IdentityIndex--;
                    break;

                case SelectEnum.Next:
                    if (gameNode.IdentityIndex >= gameNode.IdentityChoices.Length - 1)
                        return;
                    gameNode.IdentityIndex++;
                    break;

                default: throw new System.ArgumentOutOfRangeException("selectionChange");
            }
            InvokePlayerEventUpdate(player);
        }

        #endregion

        #region -- Core Whats To Do Next?! --

        /// <summary>
        /// Called by the application framework when a wordpad in the idle state
        /// receives a request update event.
        /// </summary>
        /// <param name="node">The wordpad device node.</param>
        public void OnWordpadCommandRequestUpdate(WordpadDeviceNode node)
        {
            InvokePlayerEventUpdate(node.WordpadPlayer);
        }

        /// <summary>
        /// Called by the application framework when a wordpad in the idle state
        /// requests to join the session, because the user has entered a startup
        /// key sequence.
        /// </summary>
        /// <param name="deviceNode">The wordpad device node.</param>
        /// <param name="isFirstAttempt">True if this is the wordpad being bootstrapped
        /// to the game using the DIP switch on the lower of wordpad.</param>
        public void OnWordpadCommandJoinSession(WordpadDeviceNode deviceNode, bool isFirstAttempt)
        {
            if (deviceNode == null)
                return;

            if (deviceNode.Player == null)
            {
                // A device that joins with no player is matched to an earlier player by its MAC
                // address, so a device that reconnects keeps its name and records.
                WordVotePlayer oldPlayer = WordvoteApp.TheRegister.FindPlayerFromMacAddress(deviceNode.MacAddress);
                if (oldPlayer != null)
                {
                    oldPlayer.AttachDeviceNode(deviceNode);

                    WordvoteGameNode gameNode = oldPlayer.GameNode as WordvoteGameNode;

                    gameNode.NameEntered = oldPlayer.HasForenameOrSurname();

                    OnWordpadCommandLoad(oldPlayer);

                    oldPlayer.IsJoined = true;
                }
                else
                {
                    WordVotePlayer player = WordvoteApp.TheRegister.CreatePlayer(deviceNode, FindStartOrLobbyZone(), GameNodeType);

                    OnWordpadCommandLoad(player);

                    player.IsJoined = true;
                }
            }
            else
            {
                WordpadPlayer player = deviceNode.WordpadPlayer;

                if (!isFirstAttempt)
                    player.RecordReload();

                // Load is run again for a blank device or when a reload is available. Otherwise
                // the device is only refreshed, and it is marked loaded when there is no progress
                // zone to show first.
                if (player.CurrentZone == null || player.IsReloadAvailable ) 
                {
                    OnWordpadCommandLoad(player); // The device node just opened is completely blank. Or its a refresh
                }
                else
                {
                    InvokePlayerEventUpdate(player);

                    if ( ProgressZone == null && !player.IsLoaded )
                        player.IsLoaded = true;
                }
            }
        }

        /// <summary>
        /// Allows this game controller to respond to a wordpad game event, and 
        /// overiden lobby entry to the start zone. This method is called by other
        /// methods that implement callbacks.
        /// </summary>
        /// <param name="player">The player whose node the event was triggered
        /// from.</param>
        public void OnWordpadCommandStart(WordpadPlayer player)
        {
            // The current slide is captured again here so that FindStartZone picks the zone that
            // matches what is on screen now.
            if (WordvoteApp.ThePowerPointManager.IsPresenting)
                lastAttachmentId = WordvoteApp.ThePowerPointManager.GetSlideAttachmentId();
            else
                lastAttachmentId = null;

            Zone startZone = FindStartZone();
            if (startZone == null)
                return;

            if (player.CurrentZone != startZone)
            {
               TrackCompleted(player.CurrentZone, startZone); 

               player.CurrentZone = startZone;

               WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode;
               gameNode.RankedSubitems = null;

               // Entering a zone marks it submitted only if a record already exists for it, so an
               // item answered earlier can be passed straight through.
               gameNode.HasSubmitted =
                    WordvoteApp.TheFactory.TheGame.DoesRecordExist(
                        player, startZone.Data as Item);

               InvokePlayerEventUpdate(player);
            }
        }

        /// <summary>
        /// Allows this game controller to respond to a wordpad game event, and 
        /// overiden lobby entry to the lobby zone. This method is called by other
        /// methods that implement callbacks.
        /// </summary>
        /// <param name="player">The player whose node the event was triggered
        /// from.</param>
        /// <param name="dropIdentity">If true teh device node identity should be cleared.</param>
        public void OnWordpadCommandLobby(WordpadPlayer player, bool dropIdentity)
        {
            WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode;

            player.IsLoaded = true; // Otherwise loading screen displays forever

            if (ZoneMap.Lobby != null)
            {
                TrackCompleted(player.CurrentZone, ZoneMap.Lobby);

                player.CurrentZone = ZoneMap.Lobby;

                gameNode.NameEntered = false;

                InvokePlayerEventUpdate(player);
            }
            else
                OnWordpadCommandStart(player);
        }

        /// <summary>
        /// Called by the application framework when a wordpad in the playing state
        /// receives a go to next zone event. This event happens if the current zone
        /// does not have a data object / item (no input of any type is required), or
        /// if the player has submitted at least one (any) input.
        /// </summary>
        /// <param name="player">The player whose node the event was triggered
        /// from.</param>
        public void OnWordpadCommandNext(WordpadPlayer player)
        {
            WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode;

            if (player.CurrentZone.Data != null)
            {
                Item item = player.CurrentZone.Data as Item;
                // This cast assumes any zone data is an Item. Items that require no submission let
                // the player advance immediately.
                if ( !item.IsSubmitRequired) // There are some presentation items that do not require submitting
                    gameNode.HasSubmitted = true;
            }

            if (!gameNode.HasSubmitted)
                return; // Maximum number of choices not made or text followed by enter not provided

            Zone nextZone = player.CurrentZone.GetLinkedZone(ZoneLinkEnum.Online); // Get mainline zone

            // The player only moves when a different mainline zone is linked, so the last zone or
            // a zone that links to itself leaves the player where they are.
            if (nextZone != null && nextZone != player.CurrentZone)
            {
                TrackCompleted(player.CurrentZone, nextZone);
                
                player.CurrentZone = nextZone;

                gameNode.HasSubmitted =
                    WordvoteApp.TheFactory.TheGame.DoesRecordExist(
                        player, nextZone.Data as Item);

                InvokePlayerEventUpdate(player);
            }
        }

        /// <summary>
        /// Called by the application framework when a wordpad in the playing state
        /// receives a go to previous zone event. This is current not handled.
        /// </summary>
        /// <param name="player">The player whose node the event was triggered
        /// from.</param>
        public void OnWordpadCommandPrevious(WordpadPlayer player)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Called by the application framework when a wordpad receives a reload
        /// event on their wordpad menu (in pause mode, or the back slash and left
        /// arrow control key combinations are entered at the wordpad).
        /// </summary>
        /// <param name="player">The player whose node the event was triggered
        /// from.</param>
        public void OnWordpadCommandReload(WordpadPlayer player)
        {
            player.RestoreReload();

            InvokePlayerEventUpdate(player);
        }

        /// <summary>
        /// Called by the application framework when a wordpad in the idle state
        /// receives a open device node new quiz (control key combination + or L
        /// pressed.
        /// </summary>
        /// <param name="player">The player whose node the event was triggered
        /// from.</param>
        public void OnWordpadCommandLoad(WordpadPlayer player)
        {
            // When a progress zone exists the player is shown it first. Otherwise they go straight
            // to the lobby, or to the start zone when the map has no lobby.
            if (ProgressZone != null)
            {
                player.CurrentZone = ProgressZone;

                InvokePlayerEventUpdate(player);
            }
            else
                OnWordpadCommandLobby(player, false);
        }

        #endregion
#endregion
    }
}
