/*
 * Plain data record for one contact, stored in isolated settings as part of the people list and
 * displayed by PersonControl. Every field has a default: a new Person has empty strings, one star,
 * and a DOB equal to the moment it was constructed.
 */
using System;

namespace MyBlackBook
{
    public class Person
    {
        private string _lastName = string.Empty;
        private string _firstName = string.Empty;
        private DateTime _dob = DateTime.Now;
        private string _phoneNumber = string.Empty;

        private string _email = string.Empty;
        private string _notes = string.Empty;
        /// <summary>
        /// Star.Update reads this rating at positions 1 to 5, and the star sorts in Data use it
        /// too; nothing here limits its range.
        /// </summary>
        private int _stars = 1;
        /// <summary>
        /// Empty means no photo; otherwise it names a file in the app's isolated storage store.
        /// </summary>
        private string _photoFileName = string.Empty;
        private string _address = string.Empty;

        public string LastName
        {
            get
            {
                return _lastName;
            }

            set
            {
                _lastName = value;
            }
        }

        public string FirstName
        {
            get
            {
                return _firstName;
            }

            set
            {
                _firstName = value;
            }
        }

        public DateTime DOB
        {
            get
            {
                return _dob;
            }

            set
            {
                _dob = value;
            }
        }

        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }

            set
            {
                _phoneNumber = value;
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                _email = value;
            }
        }

        public string Notes
        {
            get
            {
                return _notes;
            }

            set
            {
                _notes = value;
            }
        }

        public int Stars
        {
            get
            {
                return _stars;
            }

            set
            {
                _stars = value;
            }
        }

        public string PhotoFileName
        {
            get
            {
                return _photoFileName;
            }

            set
            {
                _photoFileName = value;
            }
        }

        public string Address
        {
            get
            {
                return _address;
            }

            set
            {
                _address = value;
            }
        }

        /// <summary>
        /// Name order follows the current sort. Under SM_LAST_NAME, FirstName Ann and LastName Lee
        /// print as "Lee Ann"; under any other sort they print as "Ann Lee". This reads
        /// Data.AppSettings, so Data.Load must have run first.
        /// </summary>
        public override string ToString()
        {
            if (Data.AppSettings.SortType == Settings.SortMethod.SM_LAST_NAME)
                return _lastName + " " + _firstName;
            else
                return _firstName + " " + _lastName;

        }
    }
}
