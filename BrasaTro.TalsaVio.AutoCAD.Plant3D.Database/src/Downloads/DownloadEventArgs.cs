/*
 * Event argument types for web request outcomes: one pairs an HttpWebRequest with the exception it
 * raised, the other reports success plus an optional exception, both exposing values through
 * read-only properties.
 */
using System;

namespace Downloads
{
    internal class WebRequestErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Internal fields stay writable within the assembly, though the public properties are
        /// read-only.
        /// </summary>
        internal System.Net.HttpWebRequest request;
        internal Exception error;

        internal WebRequestErrorEventArgs(System.Net.HttpWebRequest request, Exception error)
        {
            this.request = request;
            this.error = error;
        }

        public System.Net.HttpWebRequest Request
        {
            get
            {
                return request;
            }
        }

        public Exception Error
        {
            get
            {
                return error;
            }
        }
    }

    internal class OperationCompletedEventArgs : EventArgs
    {
        internal bool succeeded;
        internal Exception error;

        /// <summary>
        /// Both values are stored as given; nothing checks that a failure carries an error.
        /// </summary>
        public OperationCompletedEventArgs(bool succeeded, Exception error)
        {
            this.succeeded = succeeded;
            this.error = error;
        }

        public bool Succeeded
        {
            get
            {
                return succeeded;
            }
        }

        public Exception Error
        {
            get
            {
                return error;
            }
        }
    }
}
