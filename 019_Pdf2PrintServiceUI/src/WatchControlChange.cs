/*
 * Records whether any registered Windows Forms input control has been edited since the flag was
 * last cleared. AddControl hooks each control's change event to a handler that only sets IsChanged
 * to true. Callers reset the flag with Nochanges and read it with AreChanges.
 */
using System;
using System.Windows.Forms;

namespace Pdf2PrintServiceUI {
    class WatchControlChange {
        public WatchControlChange() {
            this.IsChanged = false;
        }
        public bool IsChanged { get; set; }
        public void Nochanges() {
            this.IsChanged = false;
        }
        public bool AreChanges() {
            return this.IsChanged;
        }
        /// <summary>
        /// Picks the event by the control's runtime type, and controls of any other type get no
        /// handler. Setting a value in code also raises these events, so filling controls after
        /// registering them sets the flag unless Nochanges is called afterwards. Registering a
        /// control twice adds a second handler, which only sets the same flag again.
        /// </summary>
        public void AddControl(Control ctrl) {
            if (ctrl is TextBox) {
                (ctrl as TextBox).TextChanged += WatchControlChange_TextChanged;
            } else if (ctrl is NumericUpDown) {
                (ctrl as NumericUpDown).ValueChanged += WatchControlChange_ValueChanged;
            } else if (ctrl is CheckBox) {
                (ctrl as CheckBox).CheckedChanged += WatchControlChange_CheckedChanged;
            } else if (ctrl is ComboBox) {
                (ctrl as ComboBox).SelectedIndexChanged += WatchControlChange_SelectedIndexChanged;
            } else if (ctrl is RadioButton) {
                (ctrl as RadioButton).CheckedChanged += WatchControlChange_CheckedChanged;
            }
        }
        private void WatchControlChange_SelectedIndexChanged(object sender, EventArgs e) {
            this.IsChanged = true;
        }
        private void WatchControlChange_CheckedChanged(object sender, EventArgs e) {
            this.IsChanged = true;
        }
        private void WatchControlChange_ValueChanged(object sender, EventArgs e) {
            this.IsChanged = true;
        }
        private void WatchControlChange_TextChanged(object sender, EventArgs e) {
            this.IsChanged = true;
        }
    }
}
