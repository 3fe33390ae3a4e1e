/*
 * Modal dialog that asks for a kiosk password. Password is filled only after OK with at least 8
 * characters; Cancel leaves it empty.
 */
using System.Windows;

namespace Win11Debloater
{
    public partial class PromptPasswordWindow : Window
    {
        public string Password { get; private set; } = "";

        public PromptPasswordWindow()
        {
            InitializeComponent();
            // Puts the caret in the password box as soon as the dialog appears.
            Loaded += (_, _) => Pwd.Focus();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (Pwd.Password.Length < 8)
            {
                MessageBox.Show(this, "Use at least 8 characters for the kiosk password.", "Password", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            Password = Pwd.Password;
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
