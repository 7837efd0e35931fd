using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace NETCommon.UI.Controls
{
    /// <summary>
    /// Verwaltet eine Combobox an die Namen von Farben gebunden werden. Die ComboBox kann in den DesignerProperties zugewiesen werden.
    /// </summary>
    public class ColorComboBoxExtension : Component
    {
        /// <summary>
        /// Items of this combo are only ever Color values added by FillColors; DrawItem and
        /// SelectedColor cast them back.
        /// </summary>
        ComboBox comboBox = null;

        /// <summary>
        /// Konstruktor, um anhand einer Combobox eine Instanz zu erstellen
        /// </summary>
        public ColorComboBoxExtension(ComboBox comboBox)
        {
            this.comboBox = comboBox;
        }
        /// <summary>
        /// Default-Konstruktor
        /// </summary>
        public ColorComboBoxExtension()
            : this(null)
        {
        }

        #region ComboBox
        /// <summary>
        /// Zugriffsfunktionen auf die Instanz der ComboBox
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Browsable(true)
        ]
        public ComboBox ComboBox
        {
            get { return comboBox; }
            set
            {
                //--- ComboBox verbinden ---//
                if (comboBox != null)
                {
                    // The previous combo is restored to a plain drop-down and its colour items are
                    // removed.
                    comboBox.DrawItem -= new DrawItemEventHandler(DrawItem);
                    comboBox.MeasureItem -= new MeasureItemEventHandler(MeasureItem);
                    comboBox.SelectedIndexChanged -= new EventHandler(SelectedIndexChanged);
                    comboBox.DrawMode = DrawMode.Normal;
                    comboBox.DropDownStyle = ComboBoxStyle.DropDown;
                    comboBox.Items.Clear();
                }

                comboBox = value;

                if (comboBox != null)
                {
                    // Handlers are attached before FillColors, so selecting Black at the end of
                    // filling raises SelectedColorChanged once.
                    comboBox.DrawItem += new DrawItemEventHandler(DrawItem);
                    comboBox.MeasureItem += new MeasureItemEventHandler(MeasureItem);
                    comboBox.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);
                    // Owner drawing is needed for the colour swatches. DropDownList stops free
                    // text that could not be cast to Color.
                    comboBox.DrawMode = DrawMode.OwnerDrawFixed;
                    comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    FillColors();
                }
            }
        }
        #endregion

        #region Eventsfunktionen verarbeiten
        private void MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (comboBox == null) return;
            e.ItemHeight = 20;
            e.ItemWidth = comboBox.Width;
        }

        private void DrawItem(object sender, DrawItemEventArgs e)
        {
            if (comboBox == null) return;
            // Index is -1 when there is nothing to draw, for example an empty selection.
            if (e.Index < 0) return;
            //-- darzustellende Farbe bestimmen --//
            Color col = (Color) comboBox.Items[e.Index];

            //-- Hintergruind des ListItems zeichnen --//
            e.DrawBackground();

            //-- Rechteck für Farbe zeichnen --//
            Rectangle r = e.Bounds;
            // Leaves a 1 px strip of the item background, so selection highlight stays visible
            // around the swatch.
            r.Inflate(-1, -1); //--- damit ein Rand bleibt ..
            using (SolidBrush b = new SolidBrush(col))
            {
                // Text is white only on pure black; every other colour, dark ones included, gets
                // black text.
                e.Graphics.FillRectangle(b, r);
            }

            //-- Namen der Farbe angeben --//
            using (SolidBrush b = new SolidBrush(col == Color.Black ? Color.White : Color.Black))
            using (Font f = new Font(comboBox.Font.FontFamily, 8.0f))
                e.Graphics.DrawString(col.Name, f, b, r);

            //--- Rahmen (bzw. Fokus-Rahmen) zeichnen ---//
            e.DrawFocusRectangle();
        }

        private void SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectedColorChanged(new EventArgs());
        }
        #endregion

        #region verschiedene Funktionen
        /// <summary>
        /// (Neu-)Füllt die Combobox mit Farben
        /// </summary>
        private void FillColors()
        {
            // Refilling always discards the old items and ends with Black selected.
            comboBox.Items.Clear();

            //-- Liste aller Eigenschaften und somit auch der Farben holen --//
            PropertyInfo[] pis = typeof(Color).GetProperties(BindingFlags.Static | BindingFlags.Public);

            // Every static public property of Color is a named colour, such as Red or AliceBlue.
            foreach (PropertyInfo pi in pis)
            {
                //-- bei jeder Property versuchen, den Wert als Farbe zu verwnden --//
                try
                {
                    // A property that cannot be read is skipped by the empty catch.
                    Color c = (Color)typeof(Color).InvokeMember(
                                pi.Name, 
                                BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty, 
                                null, null,null);
                    //--- bei transparent eine andere Darstellung notwendig, daher hier ignorieren ---//
                    if (c != Color.Transparent) comboBox.Items.Add(c);
                }
                catch
                {
                    //-- hier nix machen, da es die Property (bzw. den Wert) nicht gibt ---//
                }
            }
            //--- Standartfarbe selektieren ---//
            comboBox.SelectedItem = Color.Black;
        }

        #endregion

        #region PublicFunctions
        /// <summary>
        /// Die gewählte Farbe als PRoperty
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Browsable(true)
        ]
        public Color SelectedColor
        {
            get
            {
                // Empty is returned when no combo is attached or nothing is selected.
                if (comboBox == null) return Color.Empty;
                try
                {
                    return (Color)comboBox.SelectedItem;
                }
                catch
                {
                    return Color.Empty;
                }
            }
            set
            {
                try
                {
                    if (comboBox == null) return;
                    // Compares ARGB values instead of using ==, because Color equality also
                    // compares names. For example, FromArgb(255,0,0,0) is not == Color.Black, but
                    // it still selects the Black item.
                    foreach (Color col in comboBox.Items)
                    {
                        // No break, so when two names share a value, such as Aqua and Cyan, the
                        // one later in the list is selected. A value with no match leaves the
                        // selection unchanged.
                        if ((col.R == value.R) && (col.G == value.G) && (col.B == value.B) && (col.A == value.A)) comboBox.SelectedItem = col;
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Liefert den gewählten Farbnamen
        /// </summary>
        public string GetSelectedColorName()
        {
            return SelectedColor.Name;
        }
        /// <summary>
        /// Wählt Farbe anhand des Namens aus
        /// </summary>
        public void SelectColorByName(string name)
        {
            try
            {
                // A name that is not a known colour matches no item, so the selection stays as it
                // is.
                Color c = Color.FromName(name);
                SelectedColor = c;
            }
            catch
            {
            }
        }

        #endregion

        #region Event SelectedColorChanged
        /// <summary>
        /// Event that is raised, when the selected Color was changed
        /// </summary>
        public event EventHandler SelectedColorChanged;
        #endregion

        #region OnSelectedColorChanged
        /// <summary>
        /// raises the Event SelectedColorChanged
        /// </summary>
        protected virtual void OnSelectedColorChanged(EventArgs e)
        {
            try
            {
                // An exception from a handler is swallowed, and handlers after it in the
                // invocation list are not called.
                if (SelectedColorChanged != null) SelectedColorChanged(this, e);
            }
            catch
            {
            }
        }
        #endregion
    }
}
