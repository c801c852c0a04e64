using System.Windows.Controls;

namespace c
{
    /// <summary>
    /// The frame of an options list: it holds the list as its content.
    /// </summary>
    public class ListContainer : ContentControl
    {
    }
}
