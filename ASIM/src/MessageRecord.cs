/*
 * Holds one retrieved message: when it was fetched, its own time, the source, title, body, link
 * and a read flag. The times are kept as plain strings and nothing here parses or checks them. The
 * Serializable attribute lets the whole record be written out and read back with the serializers
 * that honour it.
 */
using System;

namespace ASIM
{
    [Serializable]
    class MessageRecord
    {
        /// <summary>
        /// Kept apart from time: this is when the message was fetched, while time is the message's
        /// own timestamp. Neither value is parsed here.
        /// </summary>
        private string retrievingTime;

        public string RetrievingTime
        {
            get { return retrievingTime; }
            set { retrievingTime = value; }
        }
        private string time;

        public string Time
        {
            get { return time; }
            set { time = value; }
        }

        private string source;

        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        private string title;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string content;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        private string weblink;

        public string Weblink
        {
            get { return weblink; }
            set { weblink = value; }
        }

        private bool hasBeenRead;

        public bool HasBeenRead
        {
            get { return hasBeenRead; }
            set { hasBeenRead = value; }
        }

        /// <summary>
        /// Sets every field at once, in the same order as the parameters. No argument is checked,
        /// so null strings are stored as given.
        /// </summary>
        public MessageRecord(string retrievingTime, string time, string source, string title, string content, string weblink, bool hasBeenRead)
        {
            this.retrievingTime = retrievingTime;
            this.time = time;
            this.source = source;
            this.title = title;
            this.content = content;
            this.weblink = weblink;
            this.hasBeenRead = hasBeenRead;
        }

    }

}
