using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace ExcelDBTools
{
    /// <summary>
    /// The cell of the grids' list columns: stores the picked item's ValueMember and shows its
    /// DisplayMember. .NET's combo box cell does this itself; Mono's stores and shows the text as
    /// it is, so under Mono this cell looks the item up in its DataSource both ways.
    /// </summary>
    public class ComboBoxValueCell : DataGridViewComboBoxCell
    {
        private static readonly bool mono = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// The member "to" of the first item whose member "from" reads as value; null when none does.
        /// </summary>
        private object lookup(object value, string from, string to)
        {
            foreach (object item in (IEnumerable)DataSource ?? new object[0])
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                if (value != null && Convert.ToString(properties[from].GetValue(item)) == Convert.ToString(value))
                {
                    return properties[to].GetValue(item);
                }
            }
            return null;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return base.GetFormattedValue(mono ? lookup(value, ValueMember, DisplayMember) : value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            return mono ? lookup(formattedValue, DisplayMember, ValueMember) : base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        /// <summary>
        /// Mono's editor opens on its list's first item; it opens on the cell's own item instead, so
        /// leaving the cell keeps its value.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            if (mono)
            {
                ComboBox editor = (ComboBox)DataGridView.EditingControl;
                editor.SelectedIndex = editor.FindStringExact(Convert.ToString(initialFormattedValue));
            }
        }
    }
}
