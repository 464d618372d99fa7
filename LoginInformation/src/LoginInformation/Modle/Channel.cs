/*
 * Plain data holder for one channel entry tied to a user: its id and sequence, a title, icon name
 * and target URL, three integer display settings, a free-form parameter string and a newest flag.
 * Every property just reads or writes its own backing field, with no validation, conversion or
 * change notification, so whatever a caller assigns is kept as given.
 */
namespace LoginInformation.Modle
{
    public class Channel
    {
        /// <summary>
        /// Holds the id of the user the channel belongs to, kept as a string while the channel's
        /// own id is an int.
        /// </summary>
        private string _userid;
        private int _id;
        /// <summary>
        /// Stored as given; nothing in this class orders channels by it or checks it for
        /// duplicates.
        /// </summary>
        private int _sequence;
        private string _title;
        private string _iconname;
        private string _targeturl;
        /// <summary>
        /// isMax, isVisible and sidebarMode are plain ints, so any value is accepted and this class
        /// gives no meaning to particular numbers.
        /// </summary>
        private int _ismax;
        private int _isvisible;
        private int _sidebarmode;
        /// <summary>
        /// Kept as one unparsed string; splitting or decoding it is left to whoever reads it.
        /// </summary>
        private string _parameters;
        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        private bool _isNewest;
        public string userId
        {
            get
            {
                return _userid;
            }
            set
            {
                _userid = value;
            }
        }
        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        public int sequence
        {
            get
            {
                return _sequence;
            }
            set
            {
                _sequence = value;
            }
        }
        public string title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        public string iconName
        {
            get
            {
                return _iconname;
            }
            set
            {
                _iconname = value;
            }
        }
        public string targetURL
        {
            get
            {
                return _targeturl;
            }
            set
            {
                _targeturl = value;
            }
        }
        public int isMax
        {
            get
            {
                return _ismax;
            }
            set
            {
                _ismax = value;
            }
        }
        public int isVisible
        {
            get
            {
                return _isvisible;
            }
            set
            {
                _isvisible = value;
            }
        }
        public int sidebarMode
        {
            get
            {
                return _sidebarmode;
            }
            set
            {
                _sidebarmode = value;
            }
        }
        public string parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
            }
        }
        public bool isNewest
        {
            get
            {
                return _isNewest;
            }
            set
            {
                _isNewest = value;
            }
        }
       
    }
}
