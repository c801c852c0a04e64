/*
 * Gives ComboBox items different templates by where they are shown: DropDownTemplate inside the
 * open list, SelectedTemplate in the closed selection box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Devart.ReviewAssistant.View
{
    public class ComboBoxItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DropDownTemplate { get; set; }
        public DataTemplate SelectedTemplate { get; set; }

        public static bool IsChildOfComboBoxItem(DependencyObject obj)
        {
            // Walks visual parents up from the container but stops at the first ComboBox, so a
            // ComboBoxItem above it is ignored. A null start returns false, giving
            // SelectedTemplate.
            while(obj != null && !(obj is ComboBox))
            {
                if(obj is ComboBoxItem)
                    return true;

                obj = VisualTreeHelper.GetParent(obj);
            }

            return false;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(IsChildOfComboBoxItem(container))
                return DropDownTemplate;
            
            return SelectedTemplate;
        }
    }
}
