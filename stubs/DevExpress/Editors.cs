// Stand-in for DevExpress.Xpf.Editors (date and combo box editors, edit settings, the filter
// control), which is not served: only the members that Devart.ReviewAssistant.Reports uses. See Xmlns.cs.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Editors
{
    public class EditValueChangingEventArgs : RoutedEventArgs
    {
        public object NewValue { get; set; }
        public bool IsCancel { get; set; }
    }

    public delegate void EditValueChangingEventHandler(object sender, EditValueChangingEventArgs e);

    public class DateEdit : Control
    {
        public DateTime DateTime { get; set; }
        public DateTime? MaxValue { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }

        /// <summary>
        /// Never raised in this stub; the library's DateEdit raises it before taking a new value,
        /// letting IsCancel reject it.
        /// </summary>
        public event EditValueChangingEventHandler EditValueChanging;
    }

    public class ComboBoxEdit : Control
    {
        public object ItemsSource { get; set; }
    }

    public class CustomComboBoxItem
    {
        public object DisplayValue { get; set; }
        public object EditValue { get; set; }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    public class BaseEditSettings : DependencyObject
    {
        public IValueConverter DisplayTextConverter { get; set; }
    }

    public class TextEditSettings : BaseEditSettings
    {
        public TextWrapping TextWrapping { get; set; }
    }

    public class ComboBoxEditSettings : BaseEditSettings
    {
        public bool IsTextEditable { get; set; }
        public bool ApplyItemTemplateToSelectedItem { get; set; }
        public object ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }
}

namespace DevExpress.Xpf.Editors.Filtering
{
    public class FilterColumn
    {
        public string FieldName { get; set; }
        public Type ColumnType { get; set; }
    }

    public class ClauseNode
    {
        public OperandProperty FirstOperand { get; set; }
    }

    public class ShowValueEditorEventArgs : EventArgs
    {
        public ClauseNode CurrentNode { get; set; }
        public BaseEditSettings CustomEditSettings { get; set; }
    }

    public delegate void ShowValueEditorEventHandler(object sender, ShowValueEditorEventArgs e);

    public class FilterControl : Control
    {
        public FilterControl()
        {
            FilterColumns = new List<FilterColumn>();
        }

        public bool ShowBorder { get; set; }
        public object SourceControl { get; set; }
        public CriteriaOperator FilterCriteria { get; set; }
        public IList<FilterColumn> FilterColumns { get; private set; }

        /// <summary>
        /// Never raised here, unlike the library, which raises it before showing a clause's value
        /// editor; FilterCriteria is only a stored value.
        /// </summary>
        public event ShowValueEditorEventHandler BeforeShowValueEditor;
    }
}
