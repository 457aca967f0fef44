/*
 * Draws a horizontal video timeline and lets the user mark, select, resize, shift and delete time
 * regions on it, reporting seeks and changes through events. Region bounds are TimeSpans held in a
 * list sorted by In time, and interactive edits of those bounds pass through SetItemIn and
 * SetItemOut, which clamp against the neighbouring regions and the duration. Layout runs in a
 * fixed order: CalculateZoom sizes the ruler, CalculateHScrollBarValues shows or hides the
 * scrollbar, and Recalculate derives pixels per second and the resize grip rectangles, after which
 * Invalidate repaints. In fit mode the whole duration is stretched across the control; in zoom
 * mode each smallTickValue seconds gets a fixed width and the view scrolls. The mouse handlers
 * share flags such as mouseDown, markingRegion and the resize flags; OnMouseUp ends drags and
 * resizes, and clearing SelectedItem also ends marking.
 */
using System;
using Elnenor.QuickCut.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Elnenor.QuickCut.UI.Timeline
{
    /// <summary>
    /// A timeline control, used for marking regions
    /// </summary>
    public class TimelineControl : Control
    {
        static readonly SolidBrush GreenBrush = new SolidBrush(Color.FromArgb(150, Color.LightGreen));
        static readonly SolidBrush SalmonBrush = new SolidBrush(Color.FromArgb(255, Color.Salmon));

        private Color baseColor = Color.FromArgb(230, 230, 230);
        private Color baseColor_Light;
        private Color baseColor_Dark;

        private Color BackgroundColor_Selected = Color.DarkGoldenrod;

        private SolidBrush FontBrush = new SolidBrush(Color.FromArgb(200, 180, 102));
        private Pen StripLinePen = new Pen(Color.White, 1);

        private Font TimecodeCursorFont = new Font("Courier New", 8.0F, FontStyle.Bold);
        private Font ScaleMarksTextFont = new Font("Courier New", 8.0F);

        private StringFormat stringFormat;

        /// <summary>
        /// X is a 10-pixel left margin and Height is the 25-pixel ruler strip along the top; Width
        /// is rewritten by CalculateZoom from the constructor on.
        /// </summary>
        private Rectangle rulerArea = new Rectangle(10, 0, 10, 25);
        /// <summary>
        /// True for fit mode (whole duration across the control), false for zoom mode with a
        /// scrollbar; changed through FitTimeline so that layout is redone.
        /// </summary>
        private bool FitToTimeline = true;
        /// <summary>
        /// In zoom mode this is the number of seconds between labelled ruler ticks and is one entry
        /// of validSmallTickValues; CalculateZoom sets it to 0 in fit mode.
        /// </summary>
        private int smallTickValue = 10; //the value of the small ticks, incremented/decremented by tick ratios
        /// <summary>
        /// Pixels given to each smallTickValue seconds in zoom mode, so a 600-second duration at
        /// smallTickValue 10 makes a 6000-pixel ruler.
        /// </summary>
        private int stickWidth = 100;

        /// <summary>
        /// Used for every pixel/time conversion and timecode string here; Recalculate sets its
        /// PixelsPerSecond, and the Framerate and DropFrame setters keep its frame settings in
        /// step.
        /// </summary>
        private TimeConvertionHelper timeConvHelper = null;

        private TimeCode position, duration;
        private double fps = 25d;
        private bool dropFrame;

        /// <summary>
        /// Last position chosen with the mouse and passed out through Seeked; the drawn cursor
        /// follows Position instead, which is set from outside or by ClearTimeline.
        /// </summary>
        private TimeCode seekedTC;

        /// <summary>
        /// Kept sorted by In time; SetItemIn, SetItemOut and DrawItems rely on this order to find
        /// neighbours and to stop drawing early. Exposed read-only through Items.
        /// </summary>
        private List<TimeLineItem> items;

        /// <summary>
        /// True while the pointer hovers over the playback cursor handle (set in OnMouseMove),
        /// which makes the next press start a cursor drag instead of a click on the timeline.
        /// </summary>
        private bool mouseHasMoved;
        private bool mouseDown;
        /// <summary>
        /// Pointer position at the last press or drag step; OnMouseMove compares against it so
        /// seeks and edge resizes happen only when x has changed.
        /// </summary>
        private Point lastMouseDown = Point.Empty;
        private TimeLineItem selectedItem;
        /// <summary>
        /// True between StartMarkRegion and EndMarkRegion; while set, mouse seeks also move the
        /// selected item's Out and clicks do not select another item.
        /// </summary>
        private bool markingRegion;
        /// <summary>
        /// Set by OnMouseDown over a grip and cleared by OnMouseUp or a null selection; while set,
        /// OnMouseMove drags that edge of the selected item.
        /// </summary>
        private bool startResize;
        private bool endResize;
        /// <summary>
        /// Hit rectangles of the 7x14 grips on the selected item's edges, refreshed by Recalculate;
        /// they are not updated while selectedItem is null, so each use checks the selection first.
        /// </summary>
        private Rectangle startResizerArea = Rectangle.Empty;
        private Rectangle endResizerArea = Rectangle.Empty;
        /// <summary>
        /// Seconds per labelled tick, ordered from finest to coarsest; IncreaseZoom and
        /// DecreaseZoom step along it and SetupSuperZoom picks from it.
        /// </summary>
        private List<int> validSmallTickValues = new List<int> { 1, 5, 10, 30, 60, 300, 600, 1200, 1800 };

        /// <summary>
        /// Created by CalculateHScrollBarValues the first time the zoomed ruler is wider than the
        /// control; afterwards it is only shown or hidden.
        /// </summary>
        HScrollBar smoothScrollBar = null;

        public TimelineControl()
        {
            // Opaque with AllPaintingInWmPaint and double buffering leaves all painting,
            // background included, to OnPaint; ResizeRedraw repaints on resize and Selectable lets
            // the control take focus for the Delete key.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.StandardClick |
                     ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // The light and dark shades of baseColor form the ruler gradient in both drawing
            // modes.
            baseColor_Light = ColorUtils.GetLightColor(baseColor);
            baseColor_Dark = ColorUtils.GetDarkDarkColor(baseColor);

            items = new List<TimeLineItem>();
            // The read-only wrapper reads through to items, so callers see every change but cannot
            // add or remove entries through it.
            Items = items.AsReadOnly();

            timeConvHelper = new TimeConvertionHelper();
            timeConvHelper.FrameRate = fps;
            timeConvHelper.DropFrame = dropFrame;

            stringFormat = new StringFormat(StringFormatFlags.NoWrap);

            // Runs before the control is sized, so the fit-mode ruler width here follows the
            // default Width and is recomputed in OnSizeChanged.
            CalculateZoom();
        }

        #region Events

        /// <summary>
        /// Occurs when the timeline is seeked
        /// </summary>
        public event EventHandler<VideoSeekedEventArgs> Seeked;

        /// <summary>
        /// Raises the Seeked event
        /// </summary>
        /// <param name="e">A <see cref="VideoSeekedEventArgs"/> that contains the event data</param>
        protected virtual void OnSeeked(VideoSeekedEventArgs e)
        {
            // Raised from mouse seeks in the ruler, cursor drags and the start of a grip resize;
            // setting Position does not raise it.
            if (Seeked != null)
            {
                Seeked(this, e);
            }
        }

        /// <summary>
        /// Occurs when the Timeline cursor has changed
        /// </summary>
        public event EventHandler<TimeCodeEventArgs> CursorPositionChanged;

        /// <summary>
        /// Raises the OnCursorPositionChanged event
        /// </summary>
        /// <param name="time">The new position TimeCode</param>
        protected virtual void OnCursorPositionChanged(TimeCode time)
        {
            // Raised from the Position setter after the value has changed.
            if (CursorPositionChanged != null)
            {
                CursorPositionChanged(this, new TimeCodeEventArgs(time));
            }
        }

        /// <summary>
        /// Occurs when selected item of the timeline is changed
        /// </summary>
        public event EventHandler<TimelineItemEventArgs> SelectedItemChanged;

        /// <summary>
        /// Raises the OnSelectedItemChanged event
        /// </summary>
        /// <param name="item"></param>
        protected virtual void OnSelectedItemChanged(TimeLineItem item)
        {
            // Raised by the SelectedItem setter, with null when the selection is cleared.
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new TimelineItemEventArgs(item));
            }
        }

        /// <summary>
        /// Occurs when the content of the timeline is changed
        /// </summary>
        public event EventHandler ItemsChanged;

        /// <summary>
        /// Raises the ItemsChanged event
        /// </summary>
        protected virtual void OnItemsChanged()
        {
            // Raised when items are added, removed or replaced, not when one item changes length.
            if (ItemsChanged != null)
            {
                ItemsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurse when an item in the timeline is changed where the length changes
        /// </summary>
        public event EventHandler<TimelineItemEventArgs> ItemChanged;

        /// <summary>
        /// Raises the ItemChanged event
        /// </summary>
        /// <param name="item"></param>
        protected virtual void OnItemChanged(TimeLineItem item)
        {
            // Raised by SetItemIn and SetItemOut when they are asked to report the change.
            if (ItemChanged != null)
            {
                ItemChanged(this, new TimelineItemEventArgs(item));
            }
        }


        /// <summary>
        /// MarkingStateChanged Event definition
        /// </summary>
        public event EventHandler MarkingStateChanged;

        /// <summary>
        /// Fit timeline changed event
        /// </summary>
        public event EventHandler FitTimelineChanged;

        #endregion Events

        #region Declarations

        /// <summary>
        /// Gets or sets a value indicating if the whole timeline fits whithin its control area.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FitTimeline
        {
            get { return FitToTimeline; }
            set
            {
                if (value != FitToTimeline)
                {
                    // Leaving fit mode needs SetupSuperZoom to find a tick value from the current
                    // fit width; when the duration is shorter than 1 second per 100 ruler pixels
                    // it fails, layout is refreshed and the control stays in fit mode without
                    // raising FitTimelineChanged.
                    if (!value && !SetupSuperZoom())
                    {
                        //not possible
                        CalculateZoom();
                        CalculateHScrollBarValues();
                        Recalculate();
                        return;
                    }

                    // Turning fit mode on succeeds in every case; the flag must be set before
                    // CalculateZoom, which reads it.
                    FitToTimeline = value;
                    CalculateZoom();
                    CalculateHScrollBarValues();
                    Recalculate();
                    Invalidate();

                    if (FitTimelineChanged != null)
                        FitTimelineChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current position of the playback cursor indicator
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeCode Position
        {
            get { return position; }
            set
            {
                // Equal values return early, so CursorPositionChanged is raised only on a real
                // change.
                if (value == position) return;
                position = value;

                OnCursorPositionChanged(position);
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the duration of the timekine
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeCode Duration
        {
            get { return duration; }
            set
            {
                if (value == duration) return;

                duration = value;

                // In fit mode SetupSuperZoom is tried against the new duration; both branches end
                // with the same layout refresh and the control stays in fit mode, because
                // CalculateZoom resets smallTickValue there. Outside fit mode the current
                // smallTickValue is kept, so the ruler grows with the duration.
                if (FitToTimeline && !SetupSuperZoom())
                {
                    FitTimeline = true;
                    CalculateZoom();
                    CalculateHScrollBarValues();
                    Recalculate();
                    Invalidate();
                    return;
                }

                CalculateZoom();
                CalculateHScrollBarValues();
                Recalculate();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the framerate for the timeline control
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Framerate
        {
            get { return fps; }
            set
            {
                // The duration in seconds depends on the frame rate, so the ruler is resized and
                // pixels per second recomputed.
                if (value == fps) return;
                fps = value;
                timeConvHelper.FrameRate = fps;
                CalculateZoom();
                Recalculate();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating wether the framerate is working with dropFrame timecode or not
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DropFrame
        {
            get { return dropFrame; }
            set
            {
                if (value == dropFrame) return;
                dropFrame = value;
                timeConvHelper.DropFrame = dropFrame;
                Recalculate();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the seeked position of the timeline. Only used for drawing a timecode string next to the seek handle
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeCode SeekedPosition
        {
            get { return seekedTC; }
            set
            {
                // Stores the value without repainting.
                seekedTC = value;
            }
        }

        /// <summary>
        /// Gets the items within the timeline
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<TimeLineItem> Items { get; private set; }

        /// <summary>
        /// Gets or sets the marker regions within the timeline
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Models.MarkerRegion> MarkerRegions
        {
            get
            {
                // Exports each item's ID and In/Out in seconds, in list order, which is sorted by
                // In.
                List<Models.MarkerRegion> result = new List<Models.MarkerRegion>(items.Count);

                foreach (TimeLineItem item in items)
                {
                    result.Add(new Models.MarkerRegion(item.ID, item.In.TotalSeconds, item.Out.TotalSeconds));
                }

                return result;
            }
            set
            {
                // When an item was selected, clearing the selection first also ends any marking or
                // resize, because the SelectedItem setter resets those flags on null.
                this.SelectedItem = null;

                items.Clear();

                if (value != null && value.Count > 0)
                {
                    // With a zero duration maxDurationInSec is 0 and no bound check runs, so
                    // Duration has to be set first for the check to apply.
                    double maxDurationInSec = duration.TotalSeconds(fps, dropFrame);

                    for (int i = 0; i < value.Count; i++)
                    {
                        Models.MarkerRegion mr = value[i];
                        // Loading stops at the first region that lies past the duration, so that
                        // region and every later one in the input are dropped. Regions are not
                        // clamped against each other here.
                        if (maxDurationInSec > 0 && (mr.Start > maxDurationInSec || mr.End > maxDurationInSec)) break;

                        TimeLineItem tli = new TimeLineItem(mr.ID);
                        tli.In = TimeSpan.FromSeconds(mr.Start);
                        tli.Out = TimeSpan.FromSeconds(mr.End);

                        items.Add(tli);
                    }

                    // Restores the sort by In that neighbour clamping and drawing depend on, since
                    // the input may come in any order.
                    items.Sort(); //sort according to In time
                }

                OnItemsChanged();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets the selected item, the field highlighted items on the timeline, selected by user action
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeLineItem SelectedItem
        {
            get { return selectedItem; }
            private set
            {
                // Compared by reference, so assigning the same item again does nothing and raises
                // no event.
                if (!ReferenceEquals(value, selectedItem))
                {
                    selectedItem = value;

                    // Losing the selection ends marking and resizing, which both act on
                    // selectedItem.
                    if (selectedItem == null)
                    {
                        markingRegion = false;
                        startResize = false;
                        endResize = false;
                        MarkingState = RegionMarkingState.None;
                    }

                    // Moves the grip rectangles to the new item's edges before it is painted or
                    // hit-tested.
                    Recalculate();

                    OnSelectedItemChanged(selectedItem);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the current marking state of the timeline
        /// </summary>
        public RegionMarkingState MarkingState
        {
            get { return markingState; }
            private set
            {
                // MarkingStateChanged is raised only on an actual change.
                if (value != markingState)
                {
                    markingState = value;
                    if (MarkingStateChanged != null)
                        MarkingStateChanged(this, EventArgs.Empty);
                }
            }
        }
        RegionMarkingState markingState;

        #endregion Declarations

        /// <summary>
        /// Returns the horizontal scroll in pixels, or 0 when no scrollbar is shown, so x offsets
        /// below are rulerArea.X minus this value.
        /// </summary>
        private int GetSmoothScrollBarValue()
        {
            if (smoothScrollBar != null && smoothScrollBar.Visible)
            {
                return smoothScrollBar.Value;
            }

            return 0;
        }

        /// <summary>
        /// Same test as GetSmoothScrollBarValue, used where the scrollbar's height has to be taken
        /// out of the layout.
        /// </summary>
        private bool IsSmoothScrollBarVisible()
        {
            return smoothScrollBar != null && smoothScrollBar.Visible;
        }


        #region Public
        /// <summary>
        /// Clear the current selected timeline area
        /// </summary>
        public void ClearTimeline()
        {
            // Clearing the selection first resets marking and resize state through the setter when
            // an item was selected.
            SelectedItem = null;

            items.Clear();

            endResize = false;
            startResize = false;
            markingRegion = false;
            mouseHasMoved = false;
            mouseDown = false;

            // Going through the properties raises CursorPositionChanged if the position changes
            // and lets the Duration setter rerun layout.
            Position = TimeCode.Zero;
            Duration = TimeCode.Zero;

            Cursor = Cursors.Default;

            CalculateZoom();
            CalculateHScrollBarValues();
            Recalculate();

            // Reset here as well because, with no selection, the SelectedItem setter skipped its
            // reset block.
            if (MarkingState != RegionMarkingState.None)
            {
                MarkingState = RegionMarkingState.None;
            }

            Invalidate();
        }

        /// <summary>
        /// Remove an item from the timeline
        /// </summary>
        /// <param name="item">Item to remove</param>
        public void RemoveItem(TimeLineItem item)
        {
            // The selection is cleared before removal so that marking and resizing stop before the
            // item leaves the list.
            if (items.Contains(item))
            {
                if (item == selectedItem)
                {
                    SelectedItem = null;
                }

                items.Remove(item);
                OnItemsChanged();
                Invalidate();
            }
        }

        /// <summary>
        /// Start marking a new region from the current position
        /// </summary>
        public void StartMarkRegion()
        {
            if (!markingRegion)
            {
                TimeSpan ts = position.ToTimeSpan(fps, dropFrame);
                // Refuses to start when the cursor lies inside or on the edge of an existing
                // region (FindItemAtTime is inclusive), so a new region cannot begin within
                // another.
                TimeLineItem item = FindItemAtTime(ts);
                if (item != null) return;

                // The new region starts with zero length at the cursor; mouse seeks and
                // EndMarkRegion then set its Out.
                TimeLineItem n = new TimeLineItem();
                n.In = position.ToTimeSpan(fps, dropFrame);
                n.Out = n.In;

                items.Add(n);

                // Sorting places the new item between its neighbours, so SetItemOut later clamps
                // its Out at the next region's In.
                items.Sort();

                SelectedItem = n;
                
                markingRegion = true;
                OnItemsChanged();
                Invalidate();

                // MarkingOut means the In is placed and the Out is still being set.
                MarkingState = RegionMarkingState.MarkingOut;
            }
        }

        /// <summary>
        /// End markding for the current region
        /// </summary>
        public void EndMarkRegion()
        {
            if (markingRegion)
            {
                markingRegion = false;

                TimeSpan ts = position.ToTimeSpan(fps, dropFrame);
                // Out is clamped by SetItemOut: a position before the In gives a zero-length
                // region, and one past the next region's In stops at that In.
                SetItemOut(selectedItem, ts, true);

                OnItemsChanged();
                Recalculate();

                Invalidate();

                MarkingState = RegionMarkingState.None;
            }
        }

        /// <summary>
        /// Select the nexw marker region
        /// </summary>
        public void SelectNextRegion()
        {
            if (items.Count == 0) return;

            // With nothing selected, both directions start at the first item.
            if (selectedItem == null)
            {
                SelectedItem = items[0];
                return;
            }

            int idx = items.IndexOf(selectedItem);

            idx++;

            // Wraps from the last item back to the first.
            if (idx >= items.Count)
            {
                idx = 0;
            }

            SelectedItem = items[idx];
        }

        /// <summary>
        /// Select the previous marker region
        /// </summary>
        public void SelectPreviousRegion()
        {
            if (items.Count == 0) return;

            if (selectedItem == null)
            {
                SelectedItem = items[0];
                return;
            }

            int idx = items.IndexOf(selectedItem);

            idx--;

            // Wraps from the first item round to the last.
            if (idx < 0)
            {
                idx = items.Count - 1;
            }

            SelectedItem = items[idx];
        }

        /// <summary>
        /// Shift a selected item's in and out by time
        /// </summary>
        public void ShiftSelectedItem(TimeCode tc)
        {
            if (selectedItem == null) return;

            TimeSpan ts;

            //this will not change the in value of the item, because the item in/out values are stored in the time domain, not as timecodes!!!


            //shift the item times (out comes first)
            ts = tc.ToTimeSpan(fps, false); //TC is not dropframe

            // Zero and negative shifts take the second branch; a zero shift leaves In unchanged
            // and returns without any event or repaint.
            if (ts.TotalSeconds > 0)
            {
                //going right...:
                TimeSpan oldValue;

                oldValue = selectedItem.Out; //save old value

                // The leading edge moves first so its clamp (next region or duration) decides how
                // far the whole item can go; e.g. an item at 10–20 s with the next region at 22 s,
                // shifted by +5 s, gets Out 22, shiftedBy 2 and In 12, keeping its 10-second
                // length.
                SetItemOut(selectedItem, selectedItem.Out + ts, false);

                if (selectedItem.Out == oldValue)
                    return; //do not do the rest if no change was made


                //shift in value by the same amount that the out was changed
                TimeSpan shiftedBy = selectedItem.Out - oldValue;

                // Only this second call raises ItemChanged, so one shift reports one change.
                SetItemIn(selectedItem, selectedItem.In + shiftedBy, true);
            }
            else
            {
                TimeSpan oldValue;

                //going left...:
                oldValue = selectedItem.In; //save old value

                //use negative values directly!!!
                SetItemIn(selectedItem, selectedItem.In + ts, false);

                // Going left, the In moves first and its clamp limits the shift; e.g. an item at
                // 10–20 s with no earlier region, shifted by −15 s, gets In 0, shiftedBy −10 and
                // Out 10.
                if (selectedItem.In == oldValue)
                    return; //do not do the rest if no change was made


                //shift out value by the same amount that the in was changed
                TimeSpan shiftedBy = selectedItem.In - oldValue;

                SetItemOut(selectedItem, selectedItem.Out + shiftedBy, true);
            }

            Recalculate();
            Invalidate();
        }

        /// <summary>
        /// Increase the zoom level of the timeline
        /// </summary>
        public void IncreaseZoom()
        {
            // Stepping toward the start of the ladder means fewer seconds per tick and a wider
            // ruler; a value not in the ladder, such as 0, lands on the finest entry.
            int idx = validSmallTickValues.IndexOf(smallTickValue);
            if (idx == -1)
                idx = 0;
            else if (idx > 0)
                idx--;

            smallTickValue = validSmallTickValues[idx];


            CalculateZoom();
            CalculateHScrollBarValues();
            Recalculate();
            Invalidate();
        }

        /// <summary>
        /// Decrease the timeline zoom level
        /// </summary>
        public void DecreaseZoom()
        {
            // Steps toward coarser ticks; a value not in the ladder lands on the finest entry, and
            // the coarsest entry is kept when it is already reached.
            int idx = validSmallTickValues.IndexOf(smallTickValue);

            if (idx == -1)
                idx = 0;
            else if (idx < validSmallTickValues.Count - 1)
                idx++;

            smallTickValue = validSmallTickValues[idx];

            //automatically switch to fittimeline if the view is zoomed out too much
            CalculateZoom();
            // When the coarser zoom makes the ruler no wider than the space inside the 20 pixels
            // of margin, the control switches to fit mode; e.g. 600 s at 300 s per tick is 200
            // pixels, which fits an 800-pixel control.
            if (rulerArea.Width <= this.Width - 20)
            {
                this.FitTimeline = true;
            }
            else
            {
                CalculateHScrollBarValues();
                Recalculate();
                Invalidate();
            }
        }


        /// <summary>
        /// Picks the largest ladder entry not above the seconds the current ruler shows per 100
        /// pixels, and fails when that figure is below the finest entry. For example a 600-second
        /// duration on a 780-pixel ruler gives 600 / 7.8 ≈ 76.9, which lies between 60 and 300, so
        /// smallTickValue becomes 60 and a later CalculateZoom gives a 1000-pixel ruler.
        /// </summary>
        private bool SetupSuperZoom()
        {
            //this setups the variables for the Blade-like-zoom. returns true if it can be done, false if not

            decimal tsTotal = (decimal)duration.TotalSeconds(fps, dropFrame);
            decimal numPix = (decimal)rulerArea.Width / stickWidth;
            decimal x = tsTotal / numPix;

            if (x >= validSmallTickValues[validSmallTickValues.Count - 1])
            {
                smallTickValue = validSmallTickValues[validSmallTickValues.Count - 1];
                return true;
            }
            else if (x <= validSmallTickValues[0])
            {
                // A value of exactly 1 still succeeds; anything below means even the finest zoom
                // would give a ruler narrower than the current one.
                if (x < validSmallTickValues[0])
                    return false;

                smallTickValue = validSmallTickValues[0];
                return true;
            }
            else
            {
                for (int i = 0; i < validSmallTickValues.Count - 1; i++)
                {
                    if (validSmallTickValues[i] <= x && validSmallTickValues[i + 1] > x)
                    {
                        smallTickValue = validSmallTickValues[i];
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The fit width follows the new control width, and the scrollbar range and grips are
        /// rebuilt; ResizeRedraw handles the repaint.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            CalculateZoom();
            CalculateHScrollBarValues();
            Recalculate();

            base.OnSizeChanged(e);

        }


        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            DrawBackground(e);

            // Without a duration there is no time scale, so only the background and frame are
            // drawn.
            if (duration == TimeCode.Zero)
            {
                DrawBorder(e);
                return;
            }


            if (FitToTimeline)
            {
                DrawTimelineFit(e);
            }
            else
            {
                DrawTimeline(e);
            }

            // Items, then cursor, then border, so the cursor line lies over the regions and the
            // border over everything.
            DrawItems(e);
            DrawCursor(e);

            DrawBorder(e);
        }

       
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            int x = e.X;

            // Clamping keeps seeks and edge drags within the ruler, so a drag past either end
            // lands on the ruler's first or last pixel.
            if (x < rulerArea.X)
                x = rulerArea.X;
            if (x > rulerArea.Right)
                x = rulerArea.Right;

            if (mouseDown)
            {
                #region mouse down
                // Seeks only when x has changed since the last step; x is turned into a time by
                // adding the scroll value, then into a non-drop-frame TimeCode.
                if (Math.Abs(lastMouseDown.X - x) > 0)  //only update when needed
                {
                    SeekedPosition = TimeCode.FromSeconds(timeConvHelper.PixelToTime((x - rulerArea.X) + GetSmoothScrollBarValue()).TotalSeconds, fps, false);

                    OnSeeked(new VideoSeekedEventArgs() { Position = this.SeekedPosition });

                    this.lastMouseDown = new Point(x, e.Y);
                }

                // While marking, the seek also drags the region's Out, clamped by SetItemOut.
                if (markingRegion)
                {
                    TimeCode tc = SeekedPosition;
                    TimeSpan ts = tc.ToTimeSpan(fps, dropFrame);

                    SetItemOut(selectedItem, ts, true);

                    Invalidate();
                    return;
                }
                #endregion
            }
            else
            {
                

                // mouseDown is not set when a grip is pressed, so edge resizing runs in this
                // branch; the edge is set to the time under the pointer and clamped by SetItemIn
                // or SetItemOut.
                if (startResize) //resizing start
                {
                    int dx = x - lastMouseDown.X;

                    if (dx != 0)
                    {
                        SetItemIn(selectedItem, timeConvHelper.PixelToTime((x - rulerArea.X) + GetSmoothScrollBarValue()), true);

                        Recalculate();
                        Invalidate();
                    }

                    this.lastMouseDown = new Point(x, e.Y);
                    return;
                }

                if (endResize) //resizing end
                {
                    int dx = x - lastMouseDown.X;

                    if (dx != 0)
                    {
                        SetItemOut(selectedItem, timeConvHelper.PixelToTime((x - rulerArea.X) + GetSmoothScrollBarValue()), true);

                        Recalculate();
                        Invalidate();
                    }

                    this.lastMouseDown = new Point(x, e.Y);
                    return;
                }

                #region no mouse down

                Point p = new Point(e.X, e.Y);
                int px = timeConvHelper.TimeToPixel(Position.ToTimeSpan(fps, dropFrame)) + rulerArea.X - GetSmoothScrollBarValue();
                // The hover zone around the cursor line runs from 12 pixels left of it to 8 pixels
                // right and from y 12 to 8 pixels above the bottom; being inside it arms a cursor
                // drag for the next press.
                Rectangle posTrigger = new Rectangle(px - 12, 12, 20, this.Height - 20);

                mouseHasMoved = posTrigger.Contains(p);

                // Over a grip the pointer becomes a horizontal resize arrow; elsewhere it goes
                // back to the default.
                if (selectedItem != null)
                {
                    if (startResizerArea.Contains(p))
                    {
                        this.Cursor = Cursors.SizeWE;
                        return;
                    }
                    else if (endResizerArea.Contains(p))
                    {
                        this.Cursor = Cursors.SizeWE;
                        return;
                    }

                    this.Cursor = Cursors.Default;
                }

                #endregion
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus lets OnKeyDown receive Delete for the selected region.
            if (!this.Focused)
                this.Focus();

            base.OnMouseDown(e);
            lastMouseDown = e.Location;

            // A press on the cursor handle does not seek at once; OnMouseMove seeks once the
            // pointer moves.
            if (mouseHasMoved)
            {
                #region move cursor marker
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    mouseDown = true;
                    lastMouseDown = e.Location;
                }

                #endregion
            }
            else
            {
                #region Inside timeline

                // A press in the ruler strip seeks at once and raises Seeked; only the left button
                // starts a drag.
                if (InsideSeekerPane(e.Location))
                {
                    SeekedPosition = TimeCode.FromSeconds(timeConvHelper.PixelToTime((e.X - rulerArea.X) + GetSmoothScrollBarValue()).TotalSeconds, fps, false);

                    OnSeeked(new VideoSeekedEventArgs() { Position = this.SeekedPosition });

                    if (e.Button == System.Windows.Forms.MouseButtons.Left)
                    {
                        mouseDown = true;
                        lastMouseDown = e.Location;
                    }

                    // While marking, the press also moves the region's Out to the new seek point.
                    if (markingRegion)
                    {
                        TimeSpan ts = SeekedPosition.ToTimeSpan(fps, dropFrame);
                        SetItemOut(selectedItem, ts, true);
                        return;
                    }
                }
                else
                {
                    bool deselect = false;

                    // Item clicks are ignored while marking and in the ruler strip; FindItem also
                    // ignores the first 2 pixels below it.
                    if (!markingRegion && e.Y > this.rulerArea.Height)
                    {
                        TimeLineItem item = FindItem(e.Location);

                        if (item != null)
                        {
                            SelectedItem = item;
                            lastMouseDown = e.Location;
                        }
                        else
                        {
                            deselect = true;
                        }
                    }



                    #region Calculate mouse position (start/end)

                    // Grips are tested before deselection because they reach 3 pixels beyond the
                    // item, so a press just outside an edge starts a resize instead of clearing
                    // the selection. After a new selection the grips already sit on its edges,
                    // since the setter ran Recalculate.
                    if (selectedItem != null)
                    {
                        if (startResizerArea.Contains(e.Location))
                        {
                            startResize = true;
                        }
                        else if (endResizerArea.Contains(e.Location))
                        {
                            endResize = true;
                        }
                        else if (deselect)
                        {
                            SelectedItem = null;
                        }

                        // Starting a resize reports the dragged edge's time through Seeked.
                        if (startResize || endResize)
                        {
                            SeekedPosition = TimeCode.FromSeconds((startResize ? selectedItem.In.TotalSeconds : selectedItem.Out.TotalSeconds), fps, false);
                            OnSeeked(new VideoSeekedEventArgs(SeekedPosition));
                        }


                    }
                    #endregion
                }


                #endregion
            }
        }

        /// <summary>
        /// Ends cursor drags and edge resizes; markingRegion is left as it is, so a region can
        /// still be finished with EndMarkRegion.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mouseDown = false;
            lastMouseDown = Point.Empty;

            startResize = false;
            endResize = false;

            this.Cursor = Cursors.Default;

            Invalidate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && selectedItem != null)
            {
                // Marking is ended first so markingRegion and MarkingState are reset before the
                // item is removed.
                if (markingRegion)
                    EndMarkRegion(); //this situation is abnormal, so we need to automatically stop marking the region

                RemoveItem(selectedItem);
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        private void CalculateZoom()
        {
            //adjusts the ruler width, according to the zoom factor.

            if (FitToTimeline)
            {
                // Fit mode: the ruler spans the control minus a 10-pixel margin on each side.
                rulerArea.Width = this.Width - 20; //Fit in 10 pixels margin
                this.smallTickValue = 0;
            }
            else
            {
                double tsInSeconds = duration.TotalSeconds(fps, dropFrame);

                // Zoom mode: ruler width is (seconds / smallTickValue) × stickWidth, e.g. 600 s at
                // 60 s per tick is 1000 pixels; it is kept at least 1.
                int w = (int)((tsInSeconds / smallTickValue) * stickWidth);

                rulerArea.Width = w > 0 ? w : 1;
            }
        }

        /// <summary>
        /// Shows the scrollbar only in zoom mode when the ruler is wider than the visible space,
        /// and sizes its range so the last scroll position shows the ruler's end.
        /// </summary>
        private void CalculateHScrollBarValues()
        {
            // Set while the scrollbar is changed here so its ValueChanged handler does not
            // recalculate midway; callers run Recalculate afterwards.
            hTBAdjusting = true;

            bool usescrollbar = false;

            if (FitToTimeline)
            {
                usescrollbar = false;
            }
            else
            {
                usescrollbar = rulerArea.Width > this.Width - 20;
            }

            if (usescrollbar)
            {
                // The largest useful scroll is ruler width minus visible width, e.g. 1000 − 780 =
                // 220 on an 800-pixel control.
                int tmpMaximum = rulerArea.Width - this.Width + 20;
                int tmpLargeChange = this.Width - 20;

                if (smoothScrollBar == null)
                {
                    // The initial range set here is overwritten by the range code below.
                    smoothScrollBar = new HScrollBar();
                    smoothScrollBar.Maximum = 100;
                    smoothScrollBar.Value = 0;
                    smoothScrollBar.LargeChange = 10;
                    smoothScrollBar.ValueChanged += new EventHandler(CrossTimeline_HScrollbarChanged);

                    // set up the size/location of the scrollbar
                    smoothScrollBar.Location = new System.Drawing.Point(2, (this.Height - smoothScrollBar.Height - 1));
                    smoothScrollBar.Width = this.Width - 4;
                    smoothScrollBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    // Added as a child anchored to the bottom, left and right edges, so it follows
                    // the control's width when resized.
                    this.Controls.Add(smoothScrollBar);

           
                    // this doesnt seem to work before resizing...
                    smoothScrollBar.Width = this.Width - 4;

                }
                else
                {
                    smoothScrollBar.Visible = true;
                    // Re-showing resets the view to the left end, so each resize or zoom change
                    // made while scrolling is possible scrolls back to the start.
                    smoothScrollBar.Value =0;
                }

                if (smoothScrollBar.Maximum != tmpMaximum)
                {
                    if (smoothScrollBar.Value > tmpMaximum)
                        smoothScrollBar.Value = tmpMaximum;

                    // A scrollbar's user-reachable Value tops out at Maximum − LargeChange + 1, so
                    // Maximum = 220 + 780 − 1 = 999 lets the value reach exactly 220, with a thumb
                    // sized to the visible part.
                    smoothScrollBar.Maximum = tmpMaximum + tmpLargeChange - 1;
                    smoothScrollBar.LargeChange = tmpLargeChange;
                }
               
            }
            else if (smoothScrollBar != null && smoothScrollBar.Visible)
            {
                smoothScrollBar.Visible = false;
            }

            hTBAdjusting = false;
        }

        /// <summary>
        /// Guards CrossTimeline_HScrollbarChanged during scrollbar updates made in code.
        /// </summary>
        private bool hTBAdjusting = false;



        /// <summary>
        /// User scrolling moves the grip rectangles with the view and repaints.
        /// </summary>
        private void CrossTimeline_HScrollbarChanged(object sender, EventArgs e)
        {
            if (!hTBAdjusting)
            {
                Recalculate();
                Invalidate();
            }
        }

        private void Recalculate()
        {
            //this is making sure that the timeline has the current framerate value
            if (duration != TimeCode.Zero)
            {
                // Pixels per second = ruler width / duration seconds, e.g. 780 / 600 = 1.3 in fit
                // mode or 1000 / 600 ≈ 1.67 in zoom mode; skipped at zero duration, where the
                // division would give no usable scale.
                timeConvHelper.PixelsPerSecond = rulerArea.Width / Duration.TotalSeconds(fps, dropFrame);
            }


            // Maps ruler pixels to control x: add the left margin, subtract the scroll.
            int offset = rulerArea.X - GetSmoothScrollBarValue();

            if (selectedItem != null)
            {
                // Grips are 7x14 rectangles centred on each edge pixel and centred vertically in
                // the item band; with Height 80 their top is (80 − 25 − 14) / 2 + 25 = 45,
                // spanning 45–59 around the band's middle at 52. A visible scrollbar shifts them
                // up by half its height.
                int _tmp;

                int start = timeConvHelper.TimeToPixel(selectedItem.In) + offset;
                int end = timeConvHelper.TimeToPixel(selectedItem.Out) + offset;

                //end start grip rect
                _tmp = ((this.Height - rulerArea.Height - 14) / 2) + rulerArea.Height;
                if (IsSmoothScrollBarVisible())             // adjust vertical position of drag points when scrollbar is visible
                    _tmp -= smoothScrollBar.Height / 2;

                startResizerArea.X = start - 3;
                startResizerArea.Y = _tmp;
                startResizerArea.Width = 7;
                startResizerArea.Height = 14;

                endResizerArea.X = end - 3;
                endResizerArea.Y = _tmp;
                endResizerArea.Width = 7;
                endResizerArea.Height = 14;
            }
        }
        #endregion Public

        #region Private

        private TimeLineItem FindItem(Point mouseCoordinates)
        {
            // Clicks in the ruler strip or within 2 pixels below it hit no item.
            if (mouseCoordinates.Y <= rulerArea.Height + 2) return null;

            int offset = rulerArea.X - GetSmoothScrollBarValue();

            for (int i = 0; i < items.Count; i++)
            {
                TimeLineItem item = items[i];

                int start = timeConvHelper.TimeToPixel(item.In) + offset;
                int end = timeConvHelper.TimeToPixel(item.Out) + offset;

                // Bounds are inclusive and the list is walked from the start, so when two adjacent
                // regions share an edge pixel the earlier one is returned.
                if (mouseCoordinates.X >= start && mouseCoordinates.X <= end)
                    return item;
            }

            return null;
        }

        private TimeLineItem FindItemAtTime(TimeSpan time)
        {
            // Inclusive at both ends, so a time equal to a region's In or Out counts as inside.
            for (int i = 0; i < items.Count; i++)
            {
                TimeLineItem item = items[i];

                //check if seek position is inside item
                if (time >= item.In && time <= item.Out)
                {
                    return item;
                }
            }

            return null;
        }

        private bool InsideSeekerPane(Point mouseCoordinates)
        {
            // Strict bounds: the ruler's first and last pixel columns do not count, nor do y
            // values from the ruler height down.
            if (mouseCoordinates.Y < rulerArea.Height &&
                mouseCoordinates.X > rulerArea.X &&
                mouseCoordinates.X < rulerArea.Right)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Set the Start time of the specified item but clamp the value between zero and the item.out. Be caregull with this in construction or deletion situations. This will raise the itemChangedEvent
        /// </summary>
        /// <param name="item"></param>
        /// <param name="time"></param>
        public void SetItemIn(TimeLineItem item, TimeSpan time)
        {
            // Public entry that clamps like the private overload, raises ItemChanged on a change
            // and refreshes the grips and display.
            SetItemIn(item, time, true);
            Recalculate();
            Invalidate();
        }

        private void SetItemIn(TimeLineItem item, TimeSpan time, bool raiseItemChanged = true)
        {
            // An unchanged time returns before any event.
            if (time == item.In)
                return; //see if there is any change

            // Checked in order: a time at or past Out gives In = Out; a negative time gives 0;
            // otherwise, when the item has a predecessor, a time before that predecessor's Out is
            // raised to it. With the previous region ending at 8 s and an item at 10–20 s, 25 s
            // gives In 20, 5 s gives 8 and 12 s gives 12.
            if (time >= item.Out)
            {
                item.In = item.Out;
            }
            else if (time.TotalSeconds < 0d)
            {
                item.In = TimeSpan.FromSeconds(0.0);
            }
            else if (items.IndexOf(item) > 0)
            {
                // Relies on the list being sorted by In, so the previous index is the left
                // neighbour.
                TimeLineItem prevItem = items[items.IndexOf(item) - 1];
                if (time < prevItem.Out)
                {
                    item.In = prevItem.Out;
                }
                else
                {
                    item.In = time;
                }
            }
            else
            {
                item.In = time;
            }

            if (raiseItemChanged)
                OnItemChanged(item);
        }


        /// <summary>
        /// Set the Stop time of the specified item but clamp the value to the duration of the timeline. Be careful with this in construction or deletion situations. This will raise the itemChangedEvent
        /// </summary>
        /// <param name="item"></param>
        /// <param name="time"></param>
        public void SetItemOut(TimeLineItem item, TimeSpan time)
        {
            // Public entry that clamps like the private overload, raises ItemChanged on a change
            // and refreshes the grips and display.
            SetItemOut(item, time, true);
            Recalculate();
            Invalidate();
        }

        private void SetItemOut(TimeLineItem item, TimeSpan time, bool raiseItemchanged = true)
        {
            if (time == item.Out)
                return; //see if there is any change

            // Checked in order: a time at or before In gives zero length; past the duration gives
            // the duration; otherwise a time past the next region's In is cut to that In. With a
            // 600-second duration, an item at 10–20 s and the next region at 30 s, 5 s gives Out
            // 10, 40 s gives 30 and 25 s gives 25.
            if (time <= item.In)
            {
                item.Out = item.In;
            }
            else if (time.TotalSeconds > duration.TotalSeconds(fps, dropFrame))
            {
                item.Out = duration.ToTimeSpan(fps, dropFrame);
            }
            else if (items.IndexOf(item) < items.Count - 1)
            {
                TimeLineItem nextItem = items[items.IndexOf(item) + 1];
                if (time > nextItem.In)
                {
                    item.Out = nextItem.In;
                }
                else
                {
                    item.Out = time;
                }
            }
            else
            {
                item.Out = time;
            }

            if (raiseItemchanged)
                OnItemChanged(item);
        }

        #endregion Private

        #region Paintings

        /// <summary>
        /// Fills only the clip rectangle; with the Opaque style nothing else clears the background.
        /// </summary>
        private void DrawBackground(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.Black, e.ClipRectangle);
        }

        /// <summary>
        /// Dark top and left lines with light bottom and right lines give a sunken frame, with an
        /// inner rectangle one pixel inside.
        /// </summary>
        private void DrawBorder(PaintEventArgs e)
        {
            //draws the final 3d like border

            Graphics g = e.Graphics;

            int w = this.Width;
            int h = this.Height;

            g.DrawLine(SystemPens.ControlDark, 0, 0, w - 1, 0);
            g.DrawLine(SystemPens.ControlDark, 0, 0, 0, h - 1);

            g.DrawLine(SystemPens.ControlLightLight, w - 1, 0, w - 1, h - 1);
            g.DrawLine(SystemPens.ControlLightLight, 0, h - 1, w - 1, h - 1);

            g.DrawRectangle(SystemPens.ControlLight, 1, 1, w - 3, h - 3);
        }

        /// <summary>
        /// Draw the timeline if space is allready
        /// </summary>
        /// <param name="e"></param>        
        private void DrawTimelineFit(PaintEventArgs e)
        {
            // OnPaint calls this only when FitToTimeline is set, so the first branch is the one
            // taken from there.
            if (FitToTimeline)
            {
                DrawTimelineToFit(e);
            }
            else
            {
                DrawTimeline(e);
            }
        }

        private void DrawTimelineToFit(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            double rulerPixelsPerSec = timeConvHelper.PixelsPerSecond;

            int rulerWidth = this.rulerArea.Width;

            int offset = this.rulerArea.X;
            // The gradient rectangle is twice the ruler width, so only about its first half falls
            // inside the control.
            Rectangle area = new Rectangle(0, 0, rulerWidth * 2, this.rulerArea.Height);

            LinearGradientBrush gradient = CreateGradient(baseColor_Light, baseColor_Dark, area);

            area.Height = this.rulerArea.Height;

            g.FillRectangle(gradient, area);
            gradient.Dispose();

            int _x2 = rulerWidth;
            int _x1 = this.rulerArea.X;

            TimeSpan ts = timeConvHelper.PixelToTime(_x2);
            decimal _rx2 = System.Convert.ToDecimal(ts.TotalSeconds);
            decimal _rx1 = System.Convert.ToDecimal(timeConvHelper.PixelToTime(_x1).TotalSeconds);

            decimal _ttickIncrement;
            // Tick spacing in seconds is picked from pixels per second, with finer steps at higher
            // densities; e.g. 780 pixels over 600 s is 1.3 px/s, below 2, giving 60-second ticks
            // and a label every 600 s.
            if (rulerPixelsPerSec < 2)
            {
                _ttickIncrement = new decimal(60);
            }
            else if (rulerPixelsPerSec >= 2 && rulerPixelsPerSec < 3)
            {
                _ttickIncrement = new decimal(30);
            }
            else if (rulerPixelsPerSec >= 3 && rulerPixelsPerSec < 4)
            {
                _ttickIncrement = new decimal(12);
            }
            else if (rulerPixelsPerSec >= 4 && rulerPixelsPerSec < 8)
            {
                _ttickIncrement = new decimal(6);
            }
            else if (rulerPixelsPerSec >= 8 && rulerPixelsPerSec < 13)
            {
                _ttickIncrement = new decimal(3);
            }
            else if (rulerPixelsPerSec >= 13 && rulerPixelsPerSec < 20)
            {
                _ttickIncrement = new decimal(1.5);
            }
            else if (rulerPixelsPerSec >= 20 && rulerPixelsPerSec < 30)
            {
                _ttickIncrement = new decimal(1);
            }
            else if (rulerPixelsPerSec >= 30 && rulerPixelsPerSec < 45)
            {
                _ttickIncrement = new decimal(0.5);
            }
            else if (rulerPixelsPerSec >= 45 && rulerPixelsPerSec < 100)
            {
                _ttickIncrement = new decimal(0.2);
            }
            else
            {
                _ttickIncrement = new decimal(0.1);
            }

            // Rounds the start time down to a multiple of the step and widens the end by the same
            // amount, so ticks fall on whole steps.
            decimal _rx_r = _rx1 % _ttickIncrement;
            _rx1 -= _rx_r;
            _rx2 += _rx_r;

            this.FontBrush.Color = Color.Black;

            // The loop ends at the start plus the time span of the ruler width, counting up in
            // whole steps.
            decimal _lastX = _rx1 + _rx2;
            decimal _sx = _rx1;

            while (_sx < _lastX)
            {
                // Every multiple of ten steps gets a tall dark tick and a time label; the others
                // are short light ticks.
                bool _itick = (_sx) % (_ttickIncrement * 10) == 0;
                // The pixel is seconds × pixels per second plus the margin, e.g. 600 s × 1.3 + 10
                // = 790, the right end of a 780-pixel ruler.
                int _px = Convert.ToInt32(Math.Round((double)_sx * rulerPixelsPerSec)) + offset;
                int _tStart = _itick ? 11 : 17;

                g.DrawLine(_itick ? System.Drawing.SystemPens.ControlDark : System.Drawing.SystemPens.ControlLight,
                                        _px,
                                        _tStart,
                                        _px,
                                        rulerArea.Height);

                g.DrawLine(System.Drawing.SystemPens.ControlDark, _px + 1, _tStart, _px + 1, rulerArea.Height);

                if (_itick)
                {
                    g.DrawString(timeConvHelper.ConvertToTimeString(TimeSpan.FromSeconds((double)_sx)),
                                    ScaleMarksTextFont,
                                    FontBrush,
                                    new Point(_px + 1, 2));
                }

                _sx += _ttickIncrement;
            }

            g.DrawLine(System.Drawing.SystemPens.ControlLightLight, _x1, 0, _x2 + _x1, 0);
            g.DrawLine(System.Drawing.SystemPens.ControlLight, _x1, 1, _x2 + _x1, 1);
            g.DrawLine(System.Drawing.SystemPens.ControlDark, _x1, rulerArea.Height, _x2 + _x1, rulerArea.Height);

            g.DrawLine(System.Drawing.SystemPens.ControlLight, _x1, rulerArea.Height + 1, _x2 + _x1, rulerArea.Height + 1);
            g.DrawLine(System.Drawing.SystemPens.ControlDark, _x1, rulerArea.Height, _x2 + _x1, rulerArea.Height);

        }

        /// <summary>
        /// Draw the indicator ruler and the time indications on the ruler
        /// </summary>
        /// <param name="e"></param>
        private void DrawTimeline(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // timeline ruler

            int offset = (this.rulerArea.X - GetSmoothScrollBarValue());
            // The gradient spans twice the control width and does not move with the scroll.
            Rectangle area = new Rectangle(0, 0, Width * 2, rulerArea.Height);

            LinearGradientBrush gradient = CreateGradient(baseColor_Light, baseColor_Dark, area);

            area.Height = rulerArea.Height;

            g.FillRectangle(gradient, area);
            gradient.Dispose();

            int _x2 = rulerArea.Width;
            int _x1 = this.rulerArea.X;

            decimal _rx2 = System.Convert.ToDecimal(this.timeConvHelper.PixelToTime(_x2).TotalSeconds);

            // Zoom mode puts small ticks every smallTickValue / 10 seconds and a labelled tick at
            // each multiple of smallTickValue; with stickWidth 100 labelled ticks lie 100 pixels
            // apart and small ticks 10, e.g. 6-second steps and labels every 60 s.
            decimal _ttickIncrement = new decimal(smallTickValue) / new decimal(10);
            decimal _cstart = new decimal(0);

            this.FontBrush.Color = Color.Black;

            while (true)
            {
                TimeSpan csample = TimeSpan.FromSeconds((double)_cstart);
                bool _itick = (_cstart) % smallTickValue == 0;

                int _px = timeConvHelper.TimeToPixel(csample) + offset;

                // Ticks scrolled more than 100 pixels off the left are skipped one step at a time;
                // drawing stops once a tick passes the right edge or the ruler's end time.
                if (_px < -100)
                {
                    _cstart += _ttickIncrement;
                    continue;
                }


                if (_px > Width) break;

                int _tStart = _itick ? 11 : 17;

                g.DrawLine(_itick ? System.Drawing.SystemPens.ControlDark : System.Drawing.SystemPens.ControlLight,
                                        _px,
                                        _tStart,
                                        _px,
                                        rulerArea.Height);

                //show indicators

                g.DrawLine(System.Drawing.SystemPens.ControlDark, _px + 1, _tStart, _px + 1, rulerArea.Height);

                if (_itick)
                {
                    g.DrawString(timeConvHelper.ConvertToTimeString(csample),
                                    ScaleMarksTextFont,
                                    FontBrush,
                                    new Point(_px + 1, 2));
                }

                _cstart += _ttickIncrement;

                if (_cstart > _rx2)
                    break;
            }

            g.DrawLine(System.Drawing.SystemPens.ControlLightLight, _x1, 0, _x2 + _x1, 0);
            g.DrawLine(System.Drawing.SystemPens.ControlLight, _x1, 1, _x2 + _x1, 1);
            g.DrawLine(System.Drawing.SystemPens.ControlDark, _x1, rulerArea.Height, _x2 + _x1, rulerArea.Height);

            g.DrawLine(System.Drawing.SystemPens.ControlLight, _x1, rulerArea.Height + 1, _x2 + _x1, rulerArea.Height + 1);
            g.DrawLine(System.Drawing.SystemPens.ControlDark, _x1, rulerArea.Height, _x2 + _x1, rulerArea.Height);
        }

        /// <summary>
        /// Draws the timeline items. Full size items in webcolor DimGray
        /// </summary>
        /// <param name="e"></param>
        private void DrawItems(PaintEventArgs e)
        {
            int yOffset = rulerArea.Height + 3;
            int offset = rulerArea.X - GetSmoothScrollBarValue();

            // Items fill the band from 3 pixels below the ruler to 4 pixels above the bottom, less
            // the scrollbar height when it is shown.
            int rh = Height - rulerArea.Height - 7;

            if (IsSmoothScrollBarVisible()) rh -= smoothScrollBar.Height;

            Color olcLight = Color.FromArgb(80, 80, 80);
            Color tlcDark = ColorUtils.GetLightColor(olcLight, 80);


            // Items lying wholly more than 20 pixels off the left are skipped, and because the
            // list is sorted by In the loop stops at the first item starting more than 20 pixels
            // past the right edge.
            int vlimit = -20;
            int vlimit2 = this.Width + 20;

            for (int i = 0; i < items.Count; i++)
            {
                TimeLineItem item = items[i];

                int itemX = timeConvHelper.TimeToPixel(item.In) + offset;  //start
                int itemEndX = timeConvHelper.TimeToPixel(item.Out) + offset;  //end

                // Zero-length regions, such as one just started by StartMarkRegion, are widened to
                // 1 pixel so they stay visible.
                if (itemEndX == itemX)
                    itemEndX++; //draw at least 1 pix wide item

                if (itemX < vlimit && itemEndX < vlimit)
                    continue;

                if (itemX > vlimit2)
                    break;


                RectangleF area = new RectangleF(itemX, yOffset, itemEndX - itemX, rh);

                // StripLinePen is shared with DrawCursor, so its colour is set for each item and
                // the 2-pixel width used for the selection outline is put back to 1 afterwards.
                StripLinePen.Color = Color.Gray;
                Brush brush = CreateGradient(tlcDark, olcLight, area);

                if (item == selectedItem)
                {
                    this.StripLinePen.Color = this.BackgroundColor_Selected;
                    this.StripLinePen.Width = 2;
                }

                DrawRoundedRectangle(e.Graphics, area, 2, StripLinePen, brush);

                brush.Dispose();

                if (item == selectedItem)
                {
                    StripLinePen.Width = 1;
                }
            }

            // Grips are hidden while marking, since the Out then follows seeks instead of a grip.
            if (selectedItem != null && !markingRegion)
            {
                e.Graphics.DrawRectangle(Pens.DimGray, startResizerArea);
                e.Graphics.FillRectangle(Brushes.WhiteSmoke, startResizerArea);

                e.Graphics.DrawRectangle(Pens.DimGray, endResizerArea);
                e.Graphics.FillRectangle(Brushes.WhiteSmoke, endResizerArea);
            }
        }

        /// <summary>
        /// Draw the current cursor on top of the timeline
        /// </summary>
        /// <param name="e"></param>
        private void DrawCursor(PaintEventArgs e)
        {
            int h = Height;

            int offset = rulerArea.X - GetSmoothScrollBarValue();

            Graphics g = e.Graphics;
            int xPos = timeConvHelper.TimeToPixel(this.Position.ToTimeSpan(fps, dropFrame)) + offset;
            // The cursor handle is a triangle 16 pixels wide that starts 11 pixels above the
            // ruler's bottom edge and has its tip on that edge at y 25.
            int yPos = rulerArea.Height - 11;

            StripLinePen.Color = Color.FromArgb(150, Color.FromArgb(50, 50, 50));

            g.DrawLine(StripLinePen, xPos, 2, xPos, h - 1);

            // The timecode box appears only while a drag or seek press is held, and it shows
            // Position, not SeekedPosition.
            if (mouseDown)
            {
                drawTC(e, xPos + 3, rulerArea.Height, this.Position.ToTimeSpan(fps, dropFrame));
            }

            Point[] nlines = {
				new Point(xPos - 8, yPos),
				new Point(xPos + 8, yPos),
				new Point(xPos, yPos + 11),
				new Point(xPos - 8, yPos)
			};

            g.FillPolygon(Brushes.WhiteSmoke, nlines);
            g.DrawPolygon(Pens.Gray, nlines);
        }

        public void drawTC(PaintEventArgs pe, int xPos, int yPos, TimeSpan tcVal)
        {
            Graphics g = pe.Graphics;

            g.FillRectangle(Brushes.DarkBlue, xPos, yPos, 80, 18);
            g.DrawRectangle(Pens.Black, xPos, yPos, 80, 18);


            // Draws an 80x18 dark blue box with the time text at the given point; FontBrush is
            // shared with the ruler labels, so each user sets its colour first.
            FontBrush.Color = Color.WhiteSmoke;

            g.DrawString(timeConvHelper.ConvertToTimeString(tcVal),
                                TimecodeCursorFont,
                                FontBrush,
                                new Point(xPos + 2, yPos + 2));
        }

        #endregion Paintings

        private LinearGradientBrush CreateGradient(Color cStart, Color cEnd, RectangleF area)
        {
            // ForwardDiagonal runs the blend from the top-left to the bottom-right of area;
            // callers dispose the brush.
            LinearGradientBrush gradientBrush = new LinearGradientBrush(area, cStart, cEnd, LinearGradientMode.ForwardDiagonal);
            return gradientBrush;
        }

        private void DrawRoundedRectangle(Graphics g, RectangleF bounds, float cornerRadius, Pen drawPen, Brush fillBrush)
        {
            // Fills first (when a brush is given) and outlines second so the border is not
            // covered.
            GraphicsPath gp = CreateRoundedRectanglePath(bounds, cornerRadius);

            if (fillBrush != null)
            {
                g.FillPath(fillBrush, gp);
            }

            g.DrawPath(drawPen, gp);
            gp.Dispose();
        }

        private GraphicsPath CreateRoundedRectanglePath(RectangleF bounds, float radius)
        {
            return CreateRoundedRectanglePath(bounds, radius, radius, radius, radius);
        }

        /// <summary>
        /// Creates the path of a round cornered rectangle
        /// </summary>
        /// <param name="bounds">The rectangle to draw</param>
        /// <param name="topLeft">The radius of the top left</param>
        /// <param name="topRight">The radius of the top right</param>
        /// <param name="bottomRight">The radius of the bottom right</param>
        /// <param name="bottomLeft">The radius of the bottom left</param>
        private GraphicsPath CreateRoundedRectanglePath(RectangleF bounds, float topLeft, float topRight, float bottomRight, float bottomLeft)
        {
            float x = bounds.X;
            float y = bounds.Y;
            float width = bounds.Width;
            float height = bounds.Height;

            GraphicsPath gp = new GraphicsPath();

            // Each corner is a cubic Bezier from the end of one side to the start of the next,
            // with its first control point on the sharp corner; the path runs clockwise from the
            // top-left, and a radius of 0 gives square corners.
            gp.AddBezier(x, y + topLeft, x, y, x + topLeft, y, x + topLeft, y);

            gp.AddLine(x + topLeft, y, x + width - topRight, y);
            gp.AddBezier(x + width - topRight, y, x + width, y, x + width, y + topRight, x + width, y + topRight);

            gp.AddLine(x + width, y + topRight, x + width, y + height - bottomRight);
            gp.AddBezier(x + width, y + height - bottomRight, x + width, y + height, x + width - bottomRight, y + height, x + width - bottomRight, y + height);

            gp.AddLine(x + width - bottomRight, y + height, x + bottomLeft, y + height);
            gp.AddBezier(x + bottomLeft, y + height, x, y + height, x, y + height - bottomLeft, x, y + height - bottomLeft);

            gp.AddLine(x, y + height - bottomLeft, x, y + topLeft);

            return gp;
        }


    }
}
