/*
 * Lets the user pick the contact sort order, set or clear a password, and open the Marketplace
 * upgrade and review pages. On load the shared data is loaded if needed, and UpdateUI sets the
 * checkboxes, password boxes and upgrade button from Data. The four sort checkboxes act as one
 * choice, because each Checked handler unchecks the other three. Save turns the checked box into
 * AppSettings.SortType, applies the password choice, calls Data.Save and returns to the main page,
 * unless the two passwords differ.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.IO.IsolatedStorage;

namespace MyBlackBook
{
    public partial class SettingsPage : PhoneApplicationPage
    {
        public SettingsPage()
        {
            InitializeComponent();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Data.Load runs only if nothing has loaded the data yet.
                if (!Data.Loaded)
                {
                    Data.Load();
                }

                UpdateUI();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to load data.", "Information", MessageBoxButton.OK);
            }

        }

        private void UpdateUI()
        {
            // hide and unhide upgrade button
            if (Data.IsTrial == true)
            {
                btnUpgrade.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                btnUpgrade.Visibility = System.Windows.Visibility.Collapsed;
            }

            // check sort type
            if (Data.AppSettings.SortType == Settings.SortMethod.SM_FIRST_NAME)
            {
                chkFirstName.IsChecked = true;
                chkLastName.IsChecked = false;
                chkStarsHighLow.IsChecked = false;
                chkStarsLowHigh.IsChecked = false;
            }
            else if (Data.AppSettings.SortType == Settings.SortMethod.SM_LAST_NAME)
            {
                chkFirstName.IsChecked = false;
                chkLastName.IsChecked = true;
                chkStarsHighLow.IsChecked = false;
                chkStarsLowHigh.IsChecked = false;
            }
            else if (Data.AppSettings.SortType == Settings.SortMethod.SM_STARS_HIGH_LOW)
            {
                chkFirstName.IsChecked = false;
                chkLastName.IsChecked = false;
                chkStarsHighLow.IsChecked = true;
                chkStarsLowHigh.IsChecked = false;
            }
            else if (Data.AppSettings.SortType == Settings.SortMethod.SM_STARS_LOW_HIGH)
            {
                chkFirstName.IsChecked = false;
                chkLastName.IsChecked = false;
                chkStarsHighLow.IsChecked = false;
                chkStarsLowHigh.IsChecked = true;
            }

            // check passwords need to be cleared on the control when accessed
            if (Data.AppSettings.Password.Length > 0)
            {
                // If setting IsChecked raises chkPassword_Checked, that handler writes the same
                // stored password into both boxes, so the result is unchanged.
                chkPassword.IsChecked = true;
                txtPassword.Password = Data.AppSettings.Password;
                txtVerifyPassword.Password = Data.AppSettings.Password;
            }
            else
            {
                // With no stored password, both boxes are blanked and protection shows as off.
                chkPassword.IsChecked = false;
                txtPassword.Password = string.Empty;
                txtVerifyPassword.Password = string.Empty;
            }
        }

        /// <summary>
        /// The guard makes the handler act only when its own box is checked, so unchecking the
        /// other three cannot re-enter this code. Unchecking the checked box by hand leaves none
        /// checked.
        /// </summary>
        private void chkFirstName_Checked(object sender, RoutedEventArgs e)
        {
            if (chkFirstName.IsChecked == true)
            {
                chkLastName.IsChecked = false;
                chkStarsHighLow.IsChecked = false;
                chkStarsLowHigh.IsChecked = false;
            }
        }

        private void chkLastName_Checked(object sender, RoutedEventArgs e)
        {
            if (chkLastName.IsChecked == true)
            {
                chkFirstName.IsChecked = false;
                chkStarsHighLow.IsChecked = false;
                chkStarsLowHigh.IsChecked = false;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // Each box is tested in turn, so if several were checked the last one, stars low to
            // high, would win. If none is checked, SortType keeps its earlier value.
            if (chkFirstName.IsChecked == true)
            {
                Data.AppSettings.SortType = Settings.SortMethod.SM_FIRST_NAME;
            }

            if (chkLastName.IsChecked == true)
            {
                Data.AppSettings.SortType = Settings.SortMethod.SM_LAST_NAME;
            }

            if (chkStarsHighLow.IsChecked == true)
            {
                Data.AppSettings.SortType = Settings.SortMethod.SM_STARS_HIGH_LOW;
            }

            if (chkStarsLowHigh.IsChecked == true)
            {
                Data.AppSettings.SortType = Settings.SortMethod.SM_STARS_LOW_HIGH;
            }

            // The sort type above is already set in memory. On a password mismatch nothing is
            // saved and the page stays open, so that change waits for a later Data.Save.
            if (chkPassword.IsChecked == true)
            {
                // Two blank boxes match, so a checked box with no password stores an empty string,
                // just as the else branch does, but with IsVerified set to true.
                if (txtPassword.Password == txtVerifyPassword.Password)
                {
                    Data.AppSettings.Password = txtVerifyPassword.Password;
                    Data.IsVerified = true; // this will allow the application to remain open with the correct password
                    Data.Save();
                    NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                }
                else
                {
                    Data.IsVerified = false;
                    MessageBox.Show("Passwords do not match please try again.", "Information", MessageBoxButton.OK);
                }
            }
            else
            {
                // Turning protection off clears the stored password and IsVerified before saving.
                Data.IsVerified = false;
                Data.AppSettings.Password = string.Empty;
                Data.Save();
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// Refills both boxes from the stored password when the box is checked, or blanks them when
        /// none is stored.
        /// </summary>
        private void chkPassword_Checked(object sender, RoutedEventArgs e)
        {
            // this is so when a password is active the check box can disable password protection
            if (Data.AppSettings.Password.Length > 0)
            {
                txtVerifyPassword.Password = Data.AppSettings.Password;
                txtPassword.Password = Data.AppSettings.Password;
            }
            else
            {
                txtVerifyPassword.Password = string.Empty;
                txtPassword.Password = string.Empty;
            }

        }

        /// <summary>
        /// Only the boxes are cleared; the stored password stays until btnSave_Click saves the
        /// unchecked state.
        /// </summary>
        private void chkPassword_Unchecked(object sender, RoutedEventArgs e)
        {
            txtVerifyPassword.Password = string.Empty;
            txtPassword.Password = string.Empty;
        }

        /// <summary>
        /// Follows the same one-choice rule as chkFirstName_Checked, for the high-to-low stars box.
        /// </summary>
        private void chkStarsHighLow_Checked(object sender, RoutedEventArgs e)
        {
            if (chkStarsHighLow.IsChecked == true)
            {
                chkFirstName.IsChecked = false;
                chkLastName.IsChecked = false;
                chkStarsLowHigh.IsChecked = false;
            }
        }

        /// <summary>
        /// Follows the same one-choice rule, for the low-to-high stars box.
        /// </summary>
        private void chkStarsLowHigh_Checked(object sender, RoutedEventArgs e)
        {
            if (chkStarsLowHigh.IsChecked == true)
            {
                chkFirstName.IsChecked = false;
                chkLastName.IsChecked = false;
                chkStarsHighLow.IsChecked = false;
            }
        }

        /// <summary>
        /// Opens the Marketplace detail page for the application whose identifier is set below.
        /// </summary>
        private void Upgrade()
        {
            MarketplaceDetailTask ask = new MarketplaceDetailTask();
            ask.ContentType = MarketplaceContentType.Applications;
            ask.ContentIdentifier = "00000000-0000-0000-0000-000000000000"; // My Black Book Gold Key
            ask.Show();
        }

        /// <summary>
        /// UpdateUI shows this button only while Data.IsTrial is true.
        /// </summary>
        private void btnUpgrade_Click(object sender, RoutedEventArgs e)
        {
            Upgrade();
        }

        /// <summary>
        /// Opens the Marketplace review page for the running app.
        /// </summary>
        private void btnReviewApp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MarketplaceReviewTask rt = new MarketplaceReviewTask();
                rt.Show();
            }
            catch (Exception ex)
            {

            }
        }

    }
}
