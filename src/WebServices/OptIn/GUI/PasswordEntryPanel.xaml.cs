/*
 * Keeps a masked PasswordBox and a plain-text box holding the same text, and writes the password
 * to the model's PreparedPassword whenever the masked box changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.WebServices.OptIn.GUI
{
    /// <summary>
    /// A password box on an IPasswordEntryPanelModel, which can show the password in clear.
    /// </summary>
    public partial class PasswordEntryPanel : UserControl
    {
        public PasswordEntryPanel()
        {
            InitializeComponent();
        }

        private IPasswordEntryPanelModel Model
        {
            get { return (IPasswordEntryPanelModel)DataContext; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A null password loads as empty; setting it raises PasswordChanged, which fills the
            // clear text and writes the value back to the model.
            PasswordBox.Password = Model.PreparedPassword ?? string.Empty;
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Each handler writes only when the boxes differ, so the two boxes stop echoing each
            // other after one round; clear-text edits reach the model through this handler.
            if (ClearText.Text != PasswordBox.Password)
            {
                ClearText.Text = PasswordBox.Password;
            }

            Model.PreparedPassword = PasswordBox.Password;
        }

        private void OnClearTextChanged(object sender, TextChangedEventArgs e)
        {
            if (PasswordBox.Password != ClearText.Text)
            {
                PasswordBox.Password = ClearText.Text;
            }
        }

        private void OnShowCharactersClick(object sender, RoutedEventArgs e)
        {
            // An unset (null) check state counts as false.
            Model.DisplayPasswordCharacters(ShowCharacters.IsChecked == true);
        }
    }
}
