using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elnenor.QuickCut.UI
{
    /// <summary>
    /// Horizontal volume slider (0 to 100): a track filled up to the volume and the thumb image on it.
    /// </summary>
    public class CasVolumeSlider : Control
    {
        #region Fields

        private const int TrackHeight = 4;

        private Image _thumbImage;
        private int _volume;

        #endregion

        #region Constructor

        public CasVolumeSlider()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Occurs when the volume is changed
        /// </summary>
        public event EventHandler VolumeChanged;

        /// <summary>
        /// Gets or sets the image drawn as the thumb
        /// </summary>
        public Image ThumbImage
        {
            get { return _thumbImage; }
            set
            {
                _thumbImage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the volume, from 0 to 100
        /// </summary>
        public int Volume
        {
            get { return _volume; }
            set
            {
                value = Math.Max(0, Math.Min(100, value));
                if (value == _volume) { return; }

                _volume = value;
                Invalidate();

                if (VolumeChanged != null)
                {
                    VolumeChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Track geometry

        private int ThumbWidth
        {
            get { return _thumbImage != null ? _thumbImage.Width : 8; }
        }

        private int TrackLength
        {
            get { return Math.Max(1, Width - ThumbWidth); }
        }

        private int ThumbCenter
        {
            get { return ThumbWidth / 2 + _volume * TrackLength / 100; }
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                SetVolumeAt(e.X);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.Button == MouseButtons.Left)
            {
                SetVolumeAt(e.X);
            }
        }

        private void SetVolumeAt(int x)
        {
            Volume = (int)Math.Round((x - ThumbWidth / 2) * 100.0 / TrackLength);
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int top = (Height - TrackHeight) / 2;
            int left = ThumbWidth / 2;

            e.Graphics.FillRectangle(Brushes.DimGray, left, top, TrackLength, TrackHeight);
            e.Graphics.FillRectangle(Brushes.LightGreen, left, top, ThumbCenter - left, TrackHeight);
            e.Graphics.DrawRectangle(Pens.Gray, left, top, TrackLength, TrackHeight);

            if (_thumbImage != null)
            {
                e.Graphics.DrawImage(_thumbImage, ThumbCenter - _thumbImage.Width / 2, (Height - _thumbImage.Height) / 2, _thumbImage.Width, _thumbImage.Height);
            }
        }

        #endregion
    }
}
