/*
 * A Label subclass that adds no members of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace ConnectionDialogs
{
    internal sealed class CaptionLabel : Label
    {
        public CaptionLabel()
        {
        }
    }
}
