/*
 * Attaches a drop-down of placeholder names to a button and inserts the chosen one into a text box
 * at the caret, replacing any selection. Each name is wrapped in VariableSeparator, so "Date" with
 * '%' appears and is inserted as "%Date%". Each click rebuilds the menu from the fixed Variables
 * list, and when the menu opens, AddingCustomVariables lets subscribers append extra entries.
 * VariableSelected lets subscribers change or cancel the inserted text. The menu is created on the
 * first click and disposed with the component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace NETCommon
{
    public class VariableExtension: Component
    {
        public VariableExtension()
        { }


        Button button = null;
        TextBox textBox = null;
        /// <summary>
        /// A null or empty entry becomes a separator line in the menu instead of an item.
        /// </summary>
        string[] variables = new string[] { };
        char variableSep = '%';

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Button Button
        {
            get { return button; }
            set { 
                SetupButton(false);
                button = value;
                SetupButton(true);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public TextBox TextBox
        {
            get { return textBox; }
            set { textBox = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string[] Variables
        {
            get { return variables; }
            set { variables = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public char VariableSeparator
        {
            get { return variableSep; }
            set { variableSep = value; }
        }

        /// <summary>
        /// Created lazily on the first click, so its two handlers are attached once; later clicks
        /// only clear and refill it.
        /// </summary>
        ContextMenuStrip ctx = null;
        void VariableButtonCommand(object sender, EventArgs a)
        {
            if (textBox == null)
                return;

            if (ctx == null)
            {
                ctx = new ContextMenuStrip();

                ctx.ItemClicked += new ToolStripItemClickedEventHandler((sender1, e) =>
                    {
                        // The clicked text, separators included, is both Name and initial Value,
                        // e.g. "%Date%".
                        VariableExtensionEventArgs e1 = new VariableExtensionEventArgs(e.ClickedItem.Text);
                        OnVariableSelected(e1);

                        if (e1.Cancel)
                            return;

                        string variable = e1.Value;

                        // Paste replaces the selected text when there is one and otherwise inserts
                        // at the caret, so both branches behave alike.
                        if (textBox.SelectionLength > 0)
                            textBox.Paste(variable);
                        else
                        {
                            textBox.Paste(variable);
                        }

                        // Focus goes back to the text box so typing can continue after the
                        // insertion.
                        textBox.Focus();
                    });

                // Opening runs on each Show, after the click handler has refilled the fixed items,
                // so custom entries are appended below them.
                ctx.Opening += new CancelEventHandler((t, e) =>
                {
                    CustomVariablesEventArgs ee = new CustomVariablesEventArgs();
                    OnAddingCustomVariables(ee);

                    string[] cust = ee.Variables;

                    Dictionary<string, string> fnalcust = new Dictionary<string, string>();
                    if (cust != null)
                    {
                        foreach (string c in cust)
                        {
                            fnalcust[c] = c;
                        }
                    }

                    // Iterating backwards keeps indexes valid while removing. Items with a Tag are
                    // custom entries from an earlier opening. An item that reads DUMMY in any case
                    // once the separators are trimmed, such as "%dummy%", is dropped as well.
                    for (int i = ctx.Items.Count - 1; i >= 0; i--)
                    {
                        if(ctx.Items[i].Text.ToUpper().Trim(variableSep) == "DUMMY")
                        {
                            ctx.Items.RemoveAt(i);
                            continue;
                        }
                        
                        if (ctx.Items[i].Tag != null)
                            ctx.Items.RemoveAt(i);                        
                    }

                    if (cust != null)
                    {
                        foreach (string c in cust)
                        {
                            // The Tag holds the bare name, which marks the item as custom so the
                            // next opening removes it.
                            ctx.Items.Add(this.variableSep.ToString() + c + this.variableSep.ToString()).Tag = c;
                        }
                    }
                });
            }
            else
                ctx.Items.Clear();
            
            if (variables != null)
            {
                foreach (string v in variables)
                {
                    if (string.IsNullOrEmpty(v))
                        ctx.Items.Add(new ToolStripSeparator());
                    else
                        ctx.Items.Add(this.variableSep.ToString() + v + this.variableSep.ToString());
                }
            }

            // Location is relative to the button's parent, so the parent converts it to screen
            // coordinates; adding Height places the menu just below the button.
            System.Drawing.Point p = button.Location;
            p = button.Parent.PointToScreen(p);
            ctx.Show(new System.Drawing.Point(p.X, p.Y + button.Height));
        }

        /// <summary>
        /// Subscribers may set Value to change the inserted text, or set Cancel to insert nothing.
        /// </summary>
        public event EventHandler<VariableExtensionEventArgs> VariableSelected;

        /// <summary>
        /// Exceptions thrown by subscribers are swallowed, so a failing handler does not stop the
        /// insertion.
        /// </summary>
        protected virtual void OnVariableSelected(VariableExtensionEventArgs e)
        {
            try
            {
                if (VariableSelected != null)
                    VariableSelected(this, e);
            }
            catch { 
            }
        }

        /// <summary>
        /// Subscribers fill Variables with bare names, which are wrapped in separators and listed
        /// after the fixed entries.
        /// </summary>
        public event EventHandler<CustomVariablesEventArgs> AddingCustomVariables;

        protected virtual void OnAddingCustomVariables(CustomVariablesEventArgs e)
        {
            try
            {
                if (AddingCustomVariables != null)
                    AddingCustomVariables(this, e);
            }
            catch { 
            }
        }

        void SetupButton(bool setup)
        {
            if (button == null)
                return;

            if (setup)
                button.Click += new EventHandler(VariableButtonCommand);
            else
                button.Click -= new EventHandler(VariableButtonCommand);
        }

        protected override void Dispose(bool disposing)
        {
 	        base.Dispose(disposing);

            // The menu is disposed only on an explicit Dispose, not from a finalizer.
            if (ctx != null & disposing)
            {
                ctx.Dispose();
                ctx = null;
            }
        }
    }

    public class VariableExtensionEventArgs : EventArgs
    {
        bool cancel = false;
        string name = "";
        string value = "";

        public VariableExtensionEventArgs(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        /// <summary>
        /// Value starts equal to Name.
        /// </summary>
        public VariableExtensionEventArgs(string name): this(name, name)
        { }

        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }

    public class CustomVariablesEventArgs : EventArgs
    {
        public string[] Variables { get; set; }

        public CustomVariablesEventArgs()
        {
            // Starts as an empty array, so an event with no subscribers adds nothing.
            Variables = new string[] { };
        }
    }
}
