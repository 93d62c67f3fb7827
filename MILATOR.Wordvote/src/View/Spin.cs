using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// A whole-number box with up and down buttons; the arrow keys step it too. Text that is not a
    /// number is put back to the current value when the box loses focus.
    /// </summary>
    public class Spin : UserControl
    {
        private readonly TextBox textBox = new TextBox();
        private int current;

        /// <summary>
        /// Raised after every change of Value, whether typed, stepped or set by code.
        /// </summary>
        public event RoutedEventHandler ValueChanged;

        public Spin()
        {
            var up = new RepeatButton() { Content = "\u25B2", FontSize = 7, Padding = new Thickness(3, 0, 3, 0), Focusable = false };
            var down = new RepeatButton() { Content = "\u25BC", FontSize = 7, Padding = new Thickness(3, 0, 3, 0), Focusable = false };
            up.Click += (sender, e) => Value = current + 1;
            down.Click += (sender, e) => Value = current - 1;

            textBox.Text = "0";
            textBox.MinWidth = 32;
            textBox.VerticalContentAlignment = VerticalAlignment.Center;
            textBox.TextChanged += (sender, e) =>
            {
                int typed;
                if (int.TryParse(textBox.Text, out typed))
                    ChangeValue(typed, false);
            };
            textBox.LostKeyboardFocus += (sender, e) => textBox.Text = current.ToString();
            textBox.PreviewKeyDown += (sender, e) =>
            {
                if (e.Key == Key.Up)
                    Value = current + 1;
                else if (e.Key == Key.Down)
                    Value = current - 1;
            };

            var buttons = new UniformGrid() { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(textBox);
            Content = panel;
        }

        public int Value
        {
            get { return current; }
            set { ChangeValue(value, true); }
        }

        private void ChangeValue(int newValue, bool updateText)
        {
            if (newValue == current)
                return;

            current = newValue;
            if (updateText)
                textBox.Text = current.ToString();

            if (ValueChanged != null)
                ValueChanged(this, new RoutedEventArgs());
        }
    }
}
