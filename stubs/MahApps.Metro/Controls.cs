// Stand-in for the MahApps.Metro controls that the program's XAML names (the package is not served
// here): plain WPF controls with the members the program calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>A window that takes its colours from the theme ThemeManager applied.</summary>
    public class MetroWindow : Window
    {
        public MetroWindow()
        {
            SetResourceReference(BackgroundProperty, "MahApps.Brushes.ThemeBackground");
            SetResourceReference(ForegroundProperty, "MahApps.Brushes.ThemeForeground");
        }
    }

    public class MetroProgressBar : ProgressBar
    {
    }

    /// <summary>A switch; turning it on runs OnCommand, turning it off runs OffCommand.</summary>
    public class ToggleSwitch : ToggleButton
    {
        public static readonly DependencyProperty IsOnProperty = DependencyProperty.Register(
            nameof(IsOn), typeof(bool), typeof(ToggleSwitch), new PropertyMetadata(false, OnIsOnChanged));

        public ToggleSwitch()
        {
            Content = "Off";
        }

        public bool IsOn
        {
            get => (bool)GetValue(IsOnProperty);
            set => SetValue(IsOnProperty, value);
        }

        public ICommand OnCommand { get; set; }

        public ICommand OffCommand { get; set; }

        protected override void OnToggle()
        {
            IsOn = !IsOn;
        }

        private static void OnIsOnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var toggle = (ToggleSwitch)d;
            var isOn = (bool)e.NewValue;
            toggle.IsChecked = isOn;
            toggle.Content = isOn ? "On" : "Off";
            var command = isOn ? toggle.OnCommand : toggle.OffCommand;
            if (command?.CanExecute(null) == true)
                command.Execute(null);
        }
    }
}
