/*
 * Shows the people list once the shared data is ready, behind an optional password. The Loaded
 * handler triggers Data.Load, and a one-second DispatcherTimer polls until Data.Loaded is true. It
 * then removes the ad area for non-trial licenses and either redirects to VerifyPage or binds the
 * list. It stops after every row control reports Loaded and the progress bar has been swapped for
 * the list. The buttons and the selection handler keep Data.AppSettings.SelectedPerson set to the
 * highlighted person and persist it with Data.Save before navigating.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;

namespace MyBlackBook
{
    public partial class MainPage : PhoneApplicationPage
    {
        System.Windows.Threading.DispatcherTimer _timer;

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            
            // The timer ticks every second and only the tick handler stops it, either when
            // redirecting to VerifyPage or once every row has loaded.
            _timer = new System.Windows.Threading.DispatcherTimer();
            _timer.Interval = new TimeSpan(0, 0, 0, 1);
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Start();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Data.Loaded)
            {
                Data.Load();
                
              
            }
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            if (Data.Loaded)
            {
                if (!Data.IsTrial)
                {
                    // Remove returns true only while adSpace is still a child, so the list grows
                    // by 80 just once, not on every tick.
                    if (adStack.Children.Remove(adSpace))
                        lstPeople.Height += 80;
                }
  

                // An empty password skips verification. A stored password keeps redirecting until
                // VerifyPage sets IsVerified.
                if (Data.AppSettings.Password.Length > 0 && Data.IsVerified == false)
                {
                    _timer.Stop();
                    NavigationService.Navigate(new Uri("/VerifyPage.xaml", UriKind.Relative));
                }
                else
                {
                    // Binding only while ItemsSource is null stops repeated ticks from rebuilding
                    // the row controls.
                    if (lstPeople.ItemsSource == null)
                    {
                        DataBind();
                    }
                }

                if (lstPeople.ItemsSource!= null)
                {
                    bool loaded = true;
                    // With no people the loop runs zero times and loaded stays true, so an empty
                    // list appears at once.
                    foreach (PersonControl p in lstPeople.Items)
                    {
                        if (p.Loaded == false)
                        {
                            loaded = false;
                            break;
                        }
                    }

                    if (loaded == true)
                    {
                        lstPeople.Visibility = Visibility.Visible;
                        prgBar.Visibility = Visibility.Collapsed;
                        _timer.Stop();
                    }
                }
            }
        }

        private void DataBind()
        {
            List<PersonControl> result = new List<PersonControl>();

            foreach (Person p in Data.People)
            {
                result.Add(new PersonControl(p));

               
            }

            // Clearing ItemsSource first makes the list drop its old rows before it takes the new
            // ones, as after a delete.
            lstPeople.ItemsSource = null; 
            lstPeople.ItemsSource = result;
           
            
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Clears any earlier selection and saves it before opening NewPersonPage; the edit
            // button opens the same page with a person set.
            Data.AppSettings.SelectedPerson = null;
            Data.Save();
            NavigationService.Navigate(new Uri("/NewPersonPage.xaml", UriKind.Relative));
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (lstPeople.SelectedItem != null)
            {
                

                Data.AppSettings.SelectedPerson = ((PersonControl)lstPeople.SelectedItem).LoadedPerson;
                Data.Save();
                NavigationService.Navigate(new Uri("/NewPersonPage.xaml", UriKind.Relative));
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (lstPeople.SelectedItem != null)
            {
                Data.AppSettings.SelectedPerson = ((PersonControl)lstPeople.SelectedItem).LoadedPerson ;
                if (MessageBox.Show("Are you sure you want to delete " + Data.AppSettings.SelectedPerson.ToString() + "?", "Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    if (Data.AppSettings.SelectedPerson != null)
                    {
                        IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication();
                        // Removing the photo is best effort: a failed delete only shows a message,
                        // and the person below is still removed and saved.
                        if (Data.AppSettings.SelectedPerson.PhotoFileName != string.Empty)
                        {
                            if (myStore.FileExists(Data.AppSettings.SelectedPerson.PhotoFileName) == true)
                            {
                                try
                                {
                                    myStore.DeleteFile(Data.AppSettings.SelectedPerson.PhotoFileName);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Unable to delete saved image.", "Information", MessageBoxButton.OK);
                                }
                            }
                        }
                    }
                    // Remove matches by reference because Person does not override Equals.
                    // LoadedPerson is the same object DataBind took from Data.People, so the
                    // matching entry is removed.
                    Data.People.Remove(Data.AppSettings.SelectedPerson);
                    Data.AppSettings.SelectedPerson = null;
                    Data.Save();
                    DataBind();

                }
            }
        }

        private void lstPeople_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstPeople.SelectedItem != null)
            {
                PersonControl pCont = (PersonControl)(lstPeople.SelectedItem);
                Data.AppSettings.SelectedPerson = pCont.LoadedPerson;

                btnEdit.Visibility = Visibility.Visible;
                btnDelete.Visibility = Visibility.Visible;

                // Every row is reset to Unselected before the chosen one is highlighted, so only
                // one row shows the Selected state.
                foreach(PersonControl p in ( lstPeople.Items))
                {
                    p.HideSelection();
                }
                pCont.ShowSelection();
            }
            else
            {
                btnEdit.Visibility = Visibility.Collapsed;
                btnDelete.Visibility = Visibility.Collapsed;
            }
        }

        private void ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            ApplicationBarMenuItem item = (ApplicationBarMenuItem)sender;
            // Routing depends on the menu item's displayed text, so changing that text in XAML
            // stops the item from navigating.
            if (item.Text == "Settings")
            {
                NavigationService.Navigate(new Uri("/SettingsPage.xaml", UriKind.Relative));
            }
            else if(item.Text == "About")
            {
                NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
            }
        }

    }
}
