/*
 * Plain data holder for one message: an id, an integer type code, sender and receiver as strings,
 * the send time, an integer read flag and the text content. Each property only reads or writes its
 * backing field, with no checks.
 */
using System;

namespace LoginInformation.Modle
{
    public class InstantMsg
    {
        private int _id;
        private int _msgtype;
        private string _sender;
        private string _receiver;
        /// <summary>
        /// Until set, this holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime _sendtime;
        /// <summary>
        /// An int rather than a bool, so values other than 0 and 1 are stored unchanged.
        /// </summary>
        private int _isread;
        private string _content;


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
        public int msgType
        {
            get
            {
                return _msgtype;
            }
            set
            {
                _msgtype = value;
            }
        }
        public string sender
        {
            get
            {
                return _sender;
            }
            set
            {
                _sender = value;
            }
        }
        public string receiver
        {
            get
            {
                return _receiver;
            }
            set
            {
                _receiver = value;
            }
        }
        public DateTime sendTime
        {
            get
            {
                return _sendtime;
            }
            set
            {
                _sendtime = value;
            }
        }
        public int isRead
        {
            get
            {
                return _isread;
            }
            set
            {
                _isread = value;
            }
        }
        public string content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
            }
        }
    }
}
