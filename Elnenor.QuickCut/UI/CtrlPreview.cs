/*
 * Shows a media player's video in a panel, with play/pause, stop, frame stepping, region marking,
 * volume and a VU meter around it. Changes reported by the view model are mirrored into button
 * states. The player service renders into the panel's window handle, resizes with it and pushes
 * audio levels to the meter. The mark buttons also follow the timeline link's marking state, which
 * is hooked on Load because that link is a field import filled after construction. Files dropped
 * on the panel or control are appended to the view model.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using Elnenor.QuickCut.UI.ViewModels;
using Elnenor.MAM.Player;
using Elnenor.QuickCut.Services;
using Elnenor.QuickCut.UI.Timeline;

namespace Elnenor.QuickCut.UI
{
	/// <summary>
	/// Control that shows preview of video played from media player control.
	/// </summary>
	[Export]
	public class CtrlPreview : UserControl
	{
		#region Private fields

		private readonly IPreviewViewModel _viewModel;
		private readonly IPlayerService _playerService;
		/// <summary>
		/// The composition container sets this after the importing constructor has run, so its
		/// event is hooked in OnLoad rather than in a constructor.
		/// </summary>
		[Import]
		private ITimelineControlLink _timelineCtrlLink;
		private IContainer components;

		#region Winforms objects

		private DisplayPanel pnlPreview;
		private Button btnPlay;
		private Button btnStop;
		private CtrlVumeters ctrlVUMeter;
		private CasVolumeSlider ctrlVolume;
		private Button btnNextFrame;
		private Button btnPrevFrame;
		private Button btnMarkIn;
		private Button btnMarkOut;
		private FlowLayoutPanel _flpControls;
		private ToolTip toolTip1;

		#endregion

		#endregion

		#region Constructor & destructor

		public CtrlPreview()
		{
			InitializeComponent();
			ctrlVolume.ThumbImage = Properties.Resources.slider;
			// The handler checks _playerService for null because no player service is set when
			// only this constructor runs.
			pnlPreview.PaintBackground += pnlPreview_PaintBackground;
		}

		[ImportingConstructor]
		public CtrlPreview(IPreviewViewModel viewModel, IPlayerService playerService)
			: this()
		{
			_viewModel = viewModel;
			_viewModel.ModelChanged += OnModelChanged;
			_viewModel.VideoLoaded += OnVideoLoaded;

			_playerService = playerService;
			// Reading Handle forces the panel's native window to exist, so the player gets a valid
			// target to render into.
			_playerService.Init(pnlPreview.Handle);

			_playerService.VumeterData += OnVumeterData;

			ctrlVolume.Volume = 50;

			// Deferred to Load because _timelineCtrlLink is still unassigned while this
			// constructor runs.
			Load += OnLoad;
		}

		#region Destruktor

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#endregion

		#region Private methods

		/// <summary>
		/// Mark-in needs no region in progress and mark-out needs the end of a region to be
		/// awaited, so the two are never enabled together. Both stay disabled until a video is
		/// loaded.
		/// </summary>
		private void SetButtonState()
		{
			btnMarkIn.Enabled = _viewModel.IsLoaded && _timelineCtrlLink.MarkingState == RegionMarkingState.None;
			btnMarkOut.Enabled = _viewModel.IsLoaded && _timelineCtrlLink.MarkingState == RegionMarkingState.MarkingOut;
		}

		private void OnMarkingModeChanged(object sender, EventArgs args)
		{
			SetButtonState();
		}

		private void OnVideoLoaded(object sender, EventArgs args)
		{
			ctrlVUMeter.SetPlayer(_playerService);
		}

		private void OnModelChanged(object sender, EventArgs args)
		{
			// Invoke blocks the calling thread until the UI thread has applied the updates below.
			if (InvokeRequired)
			{
				Invoke(new Action<object, EventArgs>(OnModelChanged), sender, args);
				return;
			}

			btnPlay.Enabled = _viewModel.IsLoaded;
			btnPlay.Image = _viewModel.IsPlaying ? Properties.Resources.pause : Properties.Resources.play;
			btnStop.Enabled = _viewModel.IsLoaded;
			btnNextFrame.Enabled = _viewModel.IsLoaded;
			btnPrevFrame.Enabled = _viewModel.IsLoaded;
			SetButtonState();

			pnlPreview.IsLoaded = _viewModel.IsLoaded;
		}

		private void OnVumeterData(int streamID, int[] data)
		{
			if (ctrlVUMeter.InvokeRequired)
			{
				var @delegate = new Action<int, int[]>(ctrlVUMeter.UpdateValues);
				// BeginInvoke returns before the meter updates, so the levels are copied to keep
				// this call's values even if the caller later changes its array.
				var data1 = new int[data.Length];
				Array.Copy(data, data1, data.Length);
				ctrlVUMeter.BeginInvoke(@delegate, streamID, data1);
				return;
			}
			ctrlVUMeter.UpdateValues(streamID, data);
		}

		#endregion

		#region Event handlers

		private void pnlPreview_PaintBackground(object sender, EventArgs e) 
		{
			if(_playerService != null)
				_playerService.Resize();
		}

		private void PnlPreview_SizeChanged(object sender, EventArgs e)
		{
			if (_playerService != null)
				_playerService.Resize();
		}

		private void OnPlayClick(object sender, EventArgs evt)
		{
			// The slider level is pushed to the view model before each toggle, so playback resumes
			// at the current slider setting.
			_viewModel.SetVolume(ctrlVolume.Volume);
			if (_viewModel.IsPlaying)
			{
				_viewModel.Pause();
				return;
			}
			_viewModel.Play();
		}

		private void OnStopClick(object sender, EventArgs evt)
		{
			_viewModel.Stop();
		}

		private void OnVolumeChanged(object sender, EventArgs evt)
		{
			// The slider value is scaled by 100 before it reaches the player, e.g. slider 50 gives
			// player volume 5000.
			_playerService.Volume = ctrlVolume.Volume * 100;
		}

		/// <summary>
		/// Process command key. Return true if hotkey processed, false otherwise.
		/// </summary>
		/// <param name="keyData">Key data.</param>
		/// <returns>Return true if hotkey processed, false otherwise.</returns>
		public bool ProcessHotkey(Keys keyData) 
		{
			// Only Space is handled, and it acts like a play/pause click. Any other key returns
			// false so the caller can process it.
			switch (keyData)
			{
				case Keys.Space:
					OnPlayClick(this, EventArgs.Empty);
					return true;
			}
			
			return false;
		}

		private void OnNextFrameClick(object sender, EventArgs e)
		{
			_viewModel.GoToNextFrame();
		}

		private void OnPrevFrameClick(object sender, EventArgs e)
		{
			_viewModel.GoToPrevFrame();
		}

		private void OnLoad(object sender, EventArgs e)
		{
			_timelineCtrlLink.MarkingStateChanged += OnMarkingModeChanged;
		}

		private void OnResize(object sender, EventArgs e)
		{
			// center to center of visible part of window
			int leftPosition = (Width - _flpControls.Width) / 2;
			// If the centred strip's right edge passes the volume slider, the strip is shifted
			// left. With Width 500, a strip 296 wide and the right-anchored slider at 370, left is
			// 102 and right is 398, so diff is 28 and the strip moves to 74.
			int right = leftPosition + _flpControls.Width;
			int diff = right - ctrlVolume.Left;
			if (diff > 0)
			{
				//move slightly left
				leftPosition -= diff;
			}
			_flpControls.Left = leftPosition;
		}

		private void OnMarkInClick(object sender, EventArgs e)
		{
			_timelineCtrlLink.StartRegionMarker();
		}

		private void OnMarkOutClick(object sender, EventArgs e)
		{
			_timelineCtrlLink.EndRegionMarker();
		}

		private void PreviewDragOver(object sender, DragEventArgs e)
		{
			// Only file drops get an effect; for other data Effect is left untouched.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.All;
			}
		}

		private void PreviewDragDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;

			var droppedFilenames = (string [])e.Data.GetData(DataFormats.FileDrop);
			foreach (string path in droppedFilenames)
			{
				_viewModel.AppendFile(path);
			}
		}

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlPreview));
			this.btnPlay = new System.Windows.Forms.Button();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnNextFrame = new System.Windows.Forms.Button();
			this.btnPrevFrame = new System.Windows.Forms.Button();
			this.btnMarkIn = new System.Windows.Forms.Button();
			this.btnMarkOut = new System.Windows.Forms.Button();
			this._flpControls = new System.Windows.Forms.FlowLayoutPanel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.ctrlVolume = new Elnenor.QuickCut.UI.CasVolumeSlider();
			this.pnlPreview = new Elnenor.QuickCut.UI.DisplayPanel();
			this.ctrlVUMeter = new Elnenor.QuickCut.UI.CtrlVumeters();
			this._flpControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnPlay
			// 
			this.btnPlay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnPlay.Enabled = false;
			this.btnPlay.Image = global::Elnenor.QuickCut.Properties.Resources.play;
			this.btnPlay.Location = new System.Drawing.Point(3, 3);
			this.btnPlay.Name = "btnPlay";
			this.btnPlay.Size = new System.Drawing.Size(34, 34);
			this.btnPlay.TabIndex = 0;
			this.btnPlay.TabStop = false;
			this.toolTip1.SetToolTip(this.btnPlay, "Přehrát/Pozastavit (mezerník)");
			this.btnPlay.UseVisualStyleBackColor = true;
			this.btnPlay.Click += new System.EventHandler(this.OnPlayClick);
			// 
			// btnStop
			// 
			this.btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnStop.Enabled = false;
			this.btnStop.Image = global::Elnenor.QuickCut.Properties.Resources.stop;
			this.btnStop.Location = new System.Drawing.Point(43, 3);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(34, 34);
			this.btnStop.TabIndex = 2;
			this.btnStop.TabStop = false;
			this.toolTip1.SetToolTip(this.btnStop, "Zastavit");
			this.btnStop.UseVisualStyleBackColor = true;
			this.btnStop.Click += new System.EventHandler(this.OnStopClick);
			// 
			// btnNextFrame
			// 
			this.btnNextFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnNextFrame.Enabled = false;
			this.btnNextFrame.Image = global::Elnenor.QuickCut.Properties.Resources.next_frame;
			this.btnNextFrame.Location = new System.Drawing.Point(129, 3);
			this.btnNextFrame.Name = "btnNextFrame";
			this.btnNextFrame.Size = new System.Drawing.Size(34, 34);
			this.btnNextFrame.TabIndex = 4;
			this.btnNextFrame.TabStop = false;
			this.toolTip1.SetToolTip(this.btnNextFrame, "Další snímek");
			this.btnNextFrame.UseVisualStyleBackColor = true;
			this.btnNextFrame.Click += new System.EventHandler(this.OnNextFrameClick);
			// 
			// btnPrevFrame
			// 
			this.btnPrevFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnPrevFrame.Enabled = false;
			this.btnPrevFrame.Image = ((System.Drawing.Image)(resources.GetObject("btnPrevFrame.Image")));
			this.btnPrevFrame.Location = new System.Drawing.Point(89, 3);
			this.btnPrevFrame.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
			this.btnPrevFrame.Name = "btnPrevFrame";
			this.btnPrevFrame.Size = new System.Drawing.Size(34, 34);
			this.btnPrevFrame.TabIndex = 3;
			this.btnPrevFrame.TabStop = false;
			this.toolTip1.SetToolTip(this.btnPrevFrame, "Předchozí snímek");
			this.btnPrevFrame.UseVisualStyleBackColor = true;
			this.btnPrevFrame.Click += new System.EventHandler(this.OnPrevFrameClick);
			// 
			// btnMarkIn
			// 
			this.btnMarkIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnMarkIn.Enabled = false;
			this.btnMarkIn.Image = global::Elnenor.QuickCut.Properties.Resources.add_marker;
			this.btnMarkIn.Location = new System.Drawing.Point(175, 3);
			this.btnMarkIn.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
			this.btnMarkIn.Name = "btnMarkIn";
			this.btnMarkIn.Size = new System.Drawing.Size(34, 34);
			this.btnMarkIn.TabIndex = 4;
			this.btnMarkIn.TabStop = false;
			this.toolTip1.SetToolTip(this.btnMarkIn, "Označit placení");
			this.btnMarkIn.UseVisualStyleBackColor = true;
			this.btnMarkIn.Click += new System.EventHandler(this.OnMarkInClick);
			// 
			// btnMarkOut
			// 
			this.btnMarkOut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnMarkOut.Enabled = false;
			this.btnMarkOut.Image = ((System.Drawing.Image)(resources.GetObject("btnMarkOut.Image")));
			this.btnMarkOut.Location = new System.Drawing.Point(215, 3);
			this.btnMarkOut.Name = "btnMarkOut";
			this.btnMarkOut.Size = new System.Drawing.Size(34, 34);
			this.btnMarkOut.TabIndex = 4;
			this.btnMarkOut.TabStop = false;
			this.toolTip1.SetToolTip(this.btnMarkOut, "Dokončit označení");
			this.btnMarkOut.UseVisualStyleBackColor = true;
			this.btnMarkOut.Click += new System.EventHandler(this.OnMarkOutClick);
			// 
			// _flpControls
			// 
			this._flpControls.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
			this._flpControls.Controls.Add(this.btnPlay);
			this._flpControls.Controls.Add(this.btnStop);
			this._flpControls.Controls.Add(this.btnPrevFrame);
			this._flpControls.Controls.Add(this.btnNextFrame);
			this._flpControls.Controls.Add(this.btnMarkIn);
			this._flpControls.Controls.Add(this.btnMarkOut);
			this._flpControls.Location = new System.Drawing.Point(3, 401);
			this._flpControls.Name = "_flpControls";
			this._flpControls.Size = new System.Drawing.Size(296, 40);
			this._flpControls.TabIndex = 4;
			this._flpControls.WrapContents = false;
			// 
			// ctrlVolume
			// 
			this.ctrlVolume.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ctrlVolume.Location = new System.Drawing.Point(804, 411);
			this.ctrlVolume.Name = "ctrlVolume";
			this.ctrlVolume.Size = new System.Drawing.Size(127, 30);
			this.ctrlVolume.TabIndex = 0;
			this.ctrlVolume.Text = "ctrlVolumeSlider1";
			this.ctrlVolume.Volume = 0;
			this.ctrlVolume.VolumeChanged += new System.EventHandler(this.OnVolumeChanged);
			// 
			// pnlPreview
			// 
			this.pnlPreview.AllowDrop = true;
			this.pnlPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlPreview.BackColor = System.Drawing.Color.Black;
			this.pnlPreview.IsLoaded = false;
			this.pnlPreview.Location = new System.Drawing.Point(3, 3);
			this.pnlPreview.Name = "pnlPreview";
			this.pnlPreview.Size = new System.Drawing.Size(873, 392);
			this.pnlPreview.TabIndex = 0;
			this.pnlPreview.DragDrop += new System.Windows.Forms.DragEventHandler(this.PreviewDragDrop);
			this.pnlPreview.DragOver += new System.Windows.Forms.DragEventHandler(this.PreviewDragOver);
			this.pnlPreview.Resize += new System.EventHandler(this.PnlPreview_SizeChanged);
			// 
			// ctrlVUMeter
			// 
			this.ctrlVUMeter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.ctrlVUMeter.Location = new System.Drawing.Point(882, 3);
			this.ctrlVUMeter.Name = "ctrlVUMeter";
			this.ctrlVUMeter.Size = new System.Drawing.Size(49, 392);
			this.ctrlVUMeter.TabIndex = 3;
			// 
			// CtrlPreview
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._flpControls);
			this.Controls.Add(this.ctrlVolume);
			this.Controls.Add(this.pnlPreview);
			this.Controls.Add(this.ctrlVUMeter);
			this.MinimumSize = new System.Drawing.Size(418, 341);
			this.Name = "CtrlPreview";
			this.Size = new System.Drawing.Size(934, 450);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.PreviewDragDrop);
			this.DragOver += new System.Windows.Forms.DragEventHandler(this.PreviewDragOver);
			this.Resize += new System.EventHandler(this.OnResize);
			this._flpControls.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}

	public class DisplayPanel : Panel
	{
		#region Private fields
		private bool _isLoaded;
		#endregion

		#region Constructor
		public DisplayPanel()
			: base()
		{
			// Without ResizeRedraw, resizing does not invalidate the whole panel; the owner's
			// Resize handler asks the player to resize instead.
			this.SetStyle(ControlStyles.ResizeRedraw, false);
		}
		#endregion

		#region events

		/// <summary>
		/// Occurs when PaintBackground is raised.
		/// </summary>
		public event EventHandler PaintBackground;

		/// <summary>
		/// Raises the PaintBackground event.
		/// </summary>
		protected virtual void RaisePaintBackground()
		{
			var handler = PaintBackground;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
		#endregion

		#region Properties

		public bool IsLoaded
		{
			get { return _isLoaded; }
			set
			{
				_isLoaded = value;
				Invalidate();
			}
		}
		#endregion

		#region Overridden methods

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			RaisePaintBackground();
			// The event is raised on every background paint. While a video is loaded the base fill
			// is skipped, so the player's frame is not painted over with BackColor.
			if (_isLoaded)
				return;
			base.OnPaintBackground(e);
		}
		#endregion
	}
}
