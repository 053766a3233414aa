// Stand-in for Gardenor.Common.Controls' ComboListControl, an outside library that is not in this
// repository: a drop-down list of named values with a button that asks for the list to be refreshed.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Gardenor.Common.Controls
{
    public class ComboListControl : UserControl
    {
        private readonly ComboBox comboBox = new ComboBox();
        private readonly Button requestButton = new Button();

        public ComboListControl()
        {
            comboBox.Name = "ComboBox";
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Dock = DockStyle.Fill;
            comboBox.DisplayMember = "Key";
            comboBox.ValueMember = "Value";
            requestButton.Name = "RequestButton";
            requestButton.Text = "Refresh";
            requestButton.Dock = DockStyle.Right;
            requestButton.Click += (sender, e) => RequestButtonClick?.Invoke(this, e);
            Controls.Add(comboBox);
            Controls.Add(requestButton);
        }

        /// <summary>
        /// Raised when the refresh button is clicked.
        /// </summary>
        public event EventHandler RequestButtonClick;

        /// <summary>
        /// The chosen item's value; null when there is none.
        /// </summary>
        public object SelectedValue
        {
            get { return comboBox.SelectedIndex < 0 ? null : ((KeyValuePair<string, object>)comboBox.SelectedItem).Value; }
        }

        /// <summary>
        /// Replaces the list with the given names and values and chooses the first; callable from
        /// any thread.
        /// </summary>
        public void SetContent<T>(IEnumerable<KeyValuePair<string, T>> content)
        {
            List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();
            foreach (KeyValuePair<string, T> item in content)
                items.Add(new KeyValuePair<string, object>(item.Key, item.Value));
            MethodInvoker fill = () =>
            {
                comboBox.Items.Clear();
                foreach (KeyValuePair<string, object> item in items)
                    comboBox.Items.Add(item);
                comboBox.SelectedIndex = items.Count > 0 ? 0 : -1;
            };
            if (InvokeRequired)
                Invoke(fill);
            else
                fill();
        }
    }
}
