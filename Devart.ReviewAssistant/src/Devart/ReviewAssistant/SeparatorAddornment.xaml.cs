/*
 * Code-behind for a XAML user control, whose constructor only loads its markup.
 */
using System.Windows.Controls;
namespace Devart.ReviewAssistant
{
    public partial class SeparatorAddornment : UserControl
    {
        #region Construction
        public SeparatorAddornment()
        {
            InitializeComponent();
        }
        #endregion
    }
}
