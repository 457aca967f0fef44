/*
 * Draws a vertical level meter: a black, gray-bordered box holding a narrow gradient bar that is
 * lit from the bottom in proportion to Value within Minimum..Maximum, with optional NameText along
 * the bottom edge and StreamName halfway up. Setting Value or NameText repaints, while Minimum,
 * Maximum and StreamName appear only on the next paint, so set them before Value. The font and
 * string format built in the constructor are released by the parameterless Dispose.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace Elnenor.QuickCut.UI
{
    /// <summary>
    /// Vertical audio level meter.
    /// </summary>
    public class ObmenoVumeter : Control
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #region Fields

        /// <summary>
        /// Maximum is not set in the constructor, so it starts at 0, giving a default range of -54
        /// to 0.
        /// </summary>
        int _maximum;
        int _minimum;
        int _value;

        string _nameText;
        StringFormat _StringFormat;

        Font _normalFont;

        /// <summary>
        /// Semi-transparent (alpha 125) red, yellow, light green and green stops, laid out top to
        /// bottom by the positions set in OnPaint.
        /// </summary>
        Color[] _linearGradatedColor;

        string _stream;

        #endregion

        #region Constructor

        public ObmenoVumeter()
        {            
            this._minimum = -54;
            this._value = -54;

            _StringFormat = new StringFormat();
            _StringFormat.Alignment = StringAlignment.Center;

            _normalFont = new Font("Arial", 7.0F);

            _linearGradatedColor = new Color[] { Color.FromArgb(125, 255, 0, 0),
                                                                   Color.FromArgb(125, Color.Yellow.R, Color.Yellow.G, Color.Yellow.B),
                                                                   Color.FromArgb(125, Color.LightGreen.R, Color.LightGreen.G, Color.LightGreen.B),
                                                                   Color.FromArgb(125, 0, 255, 0) };
            
            InitializeComponent();
            
            SetStyle(ControlStyles.Selectable, false);
            // Opaque skips background erasing, which is why OnPaint fills the whole client area
            // itself; ResizeRedraw repaints the meter when its size changes.
            SetStyle(ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            this.Width = 16;
            this.Height = 100;
        }

        #endregion

        #region Properties

        public int Maximum
        {
            get { return _maximum; }
            set { _maximum = value; }
        }

        public int Minimum
        {
            get { return _minimum; }
            set { _minimum = value; }
        }

        public int Value
        {
            get { return _value; }
            set
            {
                // Equal values return early, so repeated updates with the same level cause no
                // repaint.
                if (value == _value) { return; }

                _value = value;

                Invalidate();
            }
        }

        public string NameText
        {
            get { return _nameText; }
            set 
            { 
                _nameText = value;

                Invalidate();
            }
        }

        public string StreamName
        {
            get { return _stream; }
            set { _stream = value; }
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Height > 0)
            {
                Rectangle rec = new Rectangle(0, 0, Width - 1, Height - 1);
                e.Graphics.FillRectangle(Brushes.Black, rec);
                e.Graphics.DrawRectangle(Pens.Gray, rec);

                // The bar is 8 px wide and centered, running from 5 px below the top to 10 px
                // above the bottom to leave room for NameText; at width 16 it starts at x 4.
                Rectangle recCoolor = new Rectangle((Width - 8) / 2, 5, 8, Height - 15);
                RectangleF rf = new RectangleF(0, 0, recCoolor.Width, recCoolor.Height + 10);

                LinearGradientBrush lgb = new LinearGradientBrush(rf, Color.Red, Color.Green, LinearGradientMode.Vertical);

                ColorBlend _ColorBlend = new ColorBlend();
                _ColorBlend.Colors = _linearGradatedColor;
                _ColorBlend.Positions = new float[] { 0.00f, 0.25f, 0.50f, 1.00f };
                lgb.InterpolationColors = _ColorBlend;

                // Pixels per unit of range, then the lit height: with Height 100 the bar is 85 px,
                // and Value -27 on the default range gives 85 / 54 * 27 = 42.5, truncated to 42.
                double v = (double)recCoolor.Height / (_maximum - _minimum);
                int valueHeight = (int)(v * (_value - _minimum));

                // The whole bar is painted once as a faint track, and the lit part is painted
                // again over it, so the semi-transparent colors show stronger there.
                e.Graphics.FillRectangle(lgb, recCoolor);

                // Anchored at the bar's bottom edge (Height - 10) and growing upward by
                // valueHeight.
                Rectangle r = new Rectangle(recCoolor.X, Height - valueHeight - 10, 8, valueHeight);
                e.Graphics.FillRectangle(lgb, r);

                if( !string.IsNullOrEmpty(_nameText) )
                {
                    e.Graphics.DrawString(_nameText, _normalFont, Brushes.White, new RectangleF(0, Height - 11, Width, 12), _StringFormat);
                }

                if (!string.IsNullOrEmpty(_stream))
                {
                    e.Graphics.DrawString(_stream, _normalFont, Brushes.White, new RectangleF(0, recCoolor.Height / 2, Width, 12), _StringFormat);
                }

                lgb.Dispose();
            }
        }

        public void Dispose()
        {
            if (_normalFont != null) { _normalFont.Dispose(); }
            _normalFont = null;

            if (_StringFormat != null) { _StringFormat.Dispose(); }
            _StringFormat = null;

            base.Dispose();
        }        
    }
}
