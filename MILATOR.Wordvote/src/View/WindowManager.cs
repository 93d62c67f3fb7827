/*
 * Owns the application's windows and coordinates which of them are shown. It creates them all up
 * front, measures the screen holding the big window and centres the small window along the top
 * edge. Secondary windows are placed by a grid search for the free spot nearest the big window's
 * centre. Starting voting validates the quiz, asks about unsaved records and the PowerPoint launch
 * status, and may detour through the PowerPoint window, with isAboutToStart letting
 * ClosePowerPoint resume the start. Prompts are modal, and slide changes are forwarded to the
 * questions window through its dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Threading;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.View
{
  public sealed class WindowManager : IPowerPointListener
  {
    #region Fields
    /// <summary>
    /// Set by ShowPowerPoint and read by ClosePowerPoint to decide whether closing the PowerPoint
    /// window goes on to StartVoting.
    /// </summary>
    private bool isAboutToStart;
    #endregion

    #region Constructors
    public WindowManager()
    {
      Big = new BigWindow();
      Small = new SmallWindow();
      Questions = new QuestionsWindow();
      Participants = new ParticipantsWindow();
      Results = new ResultsWindow();
      Settings = new SettingsWindow();
      // PowerPoint stays null except between ShowPowerPoint and ClosePowerPoint.
      PowerPoint = null;

      Big.Topmost = true;
      Small.Topmost = true;
      Questions.Topmost = true;

      // Determine screen dimensions
      var screen = Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(Big).Handle);
      var rect = screen.Bounds;
      ScreenWidth = rect.Width;
      ScreenHeight = rect.Height;

      Big.Show();
      // Small is shown, placed at the top centre and hidden again, so later Show calls reuse this
      // position. For example, a 1920-wide screen and a 400-wide window give Left = 760.
      Small.Show();
      Small.Top = 1;
      Small.Left = (ScreenWidth - Small.Width) / 2.0;
      Small.Hide();
    }
    #endregion

    #region Properties
    public BigWindow Big { get; private set; }
    public SmallWindow Small { get; private set; }
    public QuestionsWindow Questions { get; private set; }
    public ResultsWindow Results { get; private set; }
    public SettingsWindow Settings { get; private set; }
    public PowerPointWindow PowerPoint { get; private set; }
    public ParticipantsWindow Participants { get; private set; }
    public int ScreenWidth { get; private set; }
    public int ScreenHeight { get; private set; }
    #endregion

    #region Methods (general)
    public void UpdateQuestionErrorIcon()
    {
      Questions.UpdateErrorIcon();
    }

    /// <summary>
    /// Each dialog is modal, so the call blocks until the user answers and then returns its
    /// PromptReturn. The Cancel variants only add a button to the same window type, and any other
    /// type throws.
    /// </summary>
    public PromptReturnEnum PromptBox(string titleText, string bodyText, PromptTypeEnum type = PromptTypeEnum.Ok)
    {
      if (type == PromptTypeEnum.Ok || type == PromptTypeEnum.OkCancel)
      {
        var ok = new OkWindow(titleText, bodyText, type == PromptTypeEnum.OkCancel);
        ok.Topmost = true;
        ok.ShowDialog();
        return ok.PromptReturn;
      }
      else if (type == PromptTypeEnum.YesNo || type == PromptTypeEnum.YesNoCancel)
      {
        var yesno = new YesNoWindow(titleText, bodyText, type == PromptTypeEnum.YesNoCancel);
        yesno.Topmost = true;
        yesno.ShowDialog();
        return yesno.PromptReturn;
      }
      else if (type == PromptTypeEnum.IgnoreRepair)
      {
        var ignoreRepair = new IgnoreRepairWindow(titleText, bodyText);
        ignoreRepair.Topmost = true;
        ignoreRepair.ShowDialog();
        return ignoreRepair.PromptReturn;
      }
      else
      {
        throw new ArgumentOutOfRangeException("type");
      }
    }
    #endregion
    /// <summary>
    /// Returns the square of x, used for squared distances.
    /// </summary>
    private int Pow2(int x)
    {
      return x * x;
    }

    /// <summary>
    /// Places newWindow on a 24-pixel grid at the free spot whose centre is nearest the big
    /// window's centre, then shows and activates it.
    /// </summary>
    private void DisplayAtBestPosition(System.Windows.Window newWindow)
    {
      var visibleWindows = new List<System.Windows.Window>();

      int bigX = 0, bigY = 0;
      // The anchor is the big window's centre when either Small or Big is visible. If neither is
      // visible it stays at (0,0), so the top-left-most free spot wins.
      if (Small.IsVisible)
      {
        visibleWindows.Add(Small);
        bigX = (int)(Big.Left + Big.Width / 2.0);
        bigY = (int)(Big.Top + Big.Height / 2.0);
      }

      if (Big.IsVisible)
      {
        visibleWindows.Add(Big);
        bigX = (int)(Big.Left + Big.Width / 2.0);
        bigY = (int)(Big.Top + Big.Height / 2.0);
      }

      // newWindow is excluded so it cannot collide with itself; Small and Big are added without
      // that check.
      if (Settings != null && Settings.IsVisible && newWindow != Settings) visibleWindows.Add(Settings);
      if (Participants != null && Participants.IsVisible && newWindow != Participants) visibleWindows.Add(Participants);
      if (Results != null && Results.IsVisible && newWindow != Results) visibleWindows.Add(Results);
      if (Questions != null && Questions.IsVisible && newWindow != Questions) visibleWindows.Add(Questions);
      if (PowerPoint != null && PowerPoint.IsVisible && newWindow != PowerPoint) visibleWindows.Add(PowerPoint);

      // Determine parameters and results
      const int leftMargin = 8;
      const int topMargin = 8;
      var rightBorder = (int)(ScreenWidth - newWindow.Width);
      // The bottom bound keeps an extra 40 pixels clear. For example, a 300×200 window on a
      // 1920×1080 screen scans x from 8 to below 1620 and y from 8 to below 840.
      var bottomBorder = (int)(ScreenHeight - newWindow.Height - 40);
      const int stepX = 24;
      const int stepY = 24;

      int? bestDistance = null;
      int resultX = 0;
      int resultY = 0;

      // Move new window around and find the general positions it doesn't conflict with
      for (int y = topMargin; y < bottomBorder; y += stepY)
      {
        for (int x = leftMargin; x < rightBorder; x += stepX)
        {
          bool collision = false;

          foreach (var window in visibleWindows)
          {
            int thisDoneX = (int)(x + newWindow.Width);
            int thisDoneY = (int)(y + newWindow.Height);
            int windowDoneX = (int)(window.Left + window.Width);
            int windowDoneY = (int)(window.Top + window.Height);

            // The rectangles are tested by corners and edges with inclusive bounds, so windows
            // that merely touch also count as colliding.
            if (
              // This space is covered by the window upper-left corner intersects this
              ((x >= window.Left && x <= windowDoneX) && (y >= window.Top && y <= windowDoneY))
              // This space is covered by the this bottom-right corner intersects the window
              || ((thisDoneX >= window.Left && thisDoneX <= windowDoneX) && (thisDoneY >= window.Top && thisDoneY <= windowDoneY))
              // This space is covered by the window bottom-left corner intersects this
              || ((window.Left >= x && window.Left <= thisDoneX) && (window.Top >= y && window.Top <= thisDoneY))
              // This space is covered by the window upper-right corner intersects this
              || ((windowDoneX >= x && windowDoneX <= thisDoneX) && (windowDoneY >= y && windowDoneY <= thisDoneY))
              // This space is covered by the this corners intersects the window edges
              || ((thisDoneX >= window.Left && thisDoneX <= windowDoneX) && (y >= window.Top && y <= windowDoneY))
              || ((thisDoneY >= window.Top && thisDoneY <= windowDoneY) && (x >= window.Left && x <= windowDoneX))
              // This space is covered by the window corners intersects the this edges
              || ((windowDoneX >= x && windowDoneX <= thisDoneX) && (window.Top >= y && window.Top <= thisDoneY))
              || ((window.Left >= x && window.Left <= thisDoneX) && (windowDoneY >= y && windowDoneY <= thisDoneY)))
            {
              collision = true;
              break;
            }
          }

          if (!collision)
          {
            // Calculate the distance between the window centres
            int windowX = (int)(x + newWindow.Width / 2.0);
            int windowY = (int)(y + newWindow.Height / 2.0);

            // Not worth using sqrt, compare the squared distance
            int distance = Pow2(windowX - bigX) + Pow2(windowY - bigY);

            // Strict < keeps the first spot in row-by-row scan order when two are equally near.
            // For example, a 300×200 candidate at (8,8) has centre (158,108); with Big centred at
            // (960,540) its squared distance is 802² + 432² = 829828.
            if (bestDistance == null || distance < bestDistance)
            {
              // If we don't have anything yet or the distance is now better, save it
              bestDistance = distance;
              resultX = x;
              resultY = y;
            }
          }
        }
      }

      // If no grid spot is free, bestDistance stays null and the window is shown wherever it
      // already was.
      newWindow.Show();
      if (bestDistance != null)
      {
        // Done, display
        newWindow.Left = resultX;
        newWindow.Top = resultY;
      }
      newWindow.Activate();
    }

    public void ShowParticipants()
    {
      DisplayAtBestPosition(Participants);
    }

    public void ClosePowerPoint()
    {
      // The questions UI is rebuilt from the quiz before the PowerPoint window closes; PowerPoint
      // must be non-null here.
      Questions.CreateUserInterfaceFromQuiz();
      PowerPoint.Close();
      PowerPoint = null;
      Big.Show();

      if (isAboutToStart)
      {       
        // Re-runs the whole StartVoting sequence, including validation and the PowerPoint status
        // prompts, now that the PowerPoint window has closed.
        StartVoting();
      }
      else
      {
        Questions.Show();
        DisplayAtBestPosition(Questions);
      }
    }

    public void ShowPowerPoint(bool isAboutToStart)
    {
      // Remembered for ClosePowerPoint. Every other window is hidden, so the PowerPoint window is
      // the only one on screen.
      this.isAboutToStart = isAboutToStart;
      PowerPoint = new PowerPointWindow();
      Participants.Hide();
      Results.Hide();
      Questions.Hide();
      Small.Hide();
      Big.Hide();
      Settings.Hide();
      PowerPoint.Show();
      PowerPoint.Topmost = true;
    }

    public void ShowResults()
    {
      DisplayAtBestPosition(Results);
    }

    public void ShowQuestions()
    {
      DisplayAtBestPosition(Questions);
    }

    public void ShowSettings()
    {
      DisplayAtBestPosition(Settings);
    }

    public bool IsClosingAll { get; set; }

    public void CloseAll()
    {
      // Set before any window closes, so it is already true while each Close runs.
      IsClosingAll = true;

      Participants.Close();
      Results.Close();
      Questions.Close();
      Small.Close();
      Big.Close();
      Settings.Close();
      // PowerPoint is non-null only while its window exists, hence the check.
      if (PowerPoint != null) PowerPoint.Close();
    }

    public void StopVoting()
    {
      // Confirmation is asked only when records are unsaved, and answering No leaves the game
      // running.
      if (!WordvoteApp.TheApplication.IsRecordsSaved)
      {
        var prompt = PromptBox(Resources.MessageStopTitle, Resources.MessageStopBody, PromptTypeEnum.YesNo);
        if (prompt == PromptReturnEnum.No) return;
      }

      WordvoteApp.TheFactory.StopTheGame();
    }

    public void StartVoting()
    {
      // The question editor's contents are copied into the quiz before ErrorReport is read. A
      // non-null report is shown and voting does not start.
      WordvoteApp.TheWindowManager.Questions.UpdateQuizFromUserInterface();

      var error = WordvoteApp.TheFactory.ErrorReport;
      if (error != null)
      {
        PromptBox(Resources.MessageValidationErrorTitle, error, PromptTypeEnum.Ok);
        return;
      }

      // Starting clears the players below, so unsaved records or any existing player require a Yes
      // to continue.
      if (!WordvoteApp.TheApplication.IsRecordsSaved || WordvoteApp.TheRegister.Players.Count > 0)
      {
        var prompt = PromptBox(Resources.MessageUnsavedRecordsTitle, Resources.MessageUnsavedRecordsBody, PromptTypeEnum.YesNo);
        if (prompt == PromptReturnEnum.No) return;
      }

      // Check status of PowerPoint
      var status = WordvoteApp.ThePowerPointManager.LaunchStatus;
      PromptReturnEnum result;
      bool isPowerPointLaunch = false;
      bool isSlideShowLaunch = false;
      switch (status)
      {
        case LaunchStatusEnum.CorrectAttachmentsAndPowerPointLoaded:
          result = PromptBox(Resources.MessagePowerPointNoShowTitle, Resources.MessagePowerPointNoShowBody, PromptTypeEnum.YesNo);
          if (result == PromptReturnEnum.Yes)
          {
            isSlideShowLaunch = true;
          }
          break;

        // Yes opens the PowerPoint window, and No starts voting without it.
        case LaunchStatusEnum.NoAttachmentsAndSlideShowRunning:
        case LaunchStatusEnum.NoAttachmentsAndPowerPointLoaded:
          result = PromptBox(Resources.MessagePowerPointDetectedTitle, Resources.MessagePowerPointDetectedBody, PromptTypeEnum.YesNoCancel);
          if (result == PromptReturnEnum.Cancel) return;
          if (result == PromptReturnEnum.Yes)
          {
            isPowerPointLaunch = true;
          }
          break;

        case LaunchStatusEnum.HasAttachmentsAndNoPowerPoint:
          // The prompt only informs the user; voting then starts without PowerPoint.
          PromptBox(Resources.MessagePowerPointNotDetectedTitle, Resources.MessagePowerPointNotDetectedBody, PromptTypeEnum.Ok);
          break;

        // OK always leads to a repair and the PowerPoint window.
        case LaunchStatusEnum.IncompleteAttachmentsAndSlideShowRunning:  
        case LaunchStatusEnum.IncompleteAttachmentsAndPowerPointLoaded:
          result = PromptBox(Resources.MessagePowerPointIncompleteTitle, Resources.MessagePowerPointIncompleteBody, PromptTypeEnum.OkCancel);
          if (result == PromptReturnEnum.Cancel) return;
          isPowerPointLaunch = true;          
          break;

        case LaunchStatusEnum.MismatchingAttachmentsAndSlideShowRunning:
        case LaunchStatusEnum.MismatchingAttachmentsAndPowerPointLoaded:
          // OK continues without a repair or the PowerPoint window.
          result = PromptBox(Resources.MessagePowerPointMismatchTitle, Resources.MessagePowerPointMismatchBody, PromptTypeEnum.OkCancel);
          if (result == PromptReturnEnum.Cancel) return;
          break;
      }

      // Voting is not started on this path; ShowPowerPoint(true) makes ClosePowerPoint call
      // StartVoting again later.
      if (isPowerPointLaunch)
      {
        WordvoteApp.ThePowerPointManager.Repair();
        ShowPowerPoint(true);
      }
      else
      {
        WordvoteApp.TheRegister.Players.Clear();
        // The class list is free again for the new players to pick their names from.
        foreach (Identity identity in WordvoteApp.TheRegister.Identities)
        {
          identity.IsTaken = false;
          identity.TakenBy = null;
        }
        try
        {
          // The slide show runs only after StartTheGame returns without throwing. A
          // WordpadException from either call stops the game again.
          WordvoteApp.TheFactory.StartTheGame();

          if (isSlideShowLaunch)
          {
            WordvoteApp.ThePowerPointManager.RunSlideShow();
          }
        }
        catch (MILATOR.Response.Wordpad.Interface.WordpadException)
        {
          // Stop
          WordvoteApp.TheFactory.StopTheGame();
        }
      }
    }

    public void TryExit()
    {
      // Exit goes ahead when nothing is unsaved, after a successful save, or on No. Cancel, or a
      // Yes whose save leaves IsSaved false, returns without exiting.
      if (!WordvoteApp.TheApplication.IsSaved)
      {
        var prompt = PromptBox(Resources.MessageSaveChangesTitle, Resources.MessageSaveChangesOnExitBody, PromptTypeEnum.YesNoCancel);
        switch (prompt)
        {
          case PromptReturnEnum.Cancel:
            return;
          case PromptReturnEnum.Yes:
            WordvoteApp.TheApplication.OnFileSave();
            if (WordvoteApp.TheApplication.IsSaved) break;
            return;
          case PromptReturnEnum.No:
            break;
        }
      }

      WordvoteApp.TheApplication.ExitApplication();
    }

    public void OnPowerPointSlideChange(object sender, PowerPointEventArgs e)
    {
      // BeginInvoke queues the update on the thread that owns the Questions window and returns
      // without waiting for it.
      Questions.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
      {
        Questions.UpdateAttachPowerPoint(e.PresentationTitle, e.SlideIndex);
      }));
    }
  }
}
