/*
 * Edits an IPv4 address in four three-digit masked text boxes set in a four-column table, with dot
 * labels between them. IP, and Text which forwards to it, joins the boxes when read and splits a
 * dotted string across them when written. Each box's TextChanged checks the value against
 * OctetValueMIN and OctetValueMAX and raises IPAddressChanged. Entering a box selects its text,
 * and a typed '.' jumps to the next box through a Tag ring set in the constructor. Changing the
 * control's font copies it to every child and resizes the control around the table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.UCs.IPAddrs.IPAddrsControl {
	[System.ComponentModel.DefaultProperty("IP")]
    public class IPAddressControl : UserControl {
        #region iVars
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private Color _borderColor = Color.LightBlue;

        #region Octet Masked Text Boxes
        private System.Windows.Forms.MaskedTextBox mtbO3;
        private System.Windows.Forms.MaskedTextBox mtbO2;
        private System.Windows.Forms.MaskedTextBox mtbO1;
        private System.Windows.Forms.MaskedTextBox mtbO4;
        private System.ComponentModel.IContainer components = null;
        #endregion
        #endregion

        #region Custom Events

        /// <summary>
        /// Delegate for handling when IP Address is changed.
        /// </summary>
        public delegate void IPAddressChangedHandler(object sender, EventArgs e);

        /// <summary>
        /// IPAddressChanged event handlers are declared here
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Fires when the IP address or Text of the control changes")]
        public event IPAddressChangedHandler IPAddressChanged;
        /// <summary>
        /// Raises IPAddressChanged with this control as sender, if anyone is subscribed.
        /// </summary>
        private void fireIPAddressChanged() {
          if (IPAddressChanged != null) { IPAddressChanged(this, new System.EventArgs()); }
        }
        #endregion Events

        #region Custom Attributes for Designer

        /// <summary>
        /// Get/Set the minimum octet value
        /// </summary>
        [System.ComponentModel.Browsable(true),
		 System.ComponentModel.DefaultValue(0),
		 System.ComponentModel.Category("Behavior"),
		 System.ComponentModel.Description("The minimum value for this octet (usually use 0 for mask, 1 for address)")
		]        
        public int OctetValueMIN { get; set; }

		/// <summary>
		/// Get/Set the maximum octet value
		/// </summary>
		[System.ComponentModel.Browsable(true),
		 System.ComponentModel.DefaultValue(255),
		 System.ComponentModel.Category("Behavior"),
		 System.ComponentModel.Description("The maximum value for this octet (usually use 255 for mask, 254 for address)")
		]        
        public int OctetValueMAX { get; set; }

        /// <summary>
        /// Get/Set the BorderColor
        /// </summary>
        [System.ComponentModel.Browsable(true),
		 System.ComponentModel.DefaultValue(typeof(Color), "LightBlue"),
		 System.ComponentModel.Category("Appearance"),
		 System.ComponentModel.Description("The color of the border")
		]        
        public Color BorderColor {
            get { return _borderColor; }
            set {
                _borderColor = value;
                // Invalidate queues a repaint so the new color takes effect.
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// Get or Set the IP Address
        /// </summary>
        [System.ComponentModel.Browsable(true),
         System.ComponentModel.DefaultValue(""),
         System.ComponentModel.Category("Appearance"),
		 System.ComponentModel.Description("The IP Address this control will display")
		]
        public string IP {
            get {
                // If any box cannot be parsed, for example because it is blank, int.Parse throws
                // and the catch returns the raw texts padded to three characters. With the last
                // box empty, the result looks like "192.168.  1.   ".
                string ipAddressToReturn = null;
                try {
                    ipAddressToReturn = string.Format("{0}.{1}.{2}.{3}", int.Parse(mtbO1.Text), int.Parse(mtbO2.Text), int.Parse(mtbO3.Text), int.Parse(mtbO4.Text));
                } catch { 
                    // If here, we couldnt parse the ints or something so just return IP address without formatting ints...
                    ipAddressToReturn = string.Format("{0}.{1}.{2}.{3}", mtbO1.Text.PadLeft(3), mtbO2.Text.PadLeft(3), mtbO3.Text.PadLeft(3), mtbO4.Text.PadLeft(3));
                }
                return ipAddressToReturn;
            }
            set {
                // Null or blank input clears all four boxes. Anything else must split on '.' into
                // exactly four parts, or ArgumentException is thrown before any box changes.
                string[] octets = new string[]{"", "", "", ""}; // blank it all out first
                if (value != null && value.Trim().Length > 0) {
                    octets = value.Split('.');
                    if (octets.Length != 4) { throw new ArgumentException("Unable to set invalid IP address: " + value); }
                }
                // Each assignment that changes a box's text runs OnTextChanged, which may show the
                // range message and raise IPAddressChanged. One set can therefore raise the event
                // up to five times, counting the raise below.
                mtbO1.Text = octets[0];
                mtbO2.Text = octets[1];
                mtbO3.Text = octets[2];
                mtbO4.Text = octets[3];
                
                // Fire change event...
                if (IPAddressChanged != null) { IPAddressChanged(this, new System.EventArgs()); }
            }
        }
        public override string Text {
            // Text and IP are one value, so setting Text goes through the same splitting,
            // exception and events.
            get { return IP; }
            set { IP = value; }
        }
        
        #endregion

        #region CTORs and IDispose
        public IPAddressControl() {
            // addDelimiters reads the boxes' positions and sizes, so it must run after
            // InitializeComponent. OctetValueMAX is assigned in code because DefaultValue only
            // informs the designer; OctetValueMIN keeps the int default of 0.
            InitializeComponent();

            // Add delimiters between octets...
            addDelimiters();

            // Assign initial values...
            OctetValueMAX = 255;
			
            // Set up tabbing...
            mtbO1.Tag = mtbO2;
            // With the line above, the Tags form a ring 1→2→3→4→1 that OnKeyPressed follows, so
            // '.' in the last box wraps to the first.
            mtbO2.Tag = mtbO3;
            mtbO3.Tag = mtbO4;
            mtbO4.Tag = mtbO1;
        }

        protected override void OnTextChanged(EventArgs e) {
            base.OnTextChanged(e);
        }
        #endregion CTORs and IDispose

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
            base.OnPaint(e);
        }
        
        #region Override Events

        #region Form level Events
        /// <summary>
        /// Put delimiters between the octets (only the masked text boxes can have this)
        /// </summary>
        private void addDelimiters() {
            Label l1 = new System.Windows.Forms.Label();
            Label l2 = new System.Windows.Forms.Label();
            Label l3 = new System.Windows.Forms.Label();
            l1.Text = l2.Text = l3.Text = ".";
            this.Controls.AddRange(new System.Windows.Forms.Control[] { l1, l2, l3 });
            // Dots sit at 40% of a box's height; the designer height of 17 gives (int)6.8 = 6.
            int margin = (int)((float)mtbO1.Height * 0.4);
            // Delimeter 1
            l1.Show();
            l1.AutoSize = true;
            l1.Enabled = false;
            // Each dot goes just right of a box. With designer values, box 1 at x 4 and width 33
            // puts l1 at 37, and l2 and l3 add box 1's width to boxes 2 and 3, giving 79 and 121.
            // The labels belong to this control, not the table, so BringToFront keeps them above
            // tlpMain.
            l1.Location = new Point(mtbO1.Location.X + mtbO1.Width, margin);
            l1.BringToFront();

            // Delimeter 2
            l2.Show();
            l2.AutoSize = true;
            l2.Enabled = false;
            l2.Location = new Point(mtbO2.Location.X + mtbO1.Width, margin);
            l2.BringToFront();

            // Delimeter 3
            l3.Show();
            l3.AutoSize = true;
            l3.Enabled = false;
            l3.Location = new Point(mtbO3.Location.X + mtbO1.Width, margin);
            l3.BringToFront();
        }

        private void OnMainFontChanged(object sender, EventArgs e) {
            // Make sure we set all child control fonts (we could still inherit the control's font on build and runtime fonts won't reflect (wierd))
            System.Drawing.Font newFont = new System.Drawing.Font(mtbO1.Font.FontFamily, this.Font.SizeInPoints);
            // The new font uses box 1's family and this control's point size. It goes to the table
            // and the labels here, and to the boxes on the next line.
            foreach (System.Windows.Forms.Control child in this.Controls) { child.Font = newFont; }
            foreach (System.Windows.Forms.Control child in tlpMain.Controls) { child.Font = newFont; }

            // Reset size
            tlpMain.Location = new Point(1,2);
            // The control is the table plus 4 in each direction, so the designer's 171 by 26 table
            // gives 175 by 30.
            this.Size = new Size(tlpMain.Width + 4, tlpMain.Height + 4);
        }

        #endregion Form level Events

        /// <summary>
        /// Any time one of the inner octet text boxes changes, check that its value lies within the allowed range.
        /// Notifies listeners of IPAddressChanged.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e) {
            int iValue = int.MinValue;
            MaskedTextBox mtbOct = sender as MaskedTextBox;
            // A blank box returns before the check and raises no event, so clearing a box is
            // silent.
            if (mtbOct.Text == null || mtbOct.Text.Trim().Length == 0) { return; }
            bool bTryParse = Int32.TryParse(mtbOct.Text, out iValue);
            if ( // Dont throw message if no characters are in the box, But if its got a value in it, it MUST be valid!!!
                 (iValue == int.MinValue || iValue < OctetValueMIN || iValue > OctetValueMAX)
               ) {
                // An out-of-range value only shows this message: the text stays and
                // IPAddressChanged is still raised below. For example, typing 300 with
                // OctetValueMAX 255 passes at "3" and "30" and warns at "300".
                MessageBox.Show(this, "Please only enter numeric values between " + OctetValueMIN + " and " + OctetValueMAX, "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            fireIPAddressChanged();
        }       
       
        /// <summary>
        /// SelectAll is posted with BeginInvoke so it runs after the Enter event and the focus
        /// change finish, leaving the whole octet selected for overwriting.
        /// </summary>
        private void OnEnterMTB(object sender, EventArgs e) {
            // Highlight text inside the control to prepare for editing...                
            this.BeginInvoke((MethodInvoker)delegate() { (sender as MaskedTextBox).SelectAll(); });
        }

        /// <summary>
        /// If the '.' key has been pressed, find the next masked textbox and select it...
        /// </summary>
        private void OnKeyPressed(object sender, KeyPressEventArgs e) {
            // Focus moves to the box stored in the sender's Tag, following the ring built in the
            // constructor.
            if (e.KeyChar == '.') { ((sender as MaskedTextBox).Tag as MaskedTextBox).Focus(); }
        }
        #endregion Override Events
        private void tsmiResolve_Click(object sender, EventArgs e) {
        }

        #region Designer Generated Code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The boxes are added out of order, but each one's column index fixes its place, from O1
        /// at 0 to O4 at 3. All four share the same TextChanged, Enter and KeyPress handlers.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.mtbO4 = new System.Windows.Forms.MaskedTextBox();
            this.mtbO2 = new System.Windows.Forms.MaskedTextBox();
            this.mtbO1 = new System.Windows.Forms.MaskedTextBox();
            this.mtbO3 = new System.Windows.Forms.MaskedTextBox();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 4;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpMain.Controls.Add(this.mtbO4, 3, 0);
            this.tlpMain.Controls.Add(this.mtbO2, 1, 0);
            this.tlpMain.Controls.Add(this.mtbO1, 0, 0);
            this.tlpMain.Controls.Add(this.mtbO3, 2, 0);
            this.tlpMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tlpMain.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tlpMain.Location = new System.Drawing.Point(1, 1);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(4);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 1;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Size = new System.Drawing.Size(171, 26);
            this.tlpMain.TabIndex = 0;
            // 
            // mtbO4
            // 
            this.mtbO4.AsciiOnly = true;
            this.mtbO4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mtbO4.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mtbO4.HidePromptOnLeave = true;
            this.mtbO4.Location = new System.Drawing.Point(130, 4);
            this.mtbO4.Margin = new System.Windows.Forms.Padding(4);
            this.mtbO4.Mask = "000";
            this.mtbO4.Name = "mtbO4";
            this.mtbO4.PromptChar = ' ';
            this.mtbO4.ResetOnPrompt = false;
            this.mtbO4.ResetOnSpace = false;
            this.mtbO4.Size = new System.Drawing.Size(34, 17);
            this.mtbO4.TabIndex = 3;
            this.mtbO4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.mtbO4.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.mtbO4.Enter += new System.EventHandler(this.OnEnterMTB);
            this.mtbO4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressed);
            // 
            // mtbO2
            // 
            this.mtbO2.AsciiOnly = true;
            this.mtbO2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mtbO2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mtbO2.Location = new System.Drawing.Point(46, 4);
            this.mtbO2.Margin = new System.Windows.Forms.Padding(4);
            this.mtbO2.Mask = "000";
            this.mtbO2.Name = "mtbO2";
            this.mtbO2.PromptChar = ' ';
            this.mtbO2.Size = new System.Drawing.Size(33, 17);
            this.mtbO2.TabIndex = 1;
            this.mtbO2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.mtbO2.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.mtbO2.Enter += new System.EventHandler(this.OnEnterMTB);
            this.mtbO2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressed);
            // 
            // mtbO1
            // 
            this.mtbO1.AsciiOnly = true;
            this.mtbO1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mtbO1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mtbO1.Location = new System.Drawing.Point(4, 4);
            this.mtbO1.Margin = new System.Windows.Forms.Padding(4);
            this.mtbO1.Mask = "000";
            this.mtbO1.Name = "mtbO1";
            this.mtbO1.PromptChar = ' ';
            this.mtbO1.Size = new System.Drawing.Size(33, 17);
            this.mtbO1.TabIndex = 0;
            this.mtbO1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.mtbO1.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.mtbO1.Enter += new System.EventHandler(this.OnEnterMTB);
            this.mtbO1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressed);
            // 
            // mtbO3
            // 
            this.mtbO3.AsciiOnly = true;
            this.mtbO3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mtbO3.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mtbO3.Location = new System.Drawing.Point(88, 4);
            this.mtbO3.Margin = new System.Windows.Forms.Padding(4);
            this.mtbO3.Mask = "000";
            this.mtbO3.Name = "mtbO3";
            this.mtbO3.PromptChar = ' ';
            this.mtbO3.Size = new System.Drawing.Size(33, 17);
            this.mtbO3.TabIndex = 2;
            this.mtbO3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.mtbO3.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.mtbO3.Enter += new System.EventHandler(this.OnEnterMTB);
            this.mtbO3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressed);
            // 
            // IPAddressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tlpMain);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "IPAddressControl";
            this.Size = new System.Drawing.Size(175, 29);
            this.FontChanged += new System.EventHandler(this.OnMainFontChanged);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Designer Generated Code
    }
}
