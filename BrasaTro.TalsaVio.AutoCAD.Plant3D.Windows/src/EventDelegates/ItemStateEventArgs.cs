/*
 * Carries a success flag and an exception to event handlers; the fields are internal, so code in
 * the same assembly can change them after construction.
 */
using System;

namespace EventDelegates
{
    internal class ItemStateEventArgs : EventArgs
    {
        internal bool SucceededValue;

        internal Exception ErrorValue;

        public ItemStateEventArgs(bool succeeded, Exception error)
        {
            this.SucceededValue = succeeded;
            this.ErrorValue = error;
        }

        public bool Succeeded => this.SucceededValue;

        public Exception Error => this.ErrorValue;
    }
}
