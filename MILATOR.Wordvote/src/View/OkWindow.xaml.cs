namespace MILATOR.Wordvote.View
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using MILATOR.Wordvote.Logic;

  /// <summary>
  /// Interaction logic for OkWindow.xaml.
  /// </summary>
  public partial class OkWindow : Window
  {
    /// <summary>
    /// Gets the prompt return.
    /// </summary>
    /// <value>The prompt return.</value>
    public PromptReturnEnum PromptReturn { get; private set; }

    /// <summary>
    /// Constructs a new instance of the <see cref="OkWindow"/> class.
    /// </summary>
    /// <param name="titleText">The title text.</param>
    /// <param name="bodyText">The body text.</param>
    /// <param name="useCancel">Set to true to use the cancel button; false to hide it.</param>
    public OkWindow(string titleText, string bodyText, bool useCancel)
    {
      this.InitializeComponent();

      // With no Cancel button the only ways to close the dialog are OK, Return or O.
      if (useCancel)
      {
        this.CancelButton.Visibility = Visibility.Visible;
      }
      else
      {
        this.CancelButton.Visibility = Visibility.Collapsed;
      }
      
      this.MouseDown += (sender, e) =>
      {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
          this.DragMove();
        }
      };

      this.TitleText.Text = titleText;
      this.BodyText.Text = bodyText;

      this.OkButton.Click += (sender, e) =>
      {
        // PromptReturn is set before Close so the caller can read it after the dialog returns.
        this.PromptReturn = PromptReturnEnum.Ok;
        this.Close();
      };

      this.CancelButton.Click += (sender, e) =>
      {
        this.PromptReturn = PromptReturnEnum.Cancel;
        this.Close();
      };

      this.KeyUp += (sender, e) =>
        {
          switch (e.Key)
          {
            // Return and O close without setting PromptReturn, so the result is whatever it
            // already held.
            case Key.Return:
            case Key.O:
              this.Close();
              break;
            case Key.Escape:
            case Key.C:
              // Escape and C cancel, as the Cancel button does.
              this.PromptReturn = PromptReturnEnum.Cancel;
              this.Close();
              break;
          }
        };
    }
  }
}
