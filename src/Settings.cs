/*
 * Per-app preferences that Data.Save persists next to the people list: the password, the sort
 * order and the currently selected person.
 */
namespace MyBlackBook
{
    public class Settings
    {
        public enum SortMethod
        {
            SM_LAST_NAME,
            SM_FIRST_NAME,
            SM_STARS_HIGH_LOW,
            SM_STARS_LOW_HIGH
        }

        /// <summary>
        /// Empty means no password; MainPage asks for verification only when this is non-empty.
        /// </summary>
        private string _password = string.Empty;
        private Person _selectedPerson;
        /// <summary>
        /// The default is first-name order, not the first enum member.
        /// </summary>
        private SortMethod _sortMethod = SortMethod.SM_FIRST_NAME;

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
            }
        }

        public SortMethod SortType
        {
            get
            {
                return _sortMethod;
            }

            set
            {
                _sortMethod = value;
            }
        }

        public Person SelectedPerson
        {
            get
            {
                return _selectedPerson;
            }

            set
            {
                _selectedPerson = value;
            }
        }
    }
}
