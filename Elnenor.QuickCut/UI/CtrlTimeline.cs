/*
 * Hosts a timeline control above a tool strip of timecode boxes and keeps both in step with an
 * ITimelineViewModel supplied through MEF. A 40 ms UI timer and the view model's ModelChanged
 * event push framerate, drop-frame flag, duration and position into the timeline and the boxes.
 * Timeline events flow back the other way as seeks, position moves and marker region updates.
 * Regions are copied to the view model before each model switch and reloaded after it. The host
 * forwards keys through ProcessHotkey and can export one region or save and load the whole region
 * list as .mte files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Properties;
using Elnenor.QuickCut.UI.Timeline;
using Elnenor.QuickCut.UI.ViewModels;
using Elnenor.QuickCut.Utils;

namespace Elnenor.QuickCut.UI
{
    // Muss für das DLL Plugin System ein Export sein
    [Export]
    [Export(typeof (ITimelineControlLink))]
    public class CtrlTimeline : UserControl, ITimelineControlLink
    {
        /// <summary>
        /// Shared logger for the import and export error paths.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(CtrlTimeline));

        #region Private Fields

        /// <summary>
        /// Stays null when only the designer constructor runs, so every handler that touches it
        /// depends on the MEF constructor having been used.
        /// </summary>
        private readonly ITimelineViewModel _viewModel;
        /// <summary>
        /// Polls the view model; also serves as the marker in Dispose that the MEF constructor ran
        /// and the view model events need detaching.
        /// </summary>
        private Timer _timer;

        // Timecode Castimer
        private readonly CasTimeCalculator _castimer;

        /// <summary>
        /// Re-entrancy guard: true only while the cursor handler writes into cbTimelineCurrentTime,
        /// so the box's ValueChanged handler can tell a programmatic update from user input.
        /// </summary>
        private bool _managingCbTimelineCurrentTimePosition;

        #endregion

        #region Designer Fields

        private System.ComponentModel.IContainer components;
        private TimelineControl ctrlTimeline;
        private Panel panelTimelineTools;
        private Label lblCurrentTime;
        private Label lblSeparator;
        private Label lblRegion;
        /// <summary>
        /// Editable current position; user edits seek the view model.
        /// </summary>
        private TimecodeInput cbTimelineCurrentTime;
        private TimecodeInput cbItemOutPoint;
        private TimecodeInput cbItemInPoint;
        private ContextMenuStrip cmsTimeline;
        private ToolStripMenuItem tsmiTimelineOpen;
        private CheckBox cbTimelineFitDuration;
        private Button tsbTimelineZoomOut;
        private Button tsbTimelineZoomIn;
        private Label lblDuration;
        /// <summary>
        /// Display only (disabled in the designer); refreshed from the timeline duration on every
        /// timer tick.
        /// </summary>
        private TimecodeInput cbItemDuration;
        private Button btnTimelineImport;
        private Button btnTimelineExport;

        #endregion

        #region Public Properties

        /// <summary>
        /// Re-raised from the inner timeline with this control as sender, so the host never
        /// subscribes to the child directly.
        /// </summary>
        public event EventHandler MarkingStateChanged;

        /// <summary>
        /// Gets the current marking state
        /// </summary>
        public RegionMarkingState MarkingState
        {
            get { return ctrlTimeline.MarkingState; }
        }

        /// <summary>
        /// Gets the selected Marker
        /// </summary>
        public TimeLineItem SelectedItem
        {
            get { return ctrlTimeline.SelectedItem; }
        }

        #endregion

        #region Public Init Methods

        /// <summary>
        /// Designer Konstruktor
        /// </summary>
        public CtrlTimeline()
        {
            // Initialize timecode calculator
            _castimer = new CasTimeCalculator();

            // Lets the user control take focus, which keyboard handling through ProcessHotkey
            // relies on.
            SetStyle(ControlStyles.Selectable, true);

            // Creates all child controls; the MEF constructor chains here first, so ctrlTimeline
            // exists before it is wired up.
            InitializeComponent();
        }

        /// <summary>
        /// MEF Konstruktor
        /// </summary>
        [ImportingConstructor]
        public CtrlTimeline(ITimelineViewModel viewModel)
            : this()
        {
            _viewModel = viewModel;

            // A Windows Forms timer ticks on the UI thread, so OnTimerTicked can write to controls
            // directly every 40 milliseconds.
            _timer = new Timer {Interval = 40};
            _timer.Tick += OnTimerTicked;
            _timer.Enabled = true;

            // Binder
            ctrlTimeline.MarkerRegions = _viewModel.MarkerRegions;

            // All timeline events are routed to the view model; these subscriptions need no
            // removal because ctrlTimeline is a child owned by this control.
            ctrlTimeline.Seeked += OnCtrlTimelineSeeked;
            ctrlTimeline.CursorPositionChanged += OnCtrlTimelineCursorPositionChanged;
            ctrlTimeline.SelectedItemChanged += OnCtrlTimelineSelectedItemChanged;
            ctrlTimeline.ItemChanged += OnCtrlTimelineItemChanged;
            ctrlTimeline.ItemsChanged += OnCtrlTimelineItemsChanged;
            ctrlTimeline.FitTimelineChanged += OnCtrlTimelineFitTimelineChanged;
            ctrlTimeline.MarkingStateChanged += OnCtrlTimelineMarkingStateChanged;

            // The view model can outlive this control, so these two handlers are detached again in
            // Dispose.
            _viewModel.ModelChanging += OnViewModelModelChanging;
            _viewModel.ModelChanged += OnViewModelModelChanged;
        }

        /// <summary>
        /// Standard Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // A non-null timer means the MEF constructor ran and _viewModel is set, so
            // unsubscribing from it is only attempted in that case.
            if (disposing && _timer != null)
            {
                _timer.Dispose();
                _viewModel.ModelChanging -= OnViewModelModelChanging;
                _viewModel.ModelChanged -= OnViewModelModelChanged;
            }
            base.Dispose(disposing);
        }
        
        #endregion

        #region Marking Commands

        public void StartRegionMarker()
        {
            ctrlTimeline.StartMarkRegion();
        }

        public void EndRegionMarker()
        {
            ctrlTimeline.EndMarkRegion();
        }

        public void SelectNextRegion()
        {
            ctrlTimeline.SelectNextRegion();
        }

        public void SelectPreviousRegion()
        {
            ctrlTimeline.SelectPreviousRegion();
        }

        public void ShiftSelectedItem(TimeCode tc)
        {
            ctrlTimeline.ShiftSelectedItem(tc);
        }

        #endregion

        #region Event Überwachungsprozeduren

        private void OnCtrlTimelineMarkingStateChanged(object sender, EventArgs e)
        {
            // Raises only when the host has subscribed.
            if (MarkingStateChanged != null)
            {
                MarkingStateChanged(this, EventArgs.Empty);
            }
        }

        private void OnCbTimelineInPointChanged(TimecodeInput sender, TimeCode value)
        {
            // Converts the typed timecode to a TimeSpan at the timeline's framerate and drop-frame
            // setting before applying it to the selected item.
            ctrlTimeline.SetItemIn(ctrlTimeline.SelectedItem, value.ToTimeSpan(ctrlTimeline.Framerate, ctrlTimeline.DropFrame));
        }

        private void OnCbTimelineOutPointChanged(TimecodeInput sender, TimeCode value)
        {
            ctrlTimeline.SetItemOut(ctrlTimeline.SelectedItem, value.ToTimeSpan(ctrlTimeline.Framerate, ctrlTimeline.DropFrame));
        }

        private void OnCbITCCurrentTimeChanged(TimecodeInput sender, TimeCode value)
        {
            // Bei Suche diesen Handler verlassen (Endlosschleife)!
            if(_managingCbTimelineCurrentTimePosition)
                return;

            // Reads the box value rather than the argument; both refer to the same edit.
            _viewModel.Seek(cbTimelineCurrentTime.Value);
        }

        private void OnCtrlTimelineCursorPositionChanged(object sender, TimeCodeEventArgs e)
        {
            // Setting Value raises ValueChanged, which would call OnCbITCCurrentTimeChanged and
            // seek the view model back to the cursor; the flag makes that handler return early for
            // this write.
            _managingCbTimelineCurrentTimePosition = true;
            cbTimelineCurrentTime.Value = e.Time;
            _managingCbTimelineCurrentTimePosition = false;
        }

        private void OnCtrlTimelineSelectedItemChanged(object sender, TimelineItemEventArgs e)
        {
            // In and out boxes are editable only while an item is selected; with no selection both
            // are reset to zero.
            cbItemInPoint.Enabled = cbItemOutPoint.Enabled = (e.Item != null);

            if (e.Item != null)
            {
                cbItemInPoint.Value =
                    TimeCode.FromSeconds(e.Item.In.TotalSeconds, ctrlTimeline.Framerate, ctrlTimeline.DropFrame);
                cbItemOutPoint.Value =
                    TimeCode.FromSeconds(e.Item.Out.TotalSeconds, ctrlTimeline.Framerate, ctrlTimeline.DropFrame);
            }
            else
            {
                cbItemInPoint.Value = TimeCode.Zero;
                cbItemOutPoint.Value = TimeCode.Zero;
            }
        }

        private void OnCtrlTimelineItemChanged(object sender, TimelineItemEventArgs e)
        {
            // The item's TimeSpan bounds are turned into frame timecodes so they can be compared
            // with what the boxes currently show.
            TimeCode newIn = TimeCode.FromSeconds(e.Item.In.TotalSeconds, ctrlTimeline.Framerate, ctrlTimeline.DropFrame);
            TimeCode newOut = TimeCode.FromSeconds(e.Item.Out.TotalSeconds, ctrlTimeline.Framerate, ctrlTimeline.DropFrame);

            // The comparison must come before the boxes are overwritten below, since it detects
            // which edge moved. In wins if both changed. Example: in moves from 00:00:10:00 to
            // 00:00:12:00 with out unchanged, so the view model position jumps to 00:00:12:00.
            if (newIn != cbItemInPoint.Value)
            {
                _viewModel.Position = newIn.ToDSTime(ctrlTimeline.Framerate, ctrlTimeline.DropFrame);
            }
            else if (newOut != cbItemOutPoint.Value)
            {
                _viewModel.Position = newOut.ToDSTime(ctrlTimeline.Framerate, ctrlTimeline.DropFrame);
            }

            // Boxes are refreshed after the comparison, so the next edit is compared against these
            // values.
            cbItemInPoint.Value = newIn;
            cbItemOutPoint.Value = newOut;

            // Regions !
            _viewModel.MarkerRegions = ctrlTimeline.MarkerRegions;
        }

        private void OnCtrlTimelineFitTimelineChanged(object sender, EventArgs e)
        {
            // Setting Checked raises CheckedChanged, which writes FitTimeline back and updates the
            // zoom buttons; the check skips that round trip when both already agree.
            if (cbTimelineFitDuration.Checked != ctrlTimeline.FitTimeline)
            {
                cbTimelineFitDuration.Checked = ctrlTimeline.FitTimeline;
            }
        }

        private void OnCtrlTimelineItemsChanged(object sender, EventArgs e)
        {
            // Regions !
            _viewModel.MarkerRegions = ctrlTimeline.MarkerRegions;
        }

        private void OnCtrlTimelineSeeked(object sender, VideoSeekedEventArgs e)
        {
            // Seeks requested on the timeline go straight to the view model; the new position
            // comes back on the next timer tick.
            _viewModel.Seek(e.Position);
        }

        private void OnViewModelModelChanged(object sender, EventArgs e)
        {
            // Regions of the previous model are dropped before the new model's framerate, duration
            // and regions are applied.
            ctrlTimeline.ClearTimeline();

            _castimer.FrameRate = _viewModel.Framerate;
            _castimer.IsDropFrame = _viewModel.DropFrame;

            ctrlTimeline.Framerate = _viewModel.Framerate;
            ctrlTimeline.DropFrame = _viewModel.DropFrame;

            ctrlTimeline.Duration = TimeCode.FromDSTime(_viewModel.Duration, _viewModel.Framerate, _viewModel.DropFrame);
            ctrlTimeline.Position = TimeCode.FromDSTime(_viewModel.Position, _viewModel.Framerate, _viewModel.DropFrame);

            cbItemDuration.Value = ctrlTimeline.Duration;

            cbItemInPoint.Framerate = _viewModel.Framerate;
            cbItemInPoint.DropFrame = _viewModel.DropFrame;

            cbItemOutPoint.Framerate = _viewModel.Framerate;
            cbItemOutPoint.DropFrame = _viewModel.DropFrame;

            cbTimelineCurrentTime.Framerate = _viewModel.Framerate;
            cbTimelineCurrentTime.DropFrame = _viewModel.DropFrame;

            // Regions laden
            ctrlTimeline.MarkerRegions = _viewModel.MarkerRegions;

            // Initial balancing
            OnTimerTicked(null, null);
        }

        private void OnViewModelModelChanging(object sender, EventArgs e)
        {
            // Regionen aktualisieren
            _viewModel.MarkerRegions = ctrlTimeline.MarkerRegions;
        }

        private void OnTimerTicked(object sender, EventArgs e)
        {
            // Framerate and drop-frame are re-read every tick, so the values reach _castimer
            // before it splits duration and position into parts below.
            ctrlTimeline.Framerate = _viewModel.Framerate;
            ctrlTimeline.DropFrame = _viewModel.DropFrame;

            _castimer.FrameRate = _viewModel.Framerate;
            _castimer.IsDropFrame = _viewModel.DropFrame;

            int hours = 0, minutes = 0, seconds = 0, frames = 0;

            // Duration is divided by TimeCode.DSMultiplier, then split into hours, minutes,
            // seconds and frames at the rate just set; the same four variables are reused for the
            // position.
            _castimer.CalculateTimeParts(_viewModel.Duration / TimeCode.DSMultiplier, ref hours, ref minutes, ref seconds, ref frames);

            ctrlTimeline.Duration = new TimeCode(hours, minutes, seconds, frames);

            _castimer.CalculateTimeParts(_viewModel.Position / TimeCode.DSMultiplier, ref hours, ref minutes, ref seconds, ref frames);

            ctrlTimeline.Position = new TimeCode(hours, minutes, seconds, frames);

            // The duration box mirrors the timeline after each tick.
            cbItemDuration.Value = ctrlTimeline.Duration;

            cbItemInPoint.Framerate = _viewModel.Framerate;
            cbItemInPoint.DropFrame = _viewModel.DropFrame;

            cbItemOutPoint.Framerate = _viewModel.Framerate;
            cbItemOutPoint.DropFrame = _viewModel.DropFrame;

            cbTimelineCurrentTime.Framerate = _viewModel.Framerate;
            cbTimelineCurrentTime.DropFrame = _viewModel.DropFrame;
        }

        private void tsmiStartRegionMarker_Click(object sender, EventArgs e)
        {
            StartRegionMarker();
        }

        private void tsmiEndRegionMarker_Click(object sender, EventArgs e)
        {
            EndRegionMarker();
        }

        #endregion Event Überwachungsprozeduren

        #region Externe Schnittstellen

        /// <summary>
        /// Returns true when the key was handled, so the caller can stop further processing. Keys
        /// must match exactly including modifiers: Control+Right jumps one second, but
        /// Control+Shift+Right matches no case and returns false.
        /// </summary>
        public bool ProcessHotkey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F7:
                    tsmiStartRegionMarker_Click(this, EventArgs.Empty);
                    return true;
                case Keys.F8:
                    tsmiEndRegionMarker_Click(this, EventArgs.Empty); 
                    return true;
                    // Frame seek nach rechts
                case Keys.Right:
                    // Jump takes a relative offset; a negative frame or second component moves
                    // backwards.
                    _viewModel.Jump(new TimeCode(0,0,0,1));
                    return true;
                // Frame seek nach links
                case Keys.Left:
                    _viewModel.Jump(new TimeCode(0,0,0,-1));
                    return true;
                // Sekunde seek nach rechts
                case Keys.Control | Keys.Right:
                    _viewModel.Jump(new TimeCode(0,0,1,0));
                    return true;
                // Sekunde seek nach links
                case Keys.Control | Keys.Left:
                    _viewModel.Jump(new TimeCode(0,0,-1,0));
                    return true;
                // Marker suchen rechts
                case Keys.Shift | Keys.Right:
                    SelectNextRegion();
                    return true;
                // Marker suchen links
                case Keys.Shift | Keys.Left:
                    SelectPreviousRegion();
                    return true;
            }
            return false;
        }

        #endregion

        #region Kontextmenu

        private void OnCtrlTimelineMouseDown(object sender, MouseEventArgs e)
        {
            // The context menu opens only on a right click while an item is selected, since its
            // command works on the selected item.
            if (e.Button == MouseButtons.Right && ctrlTimeline.SelectedItem != null)
            {
                cmsTimeline.Show(Cursor.Position);
            }
        }

        private void tsmiTimelineOpen_Click(object sender, EventArgs e)
        {
            var item = ctrlTimeline.SelectedItem;
            // The export works on the marker region whose ID matches the selected item.
            var region = ctrlTimeline.MarkerRegions.FirstOrDefault(x => x.ID == item.ID);

            var sfd = new SaveFileDialog();
            // Extension and filter of the save dialog come from the view model's joiner
            // capabilities.
            var caps = _viewModel.GetJoinerCapabilities();
            sfd.DefaultExt = caps.GetDefaultExtension();
            sfd.Filter = caps.GetSaveFilter();
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                // Export reports failure through its return value, which is shown as a message
                // box.
                if(!_viewModel.Export(region, sfd.FileName))
                {
                    MessageBox.Show(ProcessingResources.EncodingFailed);
                }
            }
            sfd.Dispose();
        }
        
        #endregion

        /// <summary>
        /// Fit mode and manual zoom exclude each other: zoom buttons are enabled only while fitting
        /// is off, matching the designer defaults (checked, buttons disabled).
        /// </summary>
        private void OnCbTimelineTimeFitChanged(object sender, EventArgs e)
        {
            ctrlTimeline.FitTimeline = cbTimelineFitDuration.Checked;

            tsbTimelineZoomIn.Enabled = tsbTimelineZoomOut.Enabled = !ctrlTimeline.FitTimeline;
        }

        private void OnTsbTimelineZoomInClick(object sender, EventArgs e)
        {
            ctrlTimeline.IncreaseZoom();
        }

        private void OnTsbTimelineZoomOutClick(object sender, EventArgs e)
        {
            ctrlTimeline.DecreaseZoom();
        }

        private void OnBtnTimelineExportClick(object sender, EventArgs e)
        {
            // AddExtension appends .mte when the user types a name without it; RestoreDirectory
            // puts the working directory back after the dialog closes.
            var newFileDialog = new SaveFileDialog { RestoreDirectory = true, DefaultExt = "mte" };
            newFileDialog.AddExtension = true;
            newFileDialog.Filter = "GarmeRa-Timeline-Dateien (*.mte)|*.mte";

            if (newFileDialog.ShowDialog() == DialogResult.OK)
            {
                ObmenoTimelineEDL obmenoTimeline = new ObmenoTimelineEDL();
                // All current timeline regions are written, not just the selected one.
                obmenoTimeline.Regions = ctrlTimeline.MarkerRegions;
                try
                {
                    obmenoTimeline.SaveToFile(newFileDialog.FileName);
                } 
                catch (Exception ex)
                {
                    // Failures are logged with stack trace and shown to the user; the timeline
                    // itself is left untouched.
                    Log.Error("Fehler beim Speichern der MTE Datei! Nachricht: " + ex.Message + " StackTrace: " + ex.StackTrace);
                    MessageBox.Show(ProcessingResources.ErroSavingMTE + ex.Message, CoreResources.dlgCapError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            newFileDialog.Dispose();
        }

        private void OnBtnTimelineImportClick(object sender, EventArgs e)
        {
            var newFileDialog = new OpenFileDialog { RestoreDirectory = true, DefaultExt = "mte" };
            newFileDialog.AddExtension = true;
            newFileDialog.Filter = "GarmeRa-Timeline-Dateien (*.mte)|*.mte";

            if (newFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Regions are replaced only after the file loads without throwing, so a failed
                    // import keeps the current regions.
                    ObmenoTimelineEDL obmenoTimeline = ObmenoTimelineEDL.LoadFromFile(newFileDialog.FileName);
                    ctrlTimeline.MarkerRegions = obmenoTimeline.Regions;
                } 
                catch (Exception ex)
                {
                    Log.Error("Fehler beim Laden der MTE Datei! Nachricht: " + ex.Message + " StackTrace: " + ex.StackTrace);
                    MessageBox.Show(ProcessingResources.ErroSavingMTE + ex.Message, CoreResources.dlgCapError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            newFileDialog.Dispose();
        }

        #region Designer

        /// <summary>
        /// ctrlTimeline is added before panelTimelineTools, so the Top-docked panel takes its
        /// 39-pixel strip first and the Fill-docked timeline takes the rest; the context menu is
        /// created with components so Dispose releases it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelTimelineTools = new System.Windows.Forms.Panel();
            this.btnTimelineExport = new System.Windows.Forms.Button();
            this.btnTimelineImport = new System.Windows.Forms.Button();
            this.lblDuration = new System.Windows.Forms.Label();
            this.cbItemDuration = new TimecodeInput();
            this.tsbTimelineZoomOut = new System.Windows.Forms.Button();
            this.tsbTimelineZoomIn = new System.Windows.Forms.Button();
            this.cbTimelineFitDuration = new System.Windows.Forms.CheckBox();
            this.lblCurrentTime = new System.Windows.Forms.Label();
            this.lblSeparator = new System.Windows.Forms.Label();
            this.lblRegion = new System.Windows.Forms.Label();
            this.cbTimelineCurrentTime = new TimecodeInput();
            this.cbItemOutPoint = new TimecodeInput();
            this.cbItemInPoint = new TimecodeInput();
            this.cmsTimeline = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiTimelineOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.ctrlTimeline = new Elnenor.QuickCut.UI.Timeline.TimelineControl();
            this.panelTimelineTools.SuspendLayout();
            this.cmsTimeline.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTimelineTools
            // 
            this.panelTimelineTools.Controls.Add(this.btnTimelineExport);
            this.panelTimelineTools.Controls.Add(this.btnTimelineImport);
            this.panelTimelineTools.Controls.Add(this.lblDuration);
            this.panelTimelineTools.Controls.Add(this.cbItemDuration);
            this.panelTimelineTools.Controls.Add(this.tsbTimelineZoomOut);
            this.panelTimelineTools.Controls.Add(this.tsbTimelineZoomIn);
            this.panelTimelineTools.Controls.Add(this.cbTimelineFitDuration);
            this.panelTimelineTools.Controls.Add(this.lblCurrentTime);
            this.panelTimelineTools.Controls.Add(this.lblSeparator);
            this.panelTimelineTools.Controls.Add(this.lblRegion);
            this.panelTimelineTools.Controls.Add(this.cbTimelineCurrentTime);
            this.panelTimelineTools.Controls.Add(this.cbItemOutPoint);
            this.panelTimelineTools.Controls.Add(this.cbItemInPoint);
            this.panelTimelineTools.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTimelineTools.Location = new System.Drawing.Point(0, 0);
            this.panelTimelineTools.Name = "panelTimelineTools";
            this.panelTimelineTools.Size = new System.Drawing.Size(817, 39);
            this.panelTimelineTools.TabIndex = 1;
            // 
            // btnTimelineExport
            // 
            this.btnTimelineExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTimelineExport.Image = global::Elnenor.QuickCut.Properties.Resources.export_gray;
            this.btnTimelineExport.Location = new System.Drawing.Point(610, 8);
            this.btnTimelineExport.Name = "btnTimelineExport";
            this.btnTimelineExport.Size = new System.Drawing.Size(35, 23);
            this.btnTimelineExport.TabIndex = 14;
            this.btnTimelineExport.UseVisualStyleBackColor = true;
            this.btnTimelineExport.Click += new System.EventHandler(this.OnBtnTimelineExportClick);
            // 
            // btnTimelineImport
            // 
            this.btnTimelineImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTimelineImport.Image = global::Elnenor.QuickCut.Properties.Resources.import_gray;
            this.btnTimelineImport.Location = new System.Drawing.Point(651, 8);
            this.btnTimelineImport.Name = "btnTimelineImport";
            this.btnTimelineImport.Size = new System.Drawing.Size(35, 23);
            this.btnTimelineImport.TabIndex = 13;
            this.btnTimelineImport.UseVisualStyleBackColor = true;
            this.btnTimelineImport.Click += new System.EventHandler(this.OnBtnTimelineImportClick);
            // 
            // lblDuration
            // 
            this.lblDuration.AutoSize = true;
            this.lblDuration.Location = new System.Drawing.Point(454, 13);
            this.lblDuration.Name = "lblDuration";
            this.lblDuration.Size = new System.Drawing.Size(47, 13);
            this.lblDuration.TabIndex = 12;
            this.lblDuration.Text = "";
            // 
            // cbItemDuration
            // 
            this.cbItemDuration.BackColor = System.Drawing.SystemColors.Window;
            this.cbItemDuration.BackColorFocus = System.Drawing.Color.FromArgb(85, 85, 85);
            this.cbItemDuration.BorderColor = System.Drawing.SystemColors.WindowText;
            this.cbItemDuration.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.cbItemDuration.Enabled = false;
            this.cbItemDuration.Location = new System.Drawing.Point(506, 8);
            this.cbItemDuration.Name = "cbItemDuration";
            this.cbItemDuration.RateForeColor = System.Drawing.SystemColors.WindowText;
            this.cbItemDuration.Size = new System.Drawing.Size(95, 23);
            this.cbItemDuration.TabIndex = 11;
            this.cbItemDuration.Text = "";
            this.cbItemDuration.TextElignment = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tsbTimelineZoomOut
            // 
            this.tsbTimelineZoomOut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tsbTimelineZoomOut.Enabled = false;
            this.tsbTimelineZoomOut.Image = global::Elnenor.QuickCut.Properties.Resources.zoom_out;
            this.tsbTimelineZoomOut.Location = new System.Drawing.Point(738, 8);
            this.tsbTimelineZoomOut.Name = "tsbTimelineZoomOut";
            this.tsbTimelineZoomOut.Size = new System.Drawing.Size(35, 23);
            this.tsbTimelineZoomOut.TabIndex = 10;
            this.tsbTimelineZoomOut.UseVisualStyleBackColor = true;
            this.tsbTimelineZoomOut.Click += new System.EventHandler(this.OnTsbTimelineZoomOutClick);
            // 
            // tsbTimelineZoomIn
            // 
            this.tsbTimelineZoomIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tsbTimelineZoomIn.Enabled = false;
            this.tsbTimelineZoomIn.Image = global::Elnenor.QuickCut.Properties.Resources.zoom_in;
            this.tsbTimelineZoomIn.Location = new System.Drawing.Point(778, 8);
            this.tsbTimelineZoomIn.Name = "tsbTimelineZoomIn";
            this.tsbTimelineZoomIn.Size = new System.Drawing.Size(35, 23);
            this.tsbTimelineZoomIn.TabIndex = 9;
            this.tsbTimelineZoomIn.UseVisualStyleBackColor = true;
            this.tsbTimelineZoomIn.Click += new System.EventHandler(this.OnTsbTimelineZoomInClick);
            // 
            // cbTimelineFitDuration
            // 
            this.cbTimelineFitDuration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTimelineFitDuration.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbTimelineFitDuration.Checked = true;
            this.cbTimelineFitDuration.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbTimelineFitDuration.Image = global::Elnenor.QuickCut.Properties.Resources.fit_timeline;
            this.cbTimelineFitDuration.Location = new System.Drawing.Point(698, 8);
            this.cbTimelineFitDuration.Name = "cbTimelineFitDuration";
            this.cbTimelineFitDuration.Size = new System.Drawing.Size(35, 23);
            this.cbTimelineFitDuration.TabIndex = 8;
            this.cbTimelineFitDuration.UseVisualStyleBackColor = true;
            this.cbTimelineFitDuration.CheckedChanged += new System.EventHandler(this.OnCbTimelineTimeFitChanged);
            // 
            // lblCurrentTime
            // 
            this.lblCurrentTime.AutoSize = true;
            this.lblCurrentTime.Location = new System.Drawing.Point(297, 13);
            this.lblCurrentTime.Name = "lblCurrentTime";
            this.lblCurrentTime.Size = new System.Drawing.Size(37, 13);
            this.lblCurrentTime.TabIndex = 7;
            this.lblCurrentTime.Text = "";
            // 
            // lblSeparator
            // 
            this.lblSeparator.AutoSize = true;
            this.lblSeparator.Location = new System.Drawing.Point(175, 13);
            this.lblSeparator.Name = "lblSeparator";
            this.lblSeparator.Size = new System.Drawing.Size(13, 13);
            this.lblSeparator.TabIndex = 6;
            this.lblSeparator.Text = "";
            // 
            // lblRegion
            // 
            this.lblRegion.AutoSize = true;
            this.lblRegion.Location = new System.Drawing.Point(7, 13);
            this.lblRegion.Name = "lblRegion";
            this.lblRegion.Size = new System.Drawing.Size(51, 13);
            this.lblRegion.TabIndex = 5;
            this.lblRegion.Text = "";
            // 
            // cbTimelineCurrentTime
            // 
            this.cbTimelineCurrentTime.BackColor = System.Drawing.SystemColors.Window;
            this.cbTimelineCurrentTime.BackColorFocus = System.Drawing.Color.FromArgb(85, 85, 85);
            this.cbTimelineCurrentTime.BorderColor = System.Drawing.SystemColors.WindowText;
            this.cbTimelineCurrentTime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.cbTimelineCurrentTime.Location = new System.Drawing.Point(349, 8);
            this.cbTimelineCurrentTime.Name = "cbTimelineCurrentTime";
            this.cbTimelineCurrentTime.RateForeColor = System.Drawing.SystemColors.WindowText;
            this.cbTimelineCurrentTime.Size = new System.Drawing.Size(95, 23);
            this.cbTimelineCurrentTime.TabIndex = 4;
            this.cbTimelineCurrentTime.Text = "";
            this.cbTimelineCurrentTime.TextElignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.cbTimelineCurrentTime.ValueChanged += new TimeCodeChangeHandler(this.OnCbITCCurrentTimeChanged);
            // 
            // cbItemOutPoint
            // 
            this.cbItemOutPoint.BackColor = System.Drawing.SystemColors.Window;
            this.cbItemOutPoint.BackColorFocus = System.Drawing.Color.FromArgb(85, 85, 85);
            this.cbItemOutPoint.BorderColor = System.Drawing.SystemColors.WindowText;
            this.cbItemOutPoint.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.cbItemOutPoint.Enabled = false;
            this.cbItemOutPoint.Location = new System.Drawing.Point(192, 8);
            this.cbItemOutPoint.Name = "cbItemOutPoint";
            this.cbItemOutPoint.RateForeColor = System.Drawing.SystemColors.WindowText;
            this.cbItemOutPoint.Size = new System.Drawing.Size(95, 23);
            this.cbItemOutPoint.TabIndex = 3;
            this.cbItemOutPoint.Text = "";
            this.cbItemOutPoint.TextElignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.cbItemOutPoint.ValueChanged += new TimeCodeChangeHandler(this.OnCbTimelineOutPointChanged);
            // 
            // cbItemInPoint
            // 
            this.cbItemInPoint.BackColor = System.Drawing.SystemColors.Window;
            this.cbItemInPoint.BackColorFocus = System.Drawing.Color.FromArgb(85, 85, 85);
            this.cbItemInPoint.BorderColor = System.Drawing.SystemColors.WindowText;
            this.cbItemInPoint.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.cbItemInPoint.Enabled = false;
            this.cbItemInPoint.Location = new System.Drawing.Point(74, 8);
            this.cbItemInPoint.Name = "cbItemInPoint";
            this.cbItemInPoint.RateForeColor = System.Drawing.SystemColors.WindowText;
            this.cbItemInPoint.Size = new System.Drawing.Size(95, 23);
            this.cbItemInPoint.TabIndex = 2;
            this.cbItemInPoint.Text = "";
            this.cbItemInPoint.TextElignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.cbItemInPoint.ValueChanged += new TimeCodeChangeHandler(this.OnCbTimelineInPointChanged);
            // 
            // cmsTimeline
            // 
            this.cmsTimeline.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiTimelineOpen});
            this.cmsTimeline.Name = "cmsTimeline";
            this.cmsTimeline.Size = new System.Drawing.Size(163, 26);
            // 
            // tsmiTimelineOpen
            // 
            this.tsmiTimelineOpen.Name = "tsmiTimelineOpen";
            this.tsmiTimelineOpen.Size = new System.Drawing.Size(162, 22);
            this.tsmiTimelineOpen.Text = "";
            this.tsmiTimelineOpen.Click += new System.EventHandler(this.tsmiTimelineOpen_Click);
            // 
            // ctrlTimeline
            // 
            this.ctrlTimeline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlTimeline.Location = new System.Drawing.Point(0, 39);
            this.ctrlTimeline.Name = "ctrlTimeline";
            this.ctrlTimeline.Size = new System.Drawing.Size(817, 127);
            this.ctrlTimeline.TabIndex = 0;
            this.ctrlTimeline.Text = "ctrlTimeline";
            this.ctrlTimeline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnCtrlTimelineMouseDown);
            // 
            // CtrlTimeline
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ctrlTimeline);
            this.Controls.Add(this.panelTimelineTools);
            this.Name = "CtrlTimeline";
            this.Size = new System.Drawing.Size(817, 166);
            this.panelTimelineTools.ResumeLayout(false);
            this.panelTimelineTools.PerformLayout();
            this.cmsTimeline.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
