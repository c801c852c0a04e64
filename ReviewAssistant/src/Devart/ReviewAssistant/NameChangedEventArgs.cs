/*
 * Carries the previous and the new name for a rename notification in two read-only fields, which
 * the constructor sets once.
 */
using System;

namespace Devart.ReviewAssistant
{
    public class NameChangedEventArgs : EventArgs
    {
        public readonly string OldName;
        public readonly string NewName;

        public NameChangedEventArgs(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;
        }
    }
}
