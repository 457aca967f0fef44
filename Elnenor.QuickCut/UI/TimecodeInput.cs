/*
 * Implements a custom-painted Windows Forms control for editing a timecode of four fields (hours,
 * minutes, seconds, frames), shown as seven slots: even slots hold numbers and odd slots hold
 * delimiters. Mouse clicks and keyboard focus pick one selected field, and ProcessCmdKey turns
 * digit keys, arrows, Delete and Enter into changes to that field's Text. ClampDigits keeps each
 * field below its Max before values are committed. UpdateOffState dims leading zero fields,
 * RecalculateDigitBounds lays the slots out from font measurements, and OnPaint draws them from
 * those bounds. Committed edits, arrow steps and Delete clears are reported through ValueChanged,
 * which carries the timecode parsed from the four field texts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Utils;
using System.ComponentModel;

namespace Elnenor.QuickCut.UI 
{

    #region Structs 
    /// <summary>
    /// Records the last mouse transition seen by the control; OnGotFocus reads it to tell focus
    /// that arrived while the pointer is outside (still Leave) from focus that came with a click.
    /// </summary>
    internal enum MouseState 
    {
        Move , 
        Enter , 
        Leave , 
        Down , 
        Up , 
        DoubleClick ,
    }

    /// <summary>
    /// One of the seven display slots of TimecodeInput: an even Index is an editable numeric field
    /// and an odd Index is a delimiter that is only drawn and hit-tested.
    /// </summary>
    internal class Digit 
    {
        /// <summary>
        /// Text colour used when the slot is neither dimmed nor selected; RateForeColor changes it
        /// for slot 6 only.
        /// </summary>
        public Color ForeColor;
        public Color OffColor;
        /// <summary>
        /// Position in the digits array; MoveSelection uses it to step by two to the neighbouring
        /// field.
        /// </summary>
        public int Index;
        /// <summary>
        /// Exclusive upper bound for a field: ClampDigits caps the value at Max - 1 and
        /// ChangeSelectedDigit wraps modulo Max. It stays 0 on delimiter slots, which are never
        /// clamped or stepped.
        /// </summary>
        public int Max;
        /// <summary>
        /// Only even slots are ever set as selected, through SetSelected, GetDigitAt, MoveSelection
        /// or OnGotFocus.
        /// </summary>
        public bool Selected;
        /// <summary>
        /// Set by UpdateOffState for slots before the first nonzero field, so that OnPaint draws
        /// them in OffColor.
        /// </summary>
        public bool Off;
        /// <summary>
        /// Filled by RecalculateDigitBounds and used both for drawing and for hit-testing clicks in
        /// GetDigitAt.
        /// </summary>
        public Rectangle Bounds;
        /// <summary>
        /// Holds the shown number as a string, possibly with a leading zero such as "04" after
        /// typing. It is parsed back with Convert.ToInt32 or Int32.Parse wherever a numeric value
        /// is needed.
        /// </summary>
        public string Text;

        public override string ToString() 
        {
            return Text;
        }
    }
    #endregion

    public class TimecodeInput : Control 
    {

        #region Events

        /// <summary>
        /// Raised by RaiseValueChanged with this control and the timecode parsed from the four
        /// fields.
        /// </summary>
        [Category("Timecode")]
        public event TimeCodeChangeHandler ValueChanged;

        #endregion

        #region Members

        /// <summary>
        /// Mirrors the window handle's lifetime. OnPaint and DisplayRectangle check it, so nothing
        /// is measured or drawn before a handle exists.
        /// </summary>
        private bool handleCreated;
        /// <summary>
        /// Starts as Leave and is updated by the mouse overrides; only OnGotFocus and OnMouseMove
        /// read it.
        /// </summary>
        private MouseState mouseState;
        /// <summary>
        /// Seven slots: 0 hours, 1 delimiter, 2 minutes, 3 delimiter, 4 seconds, 5 frame separator,
        /// 6 frames.
        /// </summary>
        private Digit[] digits;
        /// <summary>
        /// Set when a digit key is typed. Return and loss of focus clear it, and only when it was
        /// set do they clamp and raise ValueChanged.
        /// </summary>
        private bool modified;
        /// <summary>
        /// Digits typed into the current field since the last reset; ProcessCmdKey keeps the last
        /// two and moves on after the second.
        /// </summary>
        private ArrayList pressedKeys;
        private BorderStyle borderStyle;
        private Color borderColor;
        private Color backColorFocus;
        private HorizontalAlignment textAlignment;
        /// <summary>
        /// Sets the frame field's Max (rounded up) and is copied into timeCalculator.
        /// </summary>
        private double frameRate;
        private bool dropFrame;
        /// <summary>
        /// Receives FrameRate and IsDropFrame from this control and adjusts the four fields in
        /// FixDropFrame after an arrow step.
        /// </summary>
        private CasTimeCalculator timeCalculator;
        /// <summary>
        /// Shared drawing objects that OnPaint recolours before each use, so no pen or brush is
        /// created per slot.
        /// </summary>
        private Pen borderPen;
        private SolidBrush brush;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the seven slots in a zero state, sets each field's Max, and turns on user
        /// painting with double buffering. Opaque is set, so OnPaint must fill the whole background
        /// itself.
        /// </summary>
        public TimecodeInput() : base() 
        {
            this.digits = new Digit[7];
            this.textAlignment = HorizontalAlignment.Center;
            this.frameRate = 25.0;
            this.timeCalculator = new CasTimeCalculator();
            this.borderPen = new Pen(Color.Black);
            this.brush = new SolidBrush(Color.Black);
            //------------------------------------------------------------------
            // Set style of the control  
            //------------------------------------------------------------------
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.EnableNotifyMessage | ControlStyles.DoubleBuffer , true);
            // Starting as Leave means the first keyboard focus selects the hours field in
            // OnGotFocus.
            this.mouseState = MouseState.Leave;
            //------------------------------------------------------------------
            // Setting proper values 
            //------------------------------------------------------------------
            this.timeCalculator.FrameRate = this.frameRate;
            // dropFrame is still false here, so the calculator starts in non-drop-frame mode.
            this.timeCalculator.IsDropFrame = this.dropFrame;
            //------------------------------------------------------------------
            // Creating digits and set the initial properties 
            //------------------------------------------------------------------
            for (int i = 0; i < this.digits.GetLength(0) ; i++) 
            {
                this.digits[i] = new Digit();
                this.digits[i].Index = i;
                // Even slots are numeric fields starting at "0". Slots 1 and 3 are always ":", and
                // slot 5 becomes ";" for drop frame; DropFrame is false during construction, so it
                // starts as ":" and the setter swaps it later.
                if (i % 2 == 0) 
                {
                    this.digits[i].Text = "0";
                }
                else if (i == 1 || i == 3)
                {
                    this.digits[i].Text = ":";
                }
                else
                {
                    //------------------------------------------------------------------
                    // Adding proper delimeter 
                    //------------------------------------------------------------------
                    this.digits[i].Text = this.DropFrame ? ";" : ":";
                }
                //------------------------------------------------------------------
                // Setting properties 
                //------------------------------------------------------------------
                this.digits[i].OffColor = SystemColors.GrayText;
                this.digits[i].ForeColor = Color.WhiteSmoke;
                // Every slot starts dimmed because all fields are zero, which matches what
                // UpdateOffState would compute.
                this.digits[i].Off = true;
            }
            this.pressedKeys = new ArrayList();
            //------------------------------------------------------------------
            // Setting up maximum values for all digits 
            //------------------------------------------------------------------
            this.digits[0].Max = 24;
            this.digits[2].Max = 60;
            this.digits[4].Max = 60;
            // Max is exclusive, so 24 allows hours 0–23 and 60 allows 0–59. Frames use the rate
            // rounded up: 25 gives frames 0–24 and 29.97 gives 30, so 0–29.
            this.digits[6].Max = (int)Math.Ceiling(this.frameRate);
            //------------------------------------------------------------------
            // Apply default styles 
            //------------------------------------------------------------------
            this.BackColor = Color.FromArgb(180 , 180 , 180);
            this.borderColor = SystemColors.WindowText;
            this.borderStyle = BorderStyle.FixedSingle;
            this.backColorFocus = SystemColors.Window;
        }

        #endregion

        #region Properties

        [Category("Timecode")]
        public TimeCode Value 
        {
            // Builds the timecode from the current field texts without clamping. While typing, a
            // field can hold a value above its Max (for example hours "47") until Return, loss of
            // focus or a selection move runs ClampDigits.
            get 
            {
                //------------------------------------------------------------------
                // Converting values of controls to int32 
                //------------------------------------------------------------------
                int iHour = Convert.ToInt32(digits[0].Text);
                // A padded text such as "04" converts to 4, so typed and set values read back the
                // same way.
                int iMin = Convert.ToInt32(digits[2].Text);
                int iSec = Convert.ToInt32(digits[4].Text);
                int iFrame = Convert.ToInt32(digits[6].Text);
                //------------------------------------------------------------------
                // Creating new struct 
                //------------------------------------------------------------------
                return new TimeCode(iHour , iMin , iSec , iFrame);
            }
            // Writes the four fields, clamps them to their Max and refreshes dimming. It raises no
            // ValueChanged, so setting Value from code does not notify listeners.
            set 
            {
                //------------------------------------------------------------------
                // If the value is the same, then just ignore it 
                //------------------------------------------------------------------
                if (value == this.Value) 
                {
                    // Equality is decided by the TimeCode comparison, so an equal value leaves the
                    // fields and the display untouched.
                    return;
                }
                //------------------------------------------------------------------
                // Change value of the timecode 
                //------------------------------------------------------------------
                TimeCode tCode = value;

                // The format "0" writes no padding, so 5 is stored as "5". A value out of range,
                // such as minute 75, is stored first and lowered to 59 by ClampDigits just below.
                this.digits[0].Text = tCode.Hour.ToString("0");
                this.digits[2].Text = tCode.Minute.ToString("0");
                this.digits[4].Text = tCode.Second.ToString("0");
                this.digits[6].Text = tCode.Frame.ToString("0");
                //------------------------------------------------------------------
                // Update state 
                //------------------------------------------------------------------
                this.ClampDigits();
                // Runs after ClampDigits so that dimming reflects the clamped values and not the
                // raw ones.
                this.UpdateOffState();
                //------------------------------------------------------------------
                // redraws 
                //------------------------------------------------------------------
                this.Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Framerate 
        {
            get 
            {
                return this.frameRate;
            }
            // Changes within 0.0001 are ignored. Any other change moves the frame Max and clamps
            // the fields, but does not raise ValueChanged.
            set 
            {
                //------------------------------------------------------------------
                // If value is the same then return 
                //------------------------------------------------------------------
                if (Math.Abs(value - this.frameRate) < 0.0001) 
                {
                    return;
                }
                // Example: going from 30 to 25 with frames at 29 sets Max to 25, and ClampDigits
                // lowers the frame field to 24.
                this.frameRate = value;
                //------------------------------------------------------------------
                // Change value of the maximum 
                //------------------------------------------------------------------
                this.digits[6].Max = (int)Math.Ceiling(value);
                this.timeCalculator.FrameRate = this.frameRate;
                //------------------------------------------------------------------
                // Update the state 
                //------------------------------------------------------------------
                this.ClampDigits();
                //------------------------------------------------------------------
                // Flush 
                //------------------------------------------------------------------
                this.Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DropFrame 
        {
            get 
            {
                return this.dropFrame;
            }
            // Swaps the delimiter in slot 5 and tells the calculator; frame values are only
            // clamped here, not converted.
            set 
            {
                //------------------------------------------------------------------
                // If value is the same then return 
                //------------------------------------------------------------------
                if (value == this.dropFrame) 
                {
                    return;
                }
                // The calculator's IsDropFrame flag is kept in step with this field, and
                // FixDropFrame later depends on it.
                this.dropFrame = value;
                this.timeCalculator.IsDropFrame = this.dropFrame;
                //------------------------------------------------------------------
                // Apply new delimeter 
                //------------------------------------------------------------------
                this.digits[5].Text = this.dropFrame ? ";" : ":";
                //------------------------------------------------------------------
                // Refresh 
                //------------------------------------------------------------------
                this.ClampDigits();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Private accessor to the same calculator instance that FixDropFrame uses.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private CasTimeCalculator TimeCalculator 
        {
            get 
            {
                return this.timeCalculator;
            }
        }

        /// <summary>
        /// Only the frame field uses this colour. Hours, minutes, seconds and delimiters keep their
        /// own ForeColor, and a dimmed or selected frame field is drawn in another colour.
        /// </summary>
        [Category("Appearance")]
        public Color RateForeColor 
        {
            get 
            {
                return this.digits[6].ForeColor;
            }
            set 
            {
                this.digits[6].ForeColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Fill colour behind the selected field, painted in OnPaint before its text.
        /// </summary>
        [Category("Appearance")]
        public Color BackColorFocus 
        {
            get 
            {
                return this.backColorFocus;
            }
            set 
            {
                this.backColorFocus = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// OnPaint draws a border only for FixedSingle and Fixed3D. Any other value leaves only the
        /// background fill.
        /// </summary>
        [Category("Appearance")]
        public BorderStyle BorderStyle 
        {
            get 
            {
                return this.borderStyle;
            }
            set 
            {
                this.borderStyle = value;
                this.RecalculateDigitBounds();
                this.Invalidate();
            }
        }

        [Category("Appearance")]
        public Color BorderColor 
        {
            get 
            {
                return this.borderColor;
            }
            set 
            {
                this.borderColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Left alignment places the slots 3 pixels from the left edge, and Right leaves a 3-pixel
        /// margin on the right. Center splits the free width evenly.
        /// </summary>
        public HorizontalAlignment TextElignment 
        {
            get 
            {
                return this.textAlignment;
            }
            set 
            {
                this.textAlignment = value;
                this.RecalculateDigitBounds();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Returns the first selected even slot, or null when no field is selected. Delimiter slots
        /// are skipped even if marked.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Digit SelectedDigit 
        {
            get 
            {
                //------------------------------------------------------------------
                // Getting array length to prevent calling often 
                //------------------------------------------------------------------
                int l = this.digits.GetLength(0);

                for (int i = 0 ; i < l ; i++) 
                {
                    if (i % 2 == 0 && this.digits[i].Selected) 
                    {
                        return this.digits[i];
                    }
                }

                return null;
            }
        }


        #endregion

        #region Protected 

        /// <summary>
        /// The flag is set before recalculating because DisplayRectangle and OnPaint check it;
        /// without it the first layout would use the base rectangle.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e) 
        {
            base.OnHandleCreated(e);
            this.handleCreated = true;
            this.RecalculateDigitBounds();
        }

        protected override void OnHandleDestroyed(EventArgs e) 
        {
            base.OnHandleDestroyed(e);
            this.handleCreated = false;
        }

        /// <summary>
        /// Paints the background, the border, then each slot. The selected field gets the focus
        /// fill, dimmed slots use OffColor, and other slots use their ForeColor.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) 
        {
            //------------------------------------------------------------------
            // If handle has not been created, then do nothing 
            //------------------------------------------------------------------
            if (!this.handleCreated) 
            {
                return;
            }

            Graphics g = e.Graphics;
            //------------------------------------------------------------------
            // Draw background 
            //------------------------------------------------------------------
            this.brush.Color = this.BackColor;
            // Because the control is Opaque, this fill is what clears the previous frame before
            // the slots are drawn.
            g.FillRectangle(this.brush , this.ClientRectangle);

            //------------------------------------------------------------------
            // Draw border 
            //------------------------------------------------------------------
            if (this.borderStyle == BorderStyle.FixedSingle) 
            {
                this.borderPen.Color = this.borderColor;
                // Width and height are reduced by one because DrawRectangle includes its right and
                // bottom edges, which would otherwise fall outside the client area.
                g.DrawRectangle(this.borderPen , this.DisplayRectangle.X , this.DisplayRectangle.Y , this.DisplayRectangle.Width - 1 , this.DisplayRectangle.Height - 1);
            }
            else if (this.borderStyle == BorderStyle.Fixed3D) 
            {
                // Builds a two-pixel bevel from four dark pens: an outer and an inner line along
                // the top-left, then an outer and an inner line along the bottom-right. The pens
                // are created and disposed on every paint.
                Rectangle r = this.DisplayRectangle;

                int left = r.Left;
                int top = r.Top;
                int right = r.Right - 1;
                int down = r.Bottom - 1;
                //------------------------------------------------------------------
                // Create some pens or brushes 
                //------------------------------------------------------------------
                Pen topPen = new Pen(Color.FromArgb(39 , 39 , 39));
                Pen bottomPen = new Pen(Color.FromArgb(58 , 58 , 58));
                Pen topInner = new Pen(Color.FromArgb(37 , 37 , 37));
                Pen bottomInner = new Pen(Color.FromArgb(20 , 20 , 20));
                //------------------------------------------------------------------
                // Draw borders 
                //------------------------------------------------------------------
                g.DrawLine(topInner , left , top , left , down - 1);
                g.DrawLine(topInner , left , top , right - 1 , top);

                g.DrawLine(bottomInner , left + 1 , top + 1 , left + 1 , down - 2);
                g.DrawLine(bottomInner , left + 1 , top + 1 , right - 2 , top + 1);

                // Outer right and bottom edges, drawn from the bottom-right corner.
                g.DrawLine(topPen , right , down , right , top);
                g.DrawLine(topPen , right , down , left , down);

                g.DrawLine(bottomPen , right - 1 , down - 1 , right - 1 , top + 1);
                g.DrawLine(bottomPen , right - 1 , down - 1 , left + 1 , down - 1);
                //------------------------------------------------------------------
                // Dispose the system resources by explicit calling method to 
                // prevent memory leaks 
                //------------------------------------------------------------------
                topPen.Dispose();
                bottomPen.Dispose();
                topInner.Dispose();
                bottomInner.Dispose();
            }
            //------------------------------------------------------------------
            // Create some formatter 
            //------------------------------------------------------------------
            StringFormat stringFormat = new StringFormat();

            // Centering in both directions inside each slot's Bounds lets each slot be drawn with
            // a single DrawString.
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Alignment = StringAlignment.Center;

            //------------------------------------------------------------------
            // Draw contents 
            //------------------------------------------------------------------
            for (int i = 0 ; i < this.digits.GetLength(0) ; i++) 
            {
                // Only even slots can show as selected, because the filled background is meant for
                // fields and not for delimiters.
                if (this.digits[i].Selected && i % 2 == 0) 
                {
                    // backColorFocus is applied to the shared brush before the fill, and the same
                    // brush is recoloured for the text next.
                    this.brush.Color = this.backColorFocus;
                    //------------------------------------------------------------------
                    // Draw background only for digits 
                    //------------------------------------------------------------------
                    e.Graphics.FillRectangle(this.brush , this.digits[i].Bounds);
                    //------------------------------------------------------------------
                    // Setting color of the selected digit using as harder color 
                    //------------------------------------------------------------------
                    this.brush.Color = this.digits[i].Off ? this.digits[i].OffColor : SystemColors.GrayText;

                    // A selected field draws its text in OffColor when dimmed and in
                    // SystemColors.GrayText otherwise, so it contrasts with the light focus fill.
                    e.Graphics.DrawString( //
                        this.digits[i].Text , //
                       this.Font , //
                        this.brush , //
                        this.digits[i].Bounds , //
                        stringFormat);
                }
                else //
                {
                    //------------------------------------------------------------------
                    // Setting color of the digit using as softer color 
                    //------------------------------------------------------------------
                    this.brush.Color = this.digits[i].Off ? this.digits[i].OffColor : this.digits[i].ForeColor;

                    // Unselected slots, including every delimiter, use OffColor while dimmed and
                    // their ForeColor after the first nonzero field.
                    e.Graphics.DrawString( //
                        this.digits[i].Text , this.Font , //
                        this.brush , //
                        this.digits[i].Bounds , //
                        stringFormat);
                }
            }

            stringFormat.Dispose();
        }

        #endregion

        #region Overrides 

        /// <summary>
        /// Once a handle exists this returns the full client area, so layout and border drawing use
        /// the client rectangle and not the base display rectangle.
        /// </summary>
        public override Rectangle DisplayRectangle 
        {
            get 
            {

                //------------------------------------------------------------------
                // If handle was not created, then returns base property 
                //------------------------------------------------------------------
                if (!this.handleCreated) 
                {
                    return base.DisplayRectangle;
                }

                // The result has the same position and size as ClientRectangle.
                Rectangle bound = this.ClientRectangle;
                Rectangle rect = new Rectangle( //
                    bound.Left , //
                    this.ClientRectangle.Top , //
                    this.ClientRectangle.Width , //
                    this.ClientRectangle.Height);

                return rect;
            }
        }

        /// <summary>
        /// A click clears any half-typed digits, deselects all fields, then selects the field under
        /// the pointer; a click outside every slot leaves nothing selected.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) 
        {
            base.OnMouseDown(e);

            this.pressedKeys.Clear();
            this.mouseState = MouseState.Down;

            // Every field is deselected first, so at most one field is selected after the click.
            this.SetSelected(false);

            // A click on a delimiter resolves to the field after it, for example slot 3 gives the
            // seconds field.
            Digit dgResult = this.GetDigitAt(new Point(e.X , e.Y));

            if (dgResult != null) 
            {
                dgResult.Selected = true;
            }

            this.Invalidate();
        }

        /// <summary>
        /// Records Up so that later moves set the state to Move; it does not change the selection.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) 
        {
            base.OnMouseUp(e);
            this.mouseState = MouseState.Up;

            this.Invalidate();
        }

        /// <summary>
        /// Shows the text cursor while the pointer is over the control.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) 
        {
            base.OnMouseEnter(e);
            this.mouseState = MouseState.Enter;

            this.Cursor = Cursors.IBeam;

            this.Invalidate();
        }

        /// <summary>
        /// Enter is kept until a button event, so after entering the state only becomes Move
        /// following a Down or Up.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) 
        {
            base.OnMouseMove(e);
            if (this.mouseState != MouseState.Enter) 
            {
                this.mouseState = MouseState.Move;
            }
        }

        /// <summary>
        /// Resetting to Leave makes focus that arrives later by keyboard select the hours field in
        /// OnGotFocus.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) 
        {
            base.OnMouseLeave(e);
            this.mouseState = MouseState.Leave;

            this.Cursor = Cursors.Default;
            this.Invalidate();
        }

        /// <summary>
        /// On focus, pending typed digits are discarded, and the hours field is selected only if
        /// the pointer is outside the control.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) 
        {
            base.OnGotFocus(e);
            //------------------------------------------------------------------
            // If control has been focused by tab key, we need 
            // to select first digit 
            //------------------------------------------------------------------
            if (this.mouseState == MouseState.Leave) 
            {
                this.digits[0].Selected = true;
            }

            // Any digits typed before focus was lost are not joined to new key presses.
            this.pressedKeys.Clear();

            this.Invalidate();
        }

        /// <summary>
        /// Losing focus deselects all fields. If a digit was typed since the last commit, the
        /// fields are clamped and ValueChanged is raised once.
        /// </summary>
        protected override void OnLostFocus(EventArgs e) 
        {
            base.OnLostFocus(e);

            this.SetSelected(false);

            // Only typed digits set modified, so arrow steps and Delete, which raise their own
            // events, do not raise a second one here.
            if (this.modified) 
            {
                this.ClampDigits();
                this.modified = false;
                this.RaiseValueChanged(this.Value);
            }
            this.pressedKeys.Clear();
            this.Invalidate();
        }

        #endregion

        /// <summary>
        /// Process command keys 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg , Keys keyData) 
        {
            //------------------------------------------------------------------
            // Ignores if CTRL , ALT or SHIFT are pressed 
            //------------------------------------------------------------------
            if ((keyData & Keys.Control) == Keys.Control || //
                 (keyData & Keys.Alt) == Keys.Alt || //
                 (keyData & Keys.Shift) == Keys.Shift) 
                {
                // Keys with Control, Alt or Shift are passed to the base without editing the
                // fields.
                return base.ProcessCmdKey(ref msg , keyData);
            }

            // Stays false unless an arrow key is handled. Enter and Delete leave it false, so they
            // also reach base.ProcessCmdKey.
            bool bHandled = false;
            // -1 marks a key that is not a digit. Otherwise it holds 0–9 taken from the virtual
            // key code in WParam.
            int iPressed = -1;

            //------------------------------------------------------------------
            // Get parameter as digits 
            //------------------------------------------------------------------
            if (msg.WParam.ToInt32() >= (int)Keys.D0 && //
                 msg.WParam.ToInt32() <= (int)Keys.D9) 
                {
                // The top-row keys D0–D9 have consecutive codes, so subtracting D0 gives the
                // digit; for example D7 gives 7.
                iPressed = (msg.WParam.ToInt32() - (int)Keys.D0);
            }
            else //
            {
                if (msg.WParam.ToInt32() >= (int)Keys.NumPad0 && //
                     msg.WParam.ToInt32() <= (int)Keys.NumPad9) 
                    {
                    // The keypad keys NumPad0–NumPad9 are handled the same way with their own
                    // consecutive range.
                    iPressed = (msg.WParam.ToInt32() - (int)Keys.NumPad0);
                }
            }

            // Typing a digit writes the last two keys into the selected field, moves to the next
            // field after the second key, and does not raise ValueChanged until Return or loss of
            // focus.
            if (iPressed != -1) //
            {
                // Marks the control as having an uncommitted edit; this is set even if no field is
                // selected.
                this.modified = true;
                //------------------------------------------------------------------
                // There should not be more then 2 digits 
                //------------------------------------------------------------------
                this.pressedKeys.Add(iPressed);

                // With no field selected the key is still recorded and dimming refreshed, but no
                // Text changes.
                Digit dgSel = this.SelectedDigit;

                if (dgSel != null) //
                {
                    // Prefixing "00" makes the last two characters a padded pair. For example, one
                    // key 4 gives "004" and then "04"; keys 4 then 7 give "0047" and then "47".
                    string sText = "00";

                    foreach (int iNum in this.pressedKeys) //
                    {
                        sText += iNum.ToString();
                    }

                    // The text is not clamped here, so "47" may sit in the hours field until the
                    // selection moves.
                    dgSel.Text = sText.Substring(sText.Length - 2 , 2);
                }
                //------------------------------------------------------------------
                // Turning off digits up to 1st not zero digit 
                //------------------------------------------------------------------
                this.UpdateOffState();
                //------------------------------------------------------------------
                // If 2 digits processed then switch to next digit 
                //------------------------------------------------------------------
                if (this.pressedKeys.Count == 2) //
                {
                    // After two keys the selection moves right, and MoveSelection's ClampDigits
                    // turns an hours value of 47 into 23. On the frame field the move fails, but
                    // the list is still cleared, so the next key starts a new pair.
                    this.MoveSelection(true);
                    this.pressedKeys.Clear();
                }
                this.Invalidate();

                // Returns false, so the digit key is not reported as handled by this method.
                return bHandled;
            }
            //------------------------------------------------------------------
            // If key is not a digit then clear pressed keys 
            //------------------------------------------------------------------
            this.pressedKeys.Clear();

            // Non-digit keys end the current pair of typed digits, so a following digit starts a
            // new two-digit entry.
            switch (keyData) //
            {
                //------------------------------------------------------------------
                // Enter Key 
                //------------------------------------------------------------------
                case Keys.Return: 
                {
                    // Enter commits typed digits: it clamps them, clears modified and raises
                    // ValueChanged, then deselects every field even when nothing was modified.
                    if (this.modified) //
                    {
                        this.ClampDigits();
                        this.modified = false;
                        this.pressedKeys.Clear();
                        this.RaiseValueChanged(this.Value);
                    }
                    //------------------------------------------------------------------
                    // Deselect all digits 
                    //------------------------------------------------------------------
                    this.SetSelected(false);
                    this.Invalidate();
                    break;
                }
                //------------------------------------------------------------------
                // Delete Key 
                //------------------------------------------------------------------
                case Keys.Delete: 
                {
                    // Delete zeroes the selected field if it is nonzero and raises ValueChanged.
                    // If the field is already zero, or none is selected, it moves right instead.
                    this.pressedKeys.Clear();
                    //------------------------------------------------------------------
                    // Clear digit and switch to next one if it was cleared 
                    //------------------------------------------------------------------
                    bool bClear = this.ClearSelectedDigit();
                    // A true result means the field was already zero or no field was selected.
                    // MoveSelection then returns false when nothing is selected or when the frame
                    // field is selected.
                    if (bClear) //
                    {
                        this.MoveSelection(true);
                    }
                    //------------------------------------------------------------------
                    // Turn off digits up to first not-zero digit 
                    //------------------------------------------------------------------
                    this.UpdateOffState();
                    //------------------------------------------------------------------
                    // Notify about changes, if the digit had a value 
                    //------------------------------------------------------------------ 
                    if (!bClear) 
                    {
                        // Raised without ClampDigits or resetting modified, so a typed but
                        // unclamped value in another field is reported as it stands.
                        this.RaiseValueChanged(this.Value);
                    }
                    //------------------------------------------------------------------
                    // Refresh 
                    //------------------------------------------------------------------
                    this.Invalidate();
                    break;
                }
                //------------------------------------------------------------------
                // Left arrow 
                //------------------------------------------------------------------
                case Keys.Left: 
                {
                    // At the hours field, or with no selection, the move fails and the key falls
                    // through to base.ProcessCmdKey.
                    bHandled = this.MoveSelection(false);
                    break;
                }
                //------------------------------------------------------------------
                // Right arrow 
                //------------------------------------------------------------------
                case Keys.Right: 
                {
                    bHandled = this.MoveSelection(true);
                    break;
                }
                //------------------------------------------------------------------
                // Up arrow 
                //------------------------------------------------------------------
                case Keys.Up: 
                {
                    // Up and Down are always reported as handled, even with no field selected, so
                    // they never reach base processing.
                    this.ChangeSelectedDigit(1);
                    bHandled = true;
                    break;
                }
                //------------------------------------------------------------------
                // Down arrow 
                //------------------------------------------------------------------
                case Keys.Down: 
                {
                    this.ChangeSelectedDigit(-1);
                    bHandled = true;
                    break;
                }
            }

            // Keys not handled above are passed to the base, which applies normal command and
            // navigation handling.
            return bHandled || base.ProcessCmdKey(ref msg , keyData);
        }

        /// <summary>
        /// Layout is redone on resize once a handle exists and the size is nonzero, because slot
        /// positions depend on the width and height.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) 
        {
            base.OnSizeChanged(e);

            if (this.handleCreated && this.Width != 0 && this.Height != 0) //
            {
                //------------------------------------------------------------------
                // Update bounds 
                //------------------------------------------------------------------
                this.RecalculateDigitBounds();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Slot sizes come from measuring the font, so a font change needs a new layout under the
        /// same guards as a resize.
        /// </summary>
        protected override void OnFontChanged(EventArgs e) 
        {
            base.OnFontChanged(e);
            if (this.handleCreated && this.Width != 0 && this.Height != 0) 
            {
                //------------------------------------------------------------------
                // If font was changed then update bounds of the digits 
                //------------------------------------------------------------------
                this.RecalculateDigitBounds();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Joins all seven slot texts with their delimiters. A new control gives "0:0:0:0", or
        /// "0:0:0;0" after drop frame is turned on.
        /// </summary>
        public override string ToString() 
        {
            // Starts as null; string concatenation treats null as empty, so the first += yields
            // just the first slot's text.
            string sRes = null;

            for (int i = 0 ; i < this.digits.Length ; i++) 
            {
                sRes += this.digits[i].Text;
            }

            return sRes;
        }

        #region Private

        /// <summary>
        /// Recalculates bounds of each digit 
        /// </summary>
        private void RecalculateDigitBounds() 
        {
            //------------------------------------------------------------------
            // Cannot calculate without a handle or if either of measurments is zero 
            //------------------------------------------------------------------
            if (!this.IsHandleCreated) 
            {
                // Uses the base IsHandleCreated, not the handleCreated field, so it exits the same
                // way whenever no handle exists.
                return;
            }

            // Returns early for a zero-sized display rectangle because the centering arithmetic
            // would give meaningless bounds.
            int arlen = this.digits.GetLength(0);
            Rectangle display = this.DisplayRectangle;

            if (arlen == 0 || display.Width == 0 || display.Height == 0) 
            {
                return;
            }

            // A temporary Graphics is created only for measuring and is disposed before the
            // rectangles are built.
            Graphics g = this.CreateGraphics();

            int iDigitSide;
            int iDelimeterSide;
            int iHeight;
            //------------------------------------------------------------------
            // Measure string with tall height and pass measures into digits/delimeters 
            //------------------------------------------------------------------
            SizeF digitSize = g.MeasureString("0" , this.Font);

            // Each numeric slot is as wide as one measured "0" and each delimiter as wide as one
            // ":", rounded up to whole pixels.
            iDigitSide = (int)Math.Ceiling(digitSize.Width);

            SizeF delimeterSize = g.MeasureString(":" , this.Font);

            iDelimeterSide = (int)Math.Ceiling(delimeterSize.Width);

            // The height of "00" sets the height shared by every slot.
            iHeight = (int)Math.Ceiling(g.MeasureString("00" , this.Font).Height);

            g.Dispose();
            //------------------------------------------------------------------
            // Centering  
            //------------------------------------------------------------------
            int iTop = (display.Height - iHeight) / 2;

            // If the text is taller than the control, the slots start at the top edge instead of a
            // negative offset.
            if (iTop < 0) 
            {
                iTop = 0;
            }

            if (this.TextElignment == HorizontalAlignment.Center) //
            {
                //------------------------------------------------------------------
                // Calculate leving space 
                //------------------------------------------------------------------
                int iLeft = (display.Width - Convert.ToInt32((iDigitSide * 4) + (iDelimeterSide * 3))) / 2;

                // Centered case. The row width is 4 digit widths plus 3 delimiter widths. For
                // example, width 120 with digit 9 and delimiter 5 gives 51, and (120 - 51) / 2 =
                // 34 pixels from the left.
                this.digits[0].Bounds = new Rectangle(display.Left + iLeft , display.Top + iTop , iDigitSide , iHeight);
            }
            else if (this.TextElignment == HorizontalAlignment.Right) //
            {
                // Right alignment leaves a 3-pixel margin. With the same numbers, 120 - 3 - 51 =
                // 66.
                int iLeft = display.Width - 3 - Convert.ToInt32((iDigitSide * 4) + (iDelimeterSide * 3));

                this.digits[0].Bounds = new Rectangle(display.Left + iLeft , display.Top + iTop , iDigitSide , iHeight);
            }
            else //
            {
                // Left alignment starts 3 pixels in. The remaining six slots then follow, each
                // starting at the previous slot's Right edge.
                this.digits[0].Bounds = new Rectangle(display.Left + 3 , display.Top + iTop , iDigitSide , iHeight);
            }
            //------------------------------------------------------------------
            // Set bounds of delimeter 1 
            //------------------------------------------------------------------
            this.digits[1].Bounds = new Rectangle( //
                this.digits[0].Bounds.Right , //
                display.Top + iTop , //
                iDelimeterSide , iHeight);
            //------------------------------------------------------------------
            // Set bounds of digit 2 
            //------------------------------------------------------------------
            this.digits[2].Bounds = new Rectangle( //
                this.digits[1].Bounds.Right , //
                display.Top + iTop , //
                iDigitSide , iHeight);
            //------------------------------------------------------------------
            // Set bounds of delimeter 2 
            //------------------------------------------------------------------
            this.digits[3].Bounds = new Rectangle( //
                this.digits[2].Bounds.Right , //
                display.Top + iTop , //
                iDelimeterSide , iHeight);
            //------------------------------------------------------------------
            // Set bounds of digit 3 
            //------------------------------------------------------------------
            this.digits[4].Bounds = //
                new Rectangle(this.digits[3].Bounds.Right , //
                display.Top + iTop , //
                iDigitSide , iHeight);
            //------------------------------------------------------------------
            // Set bounds of delimeter 3 
            //------------------------------------------------------------------
            this.digits[5].Bounds = //
                new Rectangle(this.digits[4].Bounds.Right , //
                display.Top + iTop , //
                iDelimeterSide , iHeight);
            //------------------------------------------------------------------
            // Set bounds of digit 4 
            //------------------------------------------------------------------
            this.digits[6].Bounds = //
                new Rectangle(this.digits[5].Bounds.Right , //
                display.Top + iTop , //
                iDigitSide , iHeight);
        }

        /// <summary>
        /// Gets the digit located at the specified point; a delimeter 
        /// resolves to the digit that follows it 
        /// </summary>
        /// <param name="point">Point to analyze</param>
        /// <returns>Digit at the point or null</returns>
        private Digit GetDigitAt(Point point) 
        {
            //------------------------------------------------------------------
            // Cannot match, if array of controls is empty 
            //------------------------------------------------------------------
            int arlen = this.digits.GetLength(0);

            // Checks slots in order and returns the first whose Bounds contains the point, or null
            // when the point lies outside every slot.
            if (arlen == 0) //
            {
                return null;
            }

            for (int i = 0 ; i < arlen ; i++) //
            {
                //------------------------------------------------------------------
                // If point of click is belongs to this digit, then returns proper value 
                //------------------------------------------------------------------
                if (this.digits[i].Bounds.Contains(point) == true) //
                {
                    // Adding i % 2 maps a delimiter to the field after it: slot 1 gives 2, slot 3
                    // gives 4, slot 5 gives 6. Field slots map to themselves.
                    return this.digits[i + i % 2];
                }
            }

            return null;
        }

        /// <summary>
        /// Sets selected property of all digits to specified value 
        /// </summary>
        /// <param name="bSelected">Value to set</param>
        private void SetSelected(bool bSelected) 
        {
            // Only the four field slots are changed; delimiter slots are never marked.
            this.digits[0].Selected = bSelected;
            this.digits[2].Selected = bSelected;
            this.digits[4].Selected = bSelected;
            this.digits[6].Selected = bSelected;
        }

        /// <summary>
        /// Iterates throw all digits and sets " off " property 
        /// </summary>
        private void UpdateOffState() 
        {
            //------------------------------------------------------------------
            // Turns off every digit up to first not zero digit 
            //------------------------------------------------------------------
            bool bOff = true;

            // Walking from the left, every slot stays dimmed until the first nonzero field, and
            // that field and all later slots are lit. For example, 00:05:10:00 dims the hours and
            // the following ":". An all-zero value dims all seven slots.
            for (int i = 0 ; i < this.digits.GetLength(0) ; i++) 
            {
                if (i % 2 == 0) 
                {
                    // Only even slots are parsed, because delimiter text such as ":" or ";" is not
                    // a number.
                    if (bOff && Int32.Parse(this.digits[i].Text) != 0) 
                    {
                        bOff = false;
                    }
                }
                // Delimiters take the current flag, so a delimiter is dimmed only while every
                // field before it is zero.
                this.digits[i].Off = bOff;
            }
        }

        /// <summary>
        /// Clears the selected digit to 0 and returns true if it 
        /// was already cleared 
        /// </summary>
        /// <returns>Returns true if the selected digit was already cleared</returns>
        private bool ClearSelectedDigit() 
        {
            // Starts true, so with no selected field the method reports the field as already
            // clear.
            bool bClear = true;

            for (int i = 0 ; i < this.digits.GetLength(0) ; i++) 
            {
                if (i % 2 == 0 && //
                    this.digits[i].Selected && //
                    Int32.Parse(this.digits[i].Text) != 0) 
                    {
                    // Only a nonzero selected field is zeroed, and that makes the result false.
                    this.digits[i].Text = "0";
                    //------------------------------------------------------------------
                    // The digit had a value, so it was not clear yet 
                    //------------------------------------------------------------------
                    bClear = false;
                }
            }
            return bClear;
        }

        /// <summary>
        /// Iterates throw all digits and make sure that none of them has 
        /// a value greater then permited 
        /// </summary>
        private void ClampDigits() 
        {
            //------------------------------------------------------------------
            // Iterates throw all digits and fix their values 
            //------------------------------------------------------------------
            for (int i = 0 ; i < this.digits.GetLength(0) ; i++) //
            {
                // Lowers any field at or above its Max to Max - 1. For example, minutes "75"
                // become 59, and frames "30" at 25 fps become 24. Values below Max are left as
                // written, including padded text such as "04".
                if (i % 2 == 0) //
                {
                    int iVal = Convert.ToInt32(this.digits[i].Text);

                    // Delimiter slots are skipped by the even-index test, so their Max of 0 is
                    // never applied.
                    if (iVal >= this.digits[i].Max) 
                    { 
                        //------------------------------------------------------------------
                        // Set max - 1 because 23 is max given value 
                        //------------------------------------------------------------------
                        this.digits[i].Text = (this.digits[i].Max - 1).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Selects next or previous digit 
        /// </summary>
        /// <param name="bNext">True for next , false for previous</param>
        /// <returns>True if success , false on fail</returns>
        private bool MoveSelection(bool bNext) 
        {
            // Moves the selection two slots left or right, skipping the delimiter. It returns
            // false without changing anything when no field is selected or at the hours or frame
            // end.
            Digit dgSelected = this.SelectedDigit;

            if (dgSelected == null) 
            { 
                //------------------------------------------------------------------
                // No one digit is selected 
                //------------------------------------------------------------------
                return false;
            }

            // Hours cannot move left and frames cannot move right, so the index stays in 0–6.
            if ((dgSelected.Index == 0 && bNext == false) || //
                 (dgSelected.Index == 6 && bNext != false)) 
                {
                //------------------------------------------------------------------
                // First and last digits - cannot switch 
                //------------------------------------------------------------------
                return false;
            }
            //------------------------------------------------------------------
            // Do it 
            //------------------------------------------------------------------
            this.digits[dgSelected.Index + (bNext ? 2 : -2)].Selected = true;
            // The new field is selected before the old one is cleared, so exactly one field stays
            // selected.
            dgSelected.Selected = false;
            //------------------------------------------------------------------
            // Update current state 
            //------------------------------------------------------------------
            this.ClampDigits();

            // Moving also clamps all fields, which is where a value typed out of range is
            // corrected before focus leaves.
            this.Invalidate();
            return true;
        }

        /// <summary>
        /// Reads the four fields, passes them by reference to the calculator together with the step
        /// direction, then writes the returned values back without padding.
        /// </summary>
        private void FixDropFrame(int iValue) 
        { 
            //---------------------------------------------------
            // gonna drop the frame, if right time
            // or restore it, if left
            //---------------------------------------------------
            int hours   = 0;
            int minutes = 0;
            int seconds = 0;
            int ff      = 0;

            int arrayLenght = this.digits.GetLength(0);

            for(int i = 0; i < arrayLenght; i++)
            {
                Digit dgTemp = this.digits[i];

                // Slots whose text starts with a digit are read, which picks the four fields and
                // skips the delimiters.
                if (Char.IsDigit(dgTemp.Text[0]))
                {
                    int val  = Int32.Parse(dgTemp.Text);
                    
                    if(i == 0)
                        hours   = val;
                    if(i == 2)
                        minutes = val;
                    if(i == 4)
                        seconds = val;
                    if(i == 6)
                        ff      = val;
                }

            }

            
            // iValue == 1 tells the calculator the step was an increment; any other step, such as
            // -1 for Down, is passed as false.
            this.timeCalculator.FixDropFrame(ref hours, ref minutes, ref seconds, ref ff, iValue == 1);

            // The adjusted values are written back unclamped; ChangeSelectedDigit runs ClampDigits
            // right after this.
            this.digits[0].Text = hours.ToString("0");
            this.digits[2].Text = minutes.ToString("0");
            this.digits[4].Text = seconds.ToString("0");
            this.digits[6].Text = ff.ToString("0");

        }

        /// <summary>
        /// Changes selected digit 
        /// </summary>
        /// <param name="iValue">Value to add</param>
        private void ChangeSelectedDigit(int iValue) 
        {
            // Adds iValue to the selected field with wrap-around, lets the calculator adjust for
            // drop frame, clamps, and raises ValueChanged; with no selection it does nothing.
            Digit dgSelected = this.SelectedDigit;

            if (dgSelected == null) 
            { 
                //------------------------------------------------------------------
                // No one digit is selected 
                //------------------------------------------------------------------
                return;
            }

            
            //------------------------------------------------------------------
            // Getting value 
            //------------------------------------------------------------------
            int iDigit = Convert.ToInt32(dgSelected.Text);

            //------------------------------------------------------------------
            // Increasing by passed value 
            //------------------------------------------------------------------
            iDigit += iValue;
            //------------------------------------------------------------------
            // Making sure that value is positive 
            //------------------------------------------------------------------
            iDigit = (iDigit + dgSelected.Max) % dgSelected.Max;
            //------------------------------------------------------------------
            // Setting value 
            //------------------------------------------------------------------
            dgSelected.Text = iDigit.ToString();
            // Adding Max before the modulo keeps the result non-negative. For hours with Max 24,
            // 23 + 1 gives 48 % 24 = 0, and 0 - 1 gives 23 % 24 = 23.
            FixDropFrame(iValue);
            //------------------------------------------------------------------
            // Making sure that values are within limits 
            //------------------------------------------------------------------
            this.ClampDigits();

            this.Invalidate();
            // Raised on every arrow step without setting modified, so the later Enter or loss of
            // focus does not report the step a second time.
            this.RaiseValueChanged(this.Value);
        }
        /// <summary>
        /// Throws event ValueChanged 
        /// </summary>
        /// <param name="value">New value to be sent to callback</param>
        private void RaiseValueChanged(TimeCode value) 
        {
            //------------------------------------------------------------------
            // If there's no a callback function 
            //------------------------------------------------------------------
            if (this.ValueChanged != null) 
            {
                // The event receives this control as sender and the timecode computed by the
                // caller.
                this.ValueChanged(this , value);
            }
        }
        #endregion
    }
 }
