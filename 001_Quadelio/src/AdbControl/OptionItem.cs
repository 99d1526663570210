/*
 * Bindable option row that holds a title, a value text, a command and a checked flag.
 */
using System.Windows.Ink;
using System.Windows.Input;

namespace AdbControl
{
    public class OptionItem : ObservableObject
    {
        private string title = string.Empty;

        private string valueText = string.Empty;

        /// <summary>
        /// Null until assigned, since no default command is created.
        /// </summary>
        private ICommand command;

        private bool isChecked;

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public string Value
        {
            get
            {
                return valueText;
            }
            set
            {
                valueText = value;
            }
        }

        public ICommand Command
        {
            get
            {
                return command;
            }
            set
            {
                command = value;
            }
        }

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Only IsChecked goes through the inherited SetProperty, using the name from
                // Resources.agu(). Title, Value and Command write their fields directly, so
                // changes to them are not announced through that path.
                SetProperty(ref isChecked, value, Resources.agu());
            }
        }
    }
}
