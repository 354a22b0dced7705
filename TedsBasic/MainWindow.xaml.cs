/*
 * Code-behind for the main window: it makes a MainViewModel the data context and enables or
 * disables combobox101 from the selection in comboBox. A button shows the current culture's name,
 * and the remaining handlers are empty.
 */
namespace TedsBasic
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Globalization;
    using TedsBasic.ViewModel;

    /// <summary>Interaction logic for MainWindow.xaml.</summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
            this.DataContext = new MainViewModel();
        }

        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void comboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Indices 0 and 1 enable combobox101 and select its first item, while 2 and 3 disable
            // it and set its SelectedIndex to 100. Any other index, including -1 when nothing is
            // selected, leaves combobox101 unchanged.
            if (comboBox.SelectedIndex == 0)
            {
                combobox101.IsEnabled = true;
                combobox101.SelectedIndex = 0;
            }

            if (comboBox.SelectedIndex == 1)
            {
                combobox101.IsEnabled = true;
                combobox101.SelectedIndex = 0;
            }

            if (comboBox.SelectedIndex == 2)
            {
                combobox101.IsEnabled = false;
                combobox101.SelectedIndex = 100;
            }

            if (comboBox.SelectedIndex == 3)
            {
                combobox101.SelectedIndex = 100;
                combobox101.IsEnabled = false;
            }
        }

        private void ComboBox_SelectionChanged_2(object sender, SelectionChangedEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // CultureInfo.ToString gives the culture name, for example "en-US".
            MessageBox.Show(CultureInfo.CurrentCulture.ToString());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
