/*
 * Represents a labeled time span with an optional key-value table of extra data. The properties
 * expose the stamps and label read-only, while code in the same assembly can still set the fields
 * directly.
 */
namespace Licensing
{
    using System;
    using System.Collections;

    internal class AnnotatedInterval
    {
        internal DateTime StartStamp;
        internal DateTime EndStamp;
        internal string LabelText;
        /// <summary>
        /// Stays null until Extras is first read, so intervals that never use extras allocate no
        /// table.
        /// </summary>
        internal Hashtable ExtrasTable;

        internal AnnotatedInterval(string labelText, DateTime startStamp, DateTime endStamp)
        {
            this.LabelText = labelText;
            this.StartStamp = startStamp;
            this.EndStamp = endStamp;
        }

        public DateTime StartTime
        {
            get
            {
                return this.StartStamp;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return this.EndStamp;
            }
        }

        public string Label
        {
            get
            {
                return this.LabelText;
            }
        }

        public IDictionary Extras
        {
            get
            {
                if (this.ExtrasTable == null)
                {
                    this.ExtrasTable = new Hashtable();
                }
                return this.ExtrasTable;
            }
        }

        internal bool HasExtras
        {
            get
            {
                // Checks the field rather than Extras, so asking does not create an empty table; a
                // created but empty table counts as having no extras.
                return ((this.ExtrasTable != null) && (this.ExtrasTable.Count > 0));
            }
        }
    }
}
