/*
 * Holds the app's shared state in static fields: the people list, the settings object, the trial
 * flag and the loaded and verified flags. Load reads people and settings from
 * IsolatedStorageSettings under two fixed keys, uses empty defaults when a key is missing, sorts
 * the list, and only then marks the data loaded. People and AppSettings stay null until Load runs,
 * so pages check Loaded before using them. Save writes both objects back, committing after each,
 * then re-sorts the list in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.IsolatedStorage;

namespace MyBlackBook
{
    public static class Data
    {
        private static bool _isLoaded = false;
        private static bool _isVerified = false;
        /// <summary>
        /// Starts as true, so the app counts as a trial until Load reads the license.
        /// </summary>
        private static bool _isTrial = true;

        private const string PEOPLE_SETTINGS_FILE_NAME = "PEOPLE";
        private const string SETTINGS_FILE_NAME = "SETTINGS";

        private static List<Person> _people;
        private static Settings _settings;

        public static bool IsTrial { get { return _isTrial; } }

        /// <summary>
        /// VerifyPage sets this flag. MainPage reads it to decide whether a non-empty stored
        /// password still requires a redirect to that page.
        /// </summary>
        public static bool IsVerified
        {
            get
            {
                return _isVerified;
            }

            set
            {
                _isVerified = value;
            }
        }

        public static bool Loaded
        {
            get
            {
                return _isLoaded;
            }
        }

        public static List<Person> People
        {
            get
            {
                return _people;
            }
        }

        public static Settings AppSettings
        {
            get
            {
                return _settings;
            }
        }

        public static void Load()
        {
            try
            {
                // If the license check throws, the catch below keeps the app in trial mode.
                Microsoft.Phone.Marketplace.LicenseInformation li = new Microsoft.Phone.Marketplace.LicenseInformation();
                _isTrial = li.IsTrial();
            }
            catch(Exception ex)
            {
                _isTrial = true;
            }

            // A missing key yields an empty list, so People is never null after Load.
            if (IsolatedStorageSettings.ApplicationSettings.Contains(PEOPLE_SETTINGS_FILE_NAME))
            {
                _people = (List<Person>)IsolatedStorageSettings.ApplicationSettings[PEOPLE_SETTINGS_FILE_NAME];
            }
            else
            {
                _people = new List<Person>();
            }

            if (IsolatedStorageSettings.ApplicationSettings.Contains(SETTINGS_FILE_NAME))
            {
                _settings = (Settings)IsolatedStorageSettings.ApplicationSettings[SETTINGS_FILE_NAME];
            }
            else
            {
                _settings = new Settings();
            }

            // The stars sorts compare p2 against p1 for high-to-low order, so ratings 3, 5, 1
            // become 5, 3, 1.
            if (_settings.SortType == Settings.SortMethod.SM_FIRST_NAME)
                _people.Sort((p1, p2) => { return p1.FirstName.CompareTo(p2.FirstName); });
            else if (_settings.SortType == Settings.SortMethod.SM_LAST_NAME)
                _people.Sort((p1, p2) => { return p1.LastName.CompareTo(p2.LastName); });
            else if (_settings.SortType == Settings.SortMethod.SM_STARS_HIGH_LOW)
                _people.Sort((p1, p2) => { return p2.Stars.CompareTo(p1.Stars); }); 
            else if (_settings.SortType == Settings.SortMethod.SM_STARS_LOW_HIGH)
                _people.Sort((p1, p2) => { return p1.Stars.CompareTo(p2.Stars); });

            // This is set last, so callers polling Loaded find People and AppSettings already
            // filled and sorted.
            _isLoaded = true;
        }

        public static void Save()
        {
            if (_people == null)
            {
                _people = new List<Person>();
            }

            IsolatedStorageSettings.ApplicationSettings[PEOPLE_SETTINGS_FILE_NAME] = _people;
            IsolatedStorageSettings.ApplicationSettings.Save();

            IsolatedStorageSettings.ApplicationSettings[SETTINGS_FILE_NAME] = _settings;
            IsolatedStorageSettings.ApplicationSettings.Save();

            if (_settings.SortType == Settings.SortMethod.SM_FIRST_NAME)
                _people.Sort((p1, p2) => { return p1.FirstName.CompareTo(p2.FirstName); });
            else if (_settings.SortType == Settings.SortMethod.SM_LAST_NAME)
                _people.Sort((p1, p2) => { return p1.LastName.CompareTo(p2.LastName); });
            else if (_settings.SortType == Settings.SortMethod.SM_STARS_HIGH_LOW)
                _people.Sort((p1, p2) => { return p2.Stars.CompareTo(p1.Stars); });
            else if (_settings.SortType == Settings.SortMethod.SM_STARS_LOW_HIGH)
                _people.Sort((p1, p2) => { return p1.Stars.CompareTo(p2.Stars); });
        }
    }
}
