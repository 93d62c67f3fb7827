namespace MILATOR.Wordvote.View
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Documents;
  using System.Windows.Input;
  using System.Windows.Media;
  using MILATOR.Wordvote.Application;
  using MILATOR.Wordvote.Logic;
  using MILATOR.Wordvote.Properties;

  /// <summary>
  /// Interaction logic for QuestionsWindow.xaml.
  /// </summary>
  public partial class QuestionsWindow : Window, IWordvoteView
  {
    /// <summary>
    /// Has a new question tab currently been added?
    /// </summary>
    private bool showNewQuestionTab = false; // we start non-symmetrically: show now, hide only after 1st in QTs
    // Drag-And-Drop
    private InsertionAdorner insertionAdorner;
    private bool adornerInFirstHalf;
    private TabItem dragSourceTab;
    private TabItem dragTargetTab;

    /// <summary>
    /// Constructs a new instance of the <see cref="QuestionsWindow"/> class.
    /// </summary>
    public QuestionsWindow()
    {
      // Named controls such as QuestionTabs are only usable after this call, so every handler and
      // the first tab below depend on it running first.
      this.InitializeComponent();

      this.Closing += (sender, e) =>
        {
          // Closing only hides the window unless the window manager is closing everything, so the
          // same instance and its tabs survive being reopened.
          if (!WordvoteApp.TheWindowManager.IsClosingAll)
          {
            e.Cancel = true;
            this.Hide();
          }
        };

      // The window always opens with the "+" selector tab, so the tab control is never empty after
      // construction.
      this.AddNewQuestion();

      this.MouseDown += (sender, e) =>
      {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
          this.DragMove();
        }
      };

      this.CloseButton.Click += (sender, e) => this.Hide();
      this.AddButton.Click += (sender, e) => this.AddNewQuestion();
      this.RemoveButton.Click += (sender, e) => this.RemoveQuestion();
      this.PowerPointButton.Click += (sender, e) => 
        {
          WordvoteApp.TheWindowManager.ShowPowerPoint(false);
        };
      this.QuestionTabs.SelectionChanged += (sender, e) =>
        {
          this.UpdateAddAndRemoveEnable();
          this.UpdateErrorIcon();
        };
      this.QuestionTabs.PreviewMouseLeftButtonDown += (sender, e) => { this.TabDragDown(sender, e); };
      this.QuestionTabs.PreviewMouseMove += (sender, e) => { this.TabDragMove(sender, e); };
      this.QuestionTabs.MouseLeftButtonUp += (sender, e) => { this.TabDragUp(sender, e); };

      this.UpdateAddAndRemoveEnable();

      // Attaching last means game callbacks only reach a window whose tabs and handlers are
      // already in place.
      WordvoteApp.TheFactory.TheGame.AttachWordvoteView(this);
    }

    /// <summary>
    /// Adds the question content with the specified parameters.
    /// </summary>
    /// <param name="newContent">The new content.</param>
    /// <param name="replaceNewSelector">Should we replace the new question selector?
    /// We would replace it when adding a new question, but not if loading from a file.</param>
    private void AddQuestion(QuestionControl newContent, bool replaceNewSelector)
    {
      // with 2+ in the list, we will now want to show the "hide new question button" option.
      this.showNewQuestionTab = false;

      int newTabIndex;
      TabItem targetItem;
      if (replaceNewSelector)
      {
        // The selector tab is assumed to be last; it is turned into the new question in place
        // rather than adding a second tab.
        newTabIndex = this.QuestionTabs.Items.Count - 1; // last item is the new question container
        targetItem = (TabItem)this.QuestionTabs.Items[newTabIndex];
        // Quiz items are appended here only for new questions; when loading, the item is already
        // in the quiz, so adding it again would duplicate it.
        WordvoteApp.TheFactory.TheQuiz.Items.Add(newContent.LinkedItem);
        this.UpdateErrorIcon();
      }
      else
      {
        targetItem = new TabItem();
        this.QuestionTabs.Items.Add(targetItem); 
        newTabIndex = this.QuestionTabs.Items.Count - 1;
      }

      // TabIndex doubles as the question position used by the drag code, so it must match the
      // tab's place in Items.
      targetItem.TabIndex = this.QuestionTabs.Items.Count - 1; // always move last
      // Headers are one-based: the third tab gets "3".
      targetItem.Header = (newTabIndex + 1).ToString();
      targetItem.Content = newContent;

      this.UpdateAddAndRemoveEnable();

      // A new question can change which slide maps to which question, so slides are refreshed
      // after every add.
      WordvoteApp.ThePowerPointManager.RequestSlideUpdate(); // update if there are multiple slides
    }

    /// <summary>
    /// Updates the "add and remove question" controls's enabled state.
    /// </summary>
    private void UpdateAddAndRemoveEnable()
    {
      TabItem item = (TabItem)this.QuestionTabs.SelectedItem;
      bool enable = false; // disable if at the "add new question", otherwise enable
      if (item != null && item.Content != null)
      {
        // The selector tab holds a SelectQuestionControl, which is not a QuestionControl subclass,
        // so Add and Remove stay disabled while it is selected.
        enable = item.Content.GetType().IsSubclassOf(typeof(QuestionControl));
      }

      this.RemoveButton.IsEnabled = enable;
      this.AddButton.IsEnabled = enable;

      // Linking slides needs at least one real question; with only the selector tab the button is
      // off.
      this.PowerPointButton.IsEnabled = WordvoteApp.TheFactory.TheQuiz.Items.Count > 0;
    }

    /// <summary>
    /// Adds a multiple choice question.
    /// </summary>
    public void AddMultipleChoiceQuestion()
    {
      AddQuestion(new MultipleChoiceQuestionControl(), true);
    }

    /// <summary>
    /// Adds a text entry question.
    /// </summary>
    public void AddTextEntryQuestion()
    {
      AddQuestion(new TextEntryQuestionControl(), true);
    }

    /// <summary>
    /// Adds a number scale question.
    /// </summary>
    public void AddNumberScaleQuestion()
    {
      AddQuestion(new NumberScaleQuestionControl(), true);
    }

    /// <summary>
    /// Adds an accepted answer question.
    /// </summary>
    public void AddAcceptedAnswerQuestion()
    {
      AddQuestion(new AcceptedAnswerQuestionControl(), true);
    }

    /// <summary>
    /// Adds a number entry question.
    /// </summary>
    public void AddNumberEntryQuestion()
    {
      AddQuestion(new NumberEntryQuestionControl(), true);
    }

    /// <summary>
    /// Adds a rank order question.
    /// </summary>
    public void AddRankOrderQuestion()
    {
      AddQuestion(new RankOrderQuestionControl(), true);
    }

    /// <summary>
    /// Adds an email question.
    /// </summary>
    public void AddEmailQuestion()
    {
    }

    /// <summary>
    /// Adds a date question.
    /// </summary>
    public void AddDateQuestion()
    {
    }

    /// <summary>
    /// Adds a check list question.
    /// </summary>
    public void AddCheckListQuestion()
    {
      AddQuestion(new CheckListQuestionControl(), true);
    }

    /// <summary>
    /// Adds a read me control.
    /// </summary>
    public void AddReadMeQuestion()
    {
      AddQuestion(new ReadMeQuestionControl(), true);
    }

    /// <summary>
    /// Updates the 'new attachment' tool tips to reflect whether there is a currently open
    /// PowerPoint and the current selected slide.
    /// </summary>
    /// <param name="presentationTitle">The title of the connected presentation.</param>
    /// <param name="slideIndex">Index of the slide.</param>
    public void UpdateAttachPowerPoint(string presentationTitle, int slideIndex)
    {
      string tooltip;
      // A slide index of 0 clears the tooltip; any other value is formatted into the resource
      // text.
      if (slideIndex == 0)
      {
        tooltip = null;
      }
      else
      {
        tooltip = string.Format(Properties.Resources.PowerPointAttachToolTip, slideIndex);
      }

      foreach (TabItem tab in this.QuestionTabs.Items)
      {
        QuestionControl control = tab.Content as QuestionControl;
        if (control != null)
        {
          control.NewAttachmentToolTip = tooltip;
        }
      }
    }

    /// <summary>
    /// Updates the error icon and tool tip to whatever the error may be.
    /// </summary>
    public void UpdateErrorIcon()
    {
      QuizGroup quiz = WordvoteApp.TheFactory.TheQuiz;

      int selectedIndex = this.QuestionTabs.SelectedIndex;
      // Tab indices and quiz item indices are assumed to line up; the selector tab sits past the
      // end of the quiz list and so shows no error.
      if (selectedIndex >= 0 && selectedIndex < quiz.Items.Count)
      {
        Item item = quiz.Items[selectedIndex];
        if (item != null && item.ErrorReport != null)
        {
          this.ErrorIcon.Visibility = Visibility.Visible;
          // A non-null ErrorReport is shown under the localised error heading, separated by a line
          // break.
          this.ErrorIcon.ToolTip = Properties.Resources.ErrorToolTip + ":\r\n" + item.ErrorReport;
          return;
        }
      }

      this.ErrorIcon.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Takes all the question controls and loads their content into the Quiz object.
    /// </summary>
    public void UpdateQuizFromUserInterface()
    {
      foreach (TabItem tab in this.QuestionTabs.Items)
      {
        QuestionControl control = tab.Content as QuestionControl;
        if (control != null)
        {
          control.UpdateLinkedItem(true);
        }
      }
    }

    /// <summary>
    /// Creates the user interface from the current quiz.
    /// </summary>
    /// <remarks>
    /// Designed for loading files, otherwise the <see cref="AddQuestion(QuestionControl, bool)"/>
    /// method should always be used.
    /// </remarks>
    public void CreateUserInterfaceFromQuiz()
    {
      QuizGroup quiz = WordvoteApp.TheFactory.TheQuiz;

      // Clearing also drops the selector tab, so an empty quiz gets a new one below.
      this.QuestionTabs.Items.Clear();
      this.showNewQuestionTab = false;
      foreach (Item item in quiz.Items)
      {
        // Each item names its own control type, which must have a public parameterless constructor
        // for CreateInstance to work.
        QuestionControl control = (QuestionControl)Activator.CreateInstance(item.LinkedQuestionControlType);
        control.LinkedItem = item;
        this.AddQuestion(control, false);
        // Passing false pulls the loaded item's data into the control instead of writing the
        // control back to the item.
        control.UpdateLinkedItem(false);
      }

      // if no items were loaded, a new blank window will be shown
      if (this.QuestionTabs.Items.Count == 0) 
      {
        this.AddNewQuestion();
      }
    }

    /// <summary>
    /// Adds a new question selector to the list of questions.
    /// </summary>
    private void AddNewQuestion()
    {
      // If the selector tab already exists it is just selected, so there is never more than one
      // "+" tab.
      if (this.showNewQuestionTab)
      {
        this.QuestionTabs.SelectedIndex = this.QuestionTabs.Items.Count - 1;
      }
      else
      {
        TabItem newSelectorItem = new TabItem();
        newSelectorItem.Header = "+";
        newSelectorItem.Content = new SelectQuestionControl(this);
        this.QuestionTabs.Items.Add(newSelectorItem);
        this.QuestionTabs.SelectedItem = newSelectorItem;
        this.showNewQuestionTab = true;
        this.UpdateAddAndRemoveEnable();
      }
    }

    /// <summary>
    /// Removes the selected question.
    /// </summary>
    private void RemoveQuestion()
    {
      // checks
      if (this.QuestionTabs.Items.Count == 0 ||
         (this.QuestionTabs.Items.Count == 1 && this.showNewQuestionTab) ||
          this.QuestionTabs.SelectedIndex == -1)
      {
        // Nothing is removed when only the selector tab is left or nothing is selected.
        return;
      }

      QuestionControl control = ((TabItem)this.QuestionTabs.SelectedItem).Content as QuestionControl;
      if (control == null)
      {
        // The selector tab has no QuestionControl, so it can never be removed here.
        return;
      }
      
      // done checks; go ahead and carry out action
      if (WordvoteApp.TheWindowManager.PromptBox(Properties.Resources.MessageRemoveQuestionTitle, Properties.Resources.MessageRemoveQuestionBody, PromptTypeEnum.YesNo)
          == PromptReturnEnum.Yes)
      {
        // remove tabs from tab control
        this.QuestionTabs.Items.Remove(this.QuestionTabs.SelectedItem);
        // The tab and its quiz item are removed together so tab positions keep matching quiz
        // indices.
        WordvoteApp.TheFactory.TheQuiz.Items.Remove(control.LinkedItem);
        // Its answers go with it, so no record is left pointing at a question that is gone.
        foreach (Record record in WordvoteApp.TheFactory.TheGame.Records.FindAll(r => r.SourceItem == control.LinkedItem))
        {
          WordvoteApp.TheFactory.TheGame.RemoveRecord(record);
        }

        // create new question field if required
        if (this.QuestionTabs.Items.Count == 0)
        {
          // An empty tab control always gets a selector tab again.
          this.AddNewQuestion();
        }
        
        // update tab indices 
        int newIndex = 1; // start at 1: index of 0 is questionable
        foreach (TabItem item in this.QuestionTabs.Items)
        {
          control = item.Content as QuestionControl;
          if (control != null)
          {
            // Only question tabs are renumbered, so the "+" header stays as it is; removing tab 2
            // of 3 turns "3" into "2". TabIndex is the zero-based position the drag code uses.
            item.TabIndex = newIndex - 1;
            item.Header = (newIndex++).ToString();
          }
        }

        // need to save quiz
        WordvoteApp.TheApplication.IsQuizSaved = false;
      }
    }

    #region Game Events

    /// <summary>
    /// Called when the game event start.
    /// </summary>
    public void OnGameEventStart()
    {
      this.Hide();
    }

    /// <summary>
    /// Called when the game event end.
    /// </summary>
    public void OnGameEventEnd()
    {
    }

    /// <summary>
    /// Called when the game event progress.
    /// </summary> 
    public void OnGameEventProgress(int startedItems, int completedItems)
    {
    }

    #endregion
    #region Tab Re-Ordering

    /// <summary>
    /// Updates the insertion adorner depending on the current state of the drag-and-drop operation.
    /// </summary>
    private void UpdateInsertionAdorner()
    {
      // remove old insertion adorner
      if (this.insertionAdorner != null
          && this.insertionAdorner.AdornedElement != dragTargetTab
          && this.insertionAdorner != null)
      {
        this.insertionAdorner.Detach();
        this.insertionAdorner = null;
      }

      // add new insertion adorner or update existing one
      if (dragTargetTab != null)
      {
        if (this.insertionAdorner == null)
        {
          AdornerLayer layer = AdornerLayer.GetAdornerLayer(this.QuestionTabs);
          // The adorner is created once per target tab and then only updated, so there is never
          // more than one insertion marker.
          this.insertionAdorner = new InsertionAdorner(false, this.adornerInFirstHalf, this.dragTargetTab, layer);
        }
        else
        {
          this.insertionAdorner.IsInFirstHalf = this.adornerInFirstHalf;
          this.insertionAdorner.InvalidateVisual();
        }
      }
      else if (this.insertionAdorner != null)
      {
        this.insertionAdorner.Detach();
        this.insertionAdorner = null;
      }
    }

    /// <summary>
    /// Called when we want to start a tab drag operation.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
    private void TabDragDown(object sender, MouseButtonEventArgs e)
    {
      Visual originalSource = e.OriginalSource as Visual;

      TabItem item = this.QuestionTabs.ContainerFromElement(originalSource) as TabItem;
      this.dragSourceTab = null;
      // Tabs whose TabIndex is not below the quiz count, such as the selector tab, cannot be
      // dragged.
      if (item != null && item.TabIndex < WordvoteApp.TheFactory.TheQuiz.Items.Count) // still include
      {
        // only allow to drag from legit questions
        this.dragSourceTab = item;
      }
    }

    /// <summary>
    /// Updates the insertion adorner while dragging around.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
    private void TabDragMove(object sender, MouseEventArgs e)
    {
      // check if the left button is released; if so, we are not in an active drag
      if (e.LeftButton == MouseButtonState.Released)
      {
        this.dragSourceTab = null;
        this.dragTargetTab = null;
        this.UpdateInsertionAdorner();

        return;
      }

      // we started a drag
      if (this.dragSourceTab != null)
      {
        Visual originalSource = e.OriginalSource as Visual;

        TabItem item = this.QuestionTabs.ContainerFromElement(originalSource) as TabItem;
        if (item != null)
        {
          Point mousePos = e.GetPosition(item);
          int newInsertionIndex = -1;
          // Positions come from TabIndex, so they are only right while TabIndex matches the tab
          // order.
          int sourceIndex = this.dragSourceTab.TabIndex;

          // determine the insertion index
          if (mousePos.X < item.ActualWidth / 2)
          {
            // we are in the left half of the item
            newInsertionIndex = item.TabIndex;
          }
          else
          {
            // we are in the right half; loop and see if we are in the right half of the right side
            newInsertionIndex = item.TabIndex + 1;
          }

          // we want an insertion index that is neither below 0 or beyond the size of 
          // tabs and that does not already point to source index
          if (newInsertionIndex >= 0 
              && newInsertionIndex <= WordvoteApp.TheFactory.TheQuiz.Items.Count
              && sourceIndex != newInsertionIndex
              && sourceIndex != newInsertionIndex - 1)
          {
            this.dragTargetTab = item;
            // The marker goes on the left edge when inserting before the target, and on the right
            // edge when inserting after it.
            this.adornerInFirstHalf = (newInsertionIndex == item.TabIndex);
            this.UpdateInsertionAdorner();
          }
          else // otherwise, remove selector
          {
            this.dragTargetTab = null;
            this.UpdateInsertionAdorner();
          }
        }
      }
    }

    /// <summary>
    /// Performs the drop operation.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
    private void TabDragUp(object sender, MouseButtonEventArgs e)
    {
      // we started a drag
      if (this.dragSourceTab != null)
      {
        Visual originalSource = e.OriginalSource as Visual;

        TabItem item = this.QuestionTabs.ContainerFromElement(originalSource) as TabItem;
        if (item != null)
        {
          Point mousePos = e.GetPosition(item);
          int newInsertionIndex = -1;
          int sourceIndex = this.dragSourceTab.TabIndex;

          // determine the insertion index
          if (mousePos.X < item.ActualWidth / 2)
          {
            // we are in the left half of the item
            newInsertionIndex = item.TabIndex;
          }
          else
          {
            // we are in the right half; loop and see if we are in the right half of the right side
            newInsertionIndex = item.TabIndex + 1;
          }

          // we want an insertion index that is neither below 0 or beyond the size of 
          // tabs and that does not already point to source index
          if (newInsertionIndex >= 0 
              && newInsertionIndex <= WordvoteApp.TheFactory.TheQuiz.Items.Count
              && sourceIndex != newInsertionIndex
              && sourceIndex != newInsertionIndex - 1)
          {
            // swap the items around to get it where we wanted
            if (newInsertionIndex < sourceIndex)
            {
              // moving left to right - shift to right
              for (int i = sourceIndex - 1; i >= newInsertionIndex; --i)
              {
                // swap content
                TabItem a = this.QuestionTabs.Items[i] as TabItem;
                TabItem b = this.QuestionTabs.Items[i + 1] as TabItem;
                QuestionControl aContent = a.Content as QuestionControl;
                QuestionControl bContent = b.Content as QuestionControl;
                // Contents are cleared before being reassigned because a control cannot be the
                // content of two tabs at once.
                a.Content = null;
                b.Content = null;
                a.Content = bContent;
                b.Content = aContent;

                // swap question
                WordvoteApp.TheFactory.TheQuiz.Items.Swap(i, i + 1);
              }
            }
            else
            {
              // moving right to left - shift to left
              newInsertionIndex--; // compensate for non-one-based indexing of lists
              // An insertion point after the source becomes the source's final index once it is
              // removed; dropping at 4 with source 1 moves it to 3.
              for (int i = sourceIndex; i < newInsertionIndex; ++i)
              {
                TabItem a = this.QuestionTabs.Items[i] as TabItem;
                TabItem b = this.QuestionTabs.Items[i + 1] as TabItem;
                QuestionControl aContent = a.Content as QuestionControl;
                QuestionControl bContent = b.Content as QuestionControl;
                a.Content = null;
                b.Content = null;
                a.Content = bContent;
                b.Content = aContent;

                // swap question
                WordvoteApp.TheFactory.TheQuiz.Items.Swap(i, i + 1);
              }
            }

            // update tab indices
            int tabIndex = 0;
            foreach (TabItem tab in this.QuestionTabs.Items)
            {
              // Indices are rebuilt from the new order so later drags and error lookups stay
              // consistent.
              tab.TabIndex = tabIndex++;
            }

            // update selected tab
            this.QuestionTabs.SelectedIndex = newInsertionIndex;
          }
        }
      }

      // cleanup
      this.dragSourceTab = null;
      // State is always reset on release, even when the drop was rejected or missed every tab.
      this.dragTargetTab = null;
      this.UpdateInsertionAdorner();
    }
    #endregion
  }
}
