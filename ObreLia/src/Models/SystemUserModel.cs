/*
 * Describes a system user account: login name, password, active flag, identity and contact
 * details, profile, and assigned events. The ten private fields each back one property whose
 * accessors copy the value straight through with no checks, so null or empty strings are stored as
 * given. The remaining members are auto-properties.
 */
using System.Collections.Generic;

namespace ObreLia.Models
{
    public class SystemUserModel
    {
        private int _systemUserId;
        private string _systemUser;
        /// <summary>
        /// Held as whatever text is assigned; this class does no hashing or masking.
        /// </summary>
        private string _password;
        /// <summary>
        /// Defaults to false, so a new instance reads as inactive until isActive is set.
        /// </summary>
        private bool _isActive;
        private string _identification;
        private string _names;
        private string _personalEmail;
        private string _cell;
        private int _profileId;
        private string _profileDescription;

        public int SystemUserId
        {
            get
            {
                return _systemUserId;
            }
            set
            {
                _systemUserId = value;
            }
        }

        public string SystemUser
        {
            get
            {
                return _systemUser;
            }
            set
            {
                _systemUser = value;
            }
        }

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

        public bool isActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
            }
        }

        public string Identification
        {
            get
            {
                return _identification;
            }
            set
            {
                _identification = value;
            }
        }


        public string Names
        {
            get
            {
                return _names;
            }
            set
            {
                _names = value;
            }
        }

        public string PersonalEmail
        {
            get
            {
                return _personalEmail;
            }
            set
            {
                _personalEmail = value;
            }
        }

        public string Cell
        {
            get
            {
                return _cell;
            }
            set
            {
                _cell = value;
            }
        }

        /// <summary>
        /// ProfileId and ProfileDescription are set independently; nothing here keeps them
        /// consistent.
        /// </summary>
        public int ProfileId
        {
            get
            {
                return _profileId;
            }
            set
            {
                _profileId = value;
            }
        }

        public string ProfileDescription
        {
            get
            {
                return _profileDescription;
            }
            set
            {
                _profileDescription = value;
            }
        }


        /// <summary>
        /// Not initialised, so it stays null until assigned; check before iterating. Events is a
        /// separate string and is not derived from this list.
        /// </summary>
        public List<string> SelectedEvents { get; set; }
        public string Events { get; set; }

        /// <summary>
        /// Field1 to Field3 are free strings with no meaning given by this class.
        /// </summary>
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
    }
}
