/*
 * Password gate that MainPage navigates to when a password is set. It loads the data if needed and
 * compares the typed password with the stored one. On a match it sets IsVerified and navigates
 * back to MainPage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace MyBlackBook
{
    public partial class VerifyPage : PhoneApplicationPage
    {
        public VerifyPage()
        {
            InitializeComponent();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Data.Loaded)
            {
                Data.Load();
            }

        }

        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            if (txtPassword.Password == Data.AppSettings.Password)
            {
                Data.IsVerified = true;
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
            else
            {
                // A wrong entry clears IsVerified, so MainPage keeps redirecting here.
                Data.IsVerified = false;
                MessageBox.Show("Invalid password", "Information", MessageBoxButton.OK);
            }
        }
    }
}
