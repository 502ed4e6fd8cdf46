/*
 * Lets a user type or view a network address in four numeric boxes that sit on a shared background
 * box, with fixed dots between them, and keeps the last accepted address in four byte fields. Host
 * code fills it through InitIpAddress or SetIpAddress, which write the boxes and the fields
 * without raising any event. Each box filters its own keystrokes: a '.' or a valid third digit
 * moves focus forward, and backspace in an empty box moves it back. Pressing Enter or leaving a
 * box commits the edit. A changed address is offered through NewIpAddrSet, and the boxes are
 * rewritten from the stored fields unless a handler sets Accepted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RemuxControls
{
    public class IpAddress : UserControl
    {
        private Label label1;
        /// <summary>
        /// The three dot boxes are disabled and read-only, so they only draw the separators and can
        /// never take focus or text.
        /// </summary>
        private TextBox dotTextBox1;
        private TextBox dotTextBox2;
        private TextBox dotTextBox3;
        private TextBox ipTextBox3;
        private TextBox ipTextBox2;
        private TextBox ipTextBox1;
        private TextBox ipTextBox4;
        /// <summary>
        /// Disabled, read-only box laid behind the borderless parts and dots, giving the whole
        /// address one border; it is added to Controls last, which puts it at the back of the
        /// z-order.
        /// </summary>
        private TextBox textBox1;
        private Container components;
        private NewIpAddrEventHandler newIpAddrSetHandler;
        /// <summary>
        /// Last accepted address, part 0 leftmost. These stay zero until SetIpAddress or
        /// InitIpAddress runs, even though the boxes start with designer text, so a reverted edit
        /// before then shows 0 in every box.
        /// </summary>
        private byte m_ipAddr0;
        private byte m_ipAddr1;
        private byte m_ipAddr2;
        private byte m_ipAddr3;

        public event NewIpAddrEventHandler NewIpAddrSet
        {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot lose
            // a subscriber while the combined delegate is rebuilt.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                newIpAddrSetHandler = (NewIpAddrEventHandler)Delegate.Combine(newIpAddrSetHandler, value);
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                newIpAddrSetHandler = (NewIpAddrEventHandler)Delegate.Remove(newIpAddrSetHandler, value);
                GC.KeepAlive(this);
            }
        }

        [SpecialName]
        protected void raise_NewIpAddrSet(Object sender, NewIpAddrEventArgs e)
        {
            // The handler is copied to a local first, so a remove on another thread between the
            // null check and the call cannot turn the call into a null invocation.
            NewIpAddrEventHandler newIpAddrSet = newIpAddrSetHandler;
            if (newIpAddrSet != null)
            {
                newIpAddrSet(sender, e);
            }
        }

        public IpAddress()
        {
            bool flag = false;
            try
            {
                // If building the child controls throws, the finally block disposes the half-built
                // control before the exception leaves the constructor.
                InitializeComponent();
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(disposing: true);
                }
            }
        }

        private void DisposeComponents()
        {
            Container container = components;
            container?.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The part boxes are 24 pixels wide and sit at x = 88, 116, 144 and 172, with 4-pixel dot
        /// boxes at 112, 140 and 168 between them. MaxLength 3 caps each part at three characters.
        /// TabIndex 1 to 4 orders the parts left to right, and every part shares the same Enter and
        /// Validated handlers but has its own KeyPress handler.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            dotTextBox1 = new TextBox();
            dotTextBox2 = new TextBox();
            dotTextBox3 = new TextBox();
            ipTextBox3 = new TextBox();
            ipTextBox2 = new TextBox();
            ipTextBox1 = new TextBox();
            ipTextBox4 = new TextBox();
            textBox1 = new TextBox();
            SuspendLayout();
            label1.Location = new Point(0, 3);
            label1.Name = "label1";
            label1.Size = new Size(80, 13);
            label1.TabIndex = 6;
            label1.Text = "IP address";
            label1.TextAlign = ContentAlignment.TopRight;
            dotTextBox1.BackColor = SystemColors.Window;
            dotTextBox1.BorderStyle = BorderStyle.None;
            dotTextBox1.Enabled = false;
            dotTextBox1.Location = new Point(112, 3);
            dotTextBox1.Name = "dotTextBox1";
            dotTextBox1.ReadOnly = true;
            dotTextBox1.Size = new Size(4, 13);
            dotTextBox1.TabIndex = 1;
            dotTextBox1.Text = ".";
            dotTextBox1.TextAlign = HorizontalAlignment.Center;
            dotTextBox2.BackColor = SystemColors.Window;
            dotTextBox2.BorderStyle = BorderStyle.None;
            dotTextBox2.Enabled = false;
            dotTextBox2.Location = new Point(140, 3);
            dotTextBox2.Name = "dotTextBox2";
            dotTextBox2.ReadOnly = true;
            dotTextBox2.Size = new Size(4, 13);
            dotTextBox2.TabIndex = 1;
            dotTextBox2.Text = ".";
            dotTextBox2.TextAlign = HorizontalAlignment.Center;
            dotTextBox3.BackColor = SystemColors.Window;
            dotTextBox3.BorderStyle = BorderStyle.None;
            dotTextBox3.Enabled = false;
            dotTextBox3.Location = new Point(168, 3);
            dotTextBox3.Name = "dotTextBox3";
            dotTextBox3.ReadOnly = true;
            dotTextBox3.Size = new Size(4, 13);
            dotTextBox3.TabIndex = 1;
            dotTextBox3.Text = ".";
            dotTextBox3.TextAlign = HorizontalAlignment.Center;
            ipTextBox3.BorderStyle = BorderStyle.None;
            ipTextBox3.Location = new Point(144, 3);
            ipTextBox3.MaxLength = 3;
            ipTextBox3.Name = "ipTextBox3";
            ipTextBox3.Size = new Size(24, 13);
            ipTextBox3.TabIndex = 3;
            ipTextBox3.Text = "122";
            ipTextBox3.TextAlign = HorizontalAlignment.Right;
            ipTextBox3.Enter += ipTextBox_Enter;
            ipTextBox3.KeyPress += textBox3_KeyPress;
            ipTextBox3.Validated += ipTextBox_Validated;
            ipTextBox2.BorderStyle = BorderStyle.None;
            ipTextBox2.Location = new Point(116, 3);
            ipTextBox2.MaxLength = 3;
            ipTextBox2.Name = "ipTextBox2";
            ipTextBox2.Size = new Size(24, 13);
            ipTextBox2.TabIndex = 2;
            ipTextBox2.Text = "122";
            ipTextBox2.TextAlign = HorizontalAlignment.Right;
            ipTextBox2.Enter += ipTextBox_Enter;
            ipTextBox2.KeyPress += textBox2_KeyPress;
            ipTextBox2.Validated += ipTextBox_Validated;
            ipTextBox1.BorderStyle = BorderStyle.None;
            ipTextBox1.Location = new Point(88, 3);
            ipTextBox1.MaxLength = 3;
            ipTextBox1.Name = "ipTextBox1";
            ipTextBox1.Size = new Size(24, 13);
            ipTextBox1.TabIndex = 1;
            ipTextBox1.Text = "1";
            ipTextBox1.TextAlign = HorizontalAlignment.Right;
            ipTextBox1.Enter += ipTextBox_Enter;
            ipTextBox1.KeyPress += textBox1_KeyPress;
            ipTextBox1.Validated += ipTextBox_Validated;
            ipTextBox4.BorderStyle = BorderStyle.None;
            ipTextBox4.Location = new Point(172, 3);
            ipTextBox4.MaxLength = 3;
            ipTextBox4.Name = "ipTextBox4";
            ipTextBox4.Size = new Size(24, 13);
            ipTextBox4.TabIndex = 4;
            ipTextBox4.Text = "122";
            ipTextBox4.TextAlign = HorizontalAlignment.Right;
            ipTextBox4.Enter += ipTextBox_Enter;
            ipTextBox4.KeyPress += textBox4_KeyPress;
            ipTextBox4.Validated += ipTextBox_Validated;
            textBox1.BackColor = SystemColors.Window;
            textBox1.Enabled = false;
            textBox1.Location = new Point(86, 0);
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.Size = new Size(112, 20);
            textBox1.TabIndex = 1;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ipTextBox4);
            Controls.Add(label1);
            Controls.Add(ipTextBox1);
            Controls.Add(ipTextBox2);
            Controls.Add(ipTextBox3);
            Controls.Add(dotTextBox1);
            Controls.Add(dotTextBox3);
            Controls.Add(dotTextBox2);
            Controls.Add(textBox1);
            base.Name = "IpAddress";
            base.Size = new Size(200, 20);
            ResumeLayout(performLayout: false);
            PerformLayout();
        }

        /// <summary>
        /// The readOnly flag switches all boxes between the Control and Window background colours
        /// and locks or unlocks the four parts; the dots stay read-only either way. The address is
        /// then stored through SetIpAddress, so no NewIpAddrSet event is raised.
        /// </summary>
        public void InitIpAddress(string addrLabel, [MarshalAs(UnmanagedType.U1)] bool readOnly, byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3)
        {
            label1.Text = addrLabel;
            if (readOnly)
            {
                dotTextBox1.BackColor = SystemColors.Control;
                dotTextBox2.BackColor = SystemColors.Control;
                dotTextBox3.BackColor = SystemColors.Control;
                ipTextBox1.BackColor = SystemColors.Control;
                ipTextBox2.BackColor = SystemColors.Control;
                ipTextBox3.BackColor = SystemColors.Control;
                ipTextBox4.BackColor = SystemColors.Control;
                textBox1.BackColor = SystemColors.Control;
                dotTextBox1.ReadOnly = true;
                dotTextBox2.ReadOnly = true;
                dotTextBox3.ReadOnly = true;
                ipTextBox1.ReadOnly = true;
                ipTextBox2.ReadOnly = true;
                ipTextBox3.ReadOnly = true;
                ipTextBox4.ReadOnly = true;
            }
            else
            {
                dotTextBox1.BackColor = SystemColors.Window;
                dotTextBox2.BackColor = SystemColors.Window;
                dotTextBox3.BackColor = SystemColors.Window;
                ipTextBox1.BackColor = SystemColors.Window;
                ipTextBox2.BackColor = SystemColors.Window;
                ipTextBox3.BackColor = SystemColors.Window;
                ipTextBox4.BackColor = SystemColors.Window;
                textBox1.BackColor = SystemColors.Window;
                dotTextBox1.ReadOnly = true;
                dotTextBox2.ReadOnly = true;
                dotTextBox3.ReadOnly = true;
                ipTextBox1.ReadOnly = false;
                ipTextBox2.ReadOnly = false;
                ipTextBox3.ReadOnly = false;
                ipTextBox4.ReadOnly = false;
            }
            SetIpAddress(ipAddr0, ipAddr1, ipAddr2, ipAddr3);
        }

        /// <summary>
        /// Writes the boxes and the stored fields together, so a later revert or comparison starts
        /// from this address. The byte parameters keep every part within 0 to 255.
        /// </summary>
        public void SetIpAddress(byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3)
        {
            ipTextBox1.Text = ipAddr0.ToString();
            ipTextBox2.Text = ipAddr1.ToString();
            ipTextBox3.Text = ipAddr2.ToString();
            ipTextBox4.Text = ipAddr3.ToString();
            m_ipAddr0 = ipAddr0;
            m_ipAddr1 = ipAddr1;
            m_ipAddr2 = ipAddr2;
            m_ipAddr3 = ipAddr3;
        }

        public void GetIpAddress(ref string ipAddr)
        {
            byte b = m_ipAddr3;
            byte b2 = m_ipAddr2;
            byte b3 = m_ipAddr1;
            byte b4 = m_ipAddr0;
            ipAddr = b4.ToString() + "." + b3.ToString() + "." + b2.ToString() + "." + b.ToString();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the last accepted or set parts; any edit still being typed is not included.
        /// </summary>
        public void GetIpAddress(ref byte ipAddr0, ref byte ipAddr1, ref byte ipAddr2, ref byte ipAddr3)
        {
            ipAddr0 = m_ipAddr0;
            ipAddr1 = m_ipAddr1;
            ipAddr2 = m_ipAddr2;
            ipAddr3 = m_ipAddr3;
        }

        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter commits only when all four boxes parse as bytes. Otherwise it falls through to
            // the filter below, where '\r' is neither a digit nor '.' and is swallowed.
            if (e.KeyChar == '\n' || e.KeyChar == '\r')
            {
                if (IsValid())
                {
                    SetNewIpAddress();
                    e.Handled = true;
                    GC.KeepAlive(this);
                    return;
                }
            }
            if (e.KeyChar != '.' && !char.IsDigit(e.KeyChar) && e.KeyChar != '\b')
            {
                e.Handled = true;
            }
            else if (e.KeyChar.ToString() == ".")
            {
                // A '.' moves to the next part only when this box has text that is not wholly
                // selected and parses as a byte. The '.' itself is always swallowed, since the
                // dots are drawn by separate boxes.
                if (ipTextBox1.Text != "" && ipTextBox1.Text.Length != ipTextBox1.SelectionLength)
                {
                    if (IsValid(ipTextBox1.Text))
                    {
                        ipTextBox2.Focus();
                    }
                    else
                    {
                        ipTextBox1.SelectAll();
                    }
                }
                e.Handled = true;
            }
            else if (ipTextBox1.SelectionLength != ipTextBox1.Text.Length && ipTextBox1.Text.Length == 2)
            {
                if (e.KeyChar == '\b')
                {
                    ipTextBox1.Text.Remove(ipTextBox1.Text.Length - 1, 1);
                }
                else if (ipTextBox1.SelectionLength == 0 && !IsValid(ipTextBox1.Text.Insert(ipTextBox1.SelectionStart, e.KeyChar.ToString())))
                {
                    ipTextBox1.SelectAll();
                    e.Handled = true;
                }
                else if (ipTextBox1.SelectionLength == 0)
                {
                    ipTextBox1.Text = ipTextBox1.Text.Insert(ipTextBox1.SelectionStart, e.KeyChar.ToString());
                    ipTextBox2.Focus();
                    e.Handled = true;
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Same rules as the first part, but a '.' or a full third digit moves to the third part.
        /// Backspace in an empty box moves back to the first part, with the caret at its end.
        /// </summary>
        private void textBox2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\n' || e.KeyChar == '\r')
            {
                if (IsValid())
                {
                    SetNewIpAddress();
                    e.Handled = true;
                    GC.KeepAlive(this);
                    return;
                }
            }
            if (e.KeyChar != '.' && !char.IsDigit(e.KeyChar) && e.KeyChar != '\b')
            {
                e.Handled = true;
                return;
            }
            if (e.KeyChar.ToString() == ".")
            {
                if (ipTextBox2.Text != "" && ipTextBox2.Text.Length != ipTextBox2.SelectionLength)
                {
                    if (IsValid(ipTextBox2.Text))
                    {
                        ipTextBox3.Focus();
                    }
                    else
                    {
                        ipTextBox2.SelectAll();
                    }
                }
                e.Handled = true;
                return;
            }
            // With fewer than two characters, or with all text selected, the digit or backspace is
            // left to the TextBox itself.
            if (ipTextBox2.SelectionLength != ipTextBox2.Text.Length)
            {
                if (ipTextBox2.Text.Length != 2)
                {
                    return;
                }
                if (e.KeyChar == '\b')
                {
                    ipTextBox2.Text.Remove(ipTextBox2.Text.Length - 1, 1);
                }
                else if (ipTextBox2.SelectionLength == 0 && !IsValid(ipTextBox2.Text.Insert(ipTextBox2.SelectionStart, e.KeyChar.ToString())))
                {
                    ipTextBox2.SelectAll();
                    e.Handled = true;
                }
                else if (ipTextBox2.SelectionLength == 0)
                {
                    ipTextBox2.Text = ipTextBox2.Text.Insert(ipTextBox2.SelectionStart, e.KeyChar.ToString());
                    ipTextBox3.Focus();
                    e.Handled = true;
                }
            }
            else if (ipTextBox2.Text.Length == 0 && e.KeyChar == '\b')
            {
                ipTextBox1.Focus();
                ipTextBox1.SelectionStart = ipTextBox1.Text.Length;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Mirrors the second part's handler, one position to the right: it moves forward to the
        /// fourth part and back to the second.
        /// </summary>
        private void textBox3_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\n' || e.KeyChar == '\r')
            {
                if (IsValid())
                {
                    SetNewIpAddress();
                    e.Handled = true;
                    GC.KeepAlive(this);
                    return;
                }
            }
            if (e.KeyChar != '.' && !char.IsDigit(e.KeyChar) && e.KeyChar != '\b')
            {
                e.Handled = true;
                return;
            }
            if (e.KeyChar.ToString() == ".")
            {
                if (ipTextBox3.Text != "" && ipTextBox3.SelectionLength != ipTextBox3.Text.Length)
                {
                    if (IsValid(ipTextBox3.Text))
                    {
                        ipTextBox4.Focus();
                    }
                    else
                    {
                        ipTextBox3.SelectAll();
                    }
                }
                e.Handled = true;
                return;
            }
            if (ipTextBox3.SelectionLength != ipTextBox3.Text.Length)
            {
                if (ipTextBox3.Text.Length != 2)
                {
                    return;
                }
                if (e.KeyChar == '\b')
                {
                    ipTextBox3.Text.Remove(ipTextBox3.Text.Length - 1, 1);
                }
                else if (ipTextBox3.SelectionLength == 0 && !IsValid(ipTextBox3.Text.Insert(ipTextBox3.SelectionStart, e.KeyChar.ToString())))
                {
                    ipTextBox3.SelectAll();
                    e.Handled = true;
                }
                else if (ipTextBox3.SelectionLength == 0)
                {
                    ipTextBox3.Text = ipTextBox3.Text.Insert(ipTextBox3.SelectionStart, e.KeyChar.ToString());
                    ipTextBox4.Focus();
                    e.Handled = true;
                }
            }
            else if (ipTextBox3.Text.Length == 0 && e.KeyChar == '\b')
            {
                ipTextBox2.Focus();
                ipTextBox2.SelectionStart = ipTextBox2.Text.Length;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The last part accepts only digits and backspace, because a '.' has no part to move to. A
        /// valid third digit is appended and focus stays here.
        /// </summary>
        private void textBox4_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\n' || e.KeyChar == '\r')
            {
                if (IsValid())
                {
                    SetNewIpAddress();
                    e.Handled = true;
                    GC.KeepAlive(this);
                    return;
                }
            }
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != '\b')
            {
                e.Handled = true;
                return;
            }
            if (ipTextBox4.SelectionLength != ipTextBox4.Text.Length)
            {
                if (ipTextBox4.Text.Length == 2)
                {
                    if (e.KeyChar == '\b')
                    {
                        ipTextBox4.Text.Remove(ipTextBox4.Text.Length - 1, 1);
                        GC.KeepAlive(this);
                        return;
                    }
                    if (ipTextBox4.SelectionLength == 0 && !IsValid(ipTextBox4.Text.Insert(ipTextBox4.SelectionStart, e.KeyChar.ToString())))
                    {
                        ipTextBox4.SelectAll();
                        e.Handled = true;
                        GC.KeepAlive(this);
                        return;
                    }
                    if (ipTextBox4.SelectionLength == 0)
                    {
                        ipTextBox4.Text = ipTextBox4.Text.Insert(ipTextBox4.SelectionStart, e.KeyChar.ToString());
                        e.Handled = true;
                    }
                }
            }
            else if (ipTextBox4.Text.Length == 0 && e.KeyChar == '\b')
            {
                ipTextBox3.Focus();
                ipTextBox3.SelectionStart = ipTextBox3.Text.Length;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Selecting the whole part on entry lets the next digit replace it. The full selection
        /// also makes the KeyPress handlers skip their two-character and '.' checks.
        /// </summary>
        private void ipTextBox_Enter(object sender, EventArgs e)
        {
            ((TextBox)sender).SelectAll();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The range comparisons can never be false for a byte, so the result depends only on
        /// whether all four texts parse. Empty text, non-digits or a value above 255 make
        /// byte.Parse throw, and that gives false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool IsValid()
        {
            try
            {
                if (byte.Parse(ipTextBox1.Text) <= byte.MaxValue && byte.Parse(ipTextBox2.Text) <= byte.MaxValue && byte.Parse(ipTextBox3.Text) <= byte.MaxValue && byte.Parse(ipTextBox4.Text) <= byte.MaxValue)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks one part the same way. For example, "300" overflows byte.Parse and gives false,
        /// while "0" gives true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool IsValid(string inString)
        {
            try
            {
                if (byte.Parse(inString) <= byte.MaxValue)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs after any part loses focus and passes validation. If any of the four boxes does not
        /// parse, all four are restored from the stored fields; otherwise the whole address is
        /// offered as a commit.
        /// </summary>
        private void ipTextBox_Validated(object sender, EventArgs e)
        {
            if (!IsValid())
            {
                ipTextBox1.Text = m_ipAddr0.ToString();
                ipTextBox2.Text = m_ipAddr1.ToString();
                ipTextBox3.Text = m_ipAddr2.ToString();
                ipTextBox4.Text = m_ipAddr3.ToString();
            }
            else
            {
                SetNewIpAddress();
            }
        }

        /// <summary>
        /// Callers check IsValid first, so the four parses here succeed. Nothing is raised when the
        /// parsed address equals the stored one.
        /// </summary>
        private void SetNewIpAddress()
        {
            byte b = byte.Parse(ipTextBox1.Text);
            byte b2 = byte.Parse(ipTextBox2.Text);
            byte b3 = byte.Parse(ipTextBox3.Text);
            byte b4 = byte.Parse(ipTextBox4.Text);
            if (m_ipAddr0 != b || m_ipAddr1 != b2 || m_ipAddr2 != b3 || m_ipAddr3 != b4)
            {
                NewIpAddrEventArgs newIpAddrEventArgs = new NewIpAddrEventArgs();
                newIpAddrEventArgs.IpAddr0 = b;
                newIpAddrEventArgs.IpAddr1 = b2;
                newIpAddrEventArgs.IpAddr2 = b3;
                newIpAddrEventArgs.IpAddr3 = b4;
                newIpAddrEventArgs.Accepted = false;
                raise_NewIpAddrSet(this, newIpAddrEventArgs);
                if (newIpAddrEventArgs.Accepted)
                {
                    m_ipAddr0 = b;
                    m_ipAddr1 = b2;
                    m_ipAddr2 = b3;
                    m_ipAddr3 = b4;
                }
                else
                {
                    ipTextBox1.Text = m_ipAddr0.ToString();
                    ipTextBox2.Text = m_ipAddr1.ToString();
                    ipTextBox3.Text = m_ipAddr2.ToString();
                    ipTextBox4.Text = m_ipAddr3.ToString();
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// The finally block makes sure the base control is disposed even if disposing the
        /// component container throws. Finalizer-time disposal goes straight to the base class.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(disposing: true);
                }
            }
            else
            {
                base.Dispose(disposing: false);
            }
        }

        /// <summary>
        /// Carries the proposed four parts to NewIpAddrSet handlers. The raiser reads Accepted back
        /// after the handlers return, so setting it to true is how a handler approves the new
        /// address.
        /// </summary>
        public class NewIpAddrEventArgs : EventArgs
        {
            private byte ipAddr0;
            private byte ipAddr1;
            private byte ipAddr2;
            private byte ipAddr3;
            private bool accepted;
            public byte IpAddr0
            {
                get
                {
                    return ipAddr0;
                }
                set
                {
                    ipAddr0 = value;
                }
            }
            public byte IpAddr1
            {
                get
                {
                    return ipAddr1;
                }
                set
                {
                    ipAddr1 = value;
                }
            }
            public byte IpAddr2
            {
                get
                {
                    return ipAddr2;
                }
                set
                {
                    ipAddr2 = value;
                }
            }
            public byte IpAddr3
            {
                get
                {
                    return ipAddr3;
                }
                set
                {
                    ipAddr3 = value;
                }
            }
            public bool Accepted
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    return accepted;
                }
                [param: MarshalAs(UnmanagedType.U1)]
                set
                {
                    accepted = value;
                }
            }
        }

        /// <summary>
        /// Handler type for NewIpAddrSet. The sender is the IpAddress control that raised it.
        /// </summary>
        public delegate void NewIpAddrEventHandler(object sender, NewIpAddrEventArgs e);
    }
}
