using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.UI.ViewModels;
using Elnenor.QuickCut.Utils;

namespace Elnenor.QuickCut.UI
{
	/// <summary>
	/// Control that shows the files of the project playlist and lets the user add, remove, reorder and load them.
	/// </summary>
	[Export]
	public class CtrlFileList : UserControl
	{
		#region Private fields

		private readonly IFileListViewModel _viewModel;
		private IContainer components;

		#region Winforms objects

		private ListBox lstFiles;
		private Button btnAdd;
		private Button btnRemove;
		private Button btnUp;
		private Button btnDown;
		private FlowLayoutPanel _flpControls;
		private ToolTip toolTip1;

		#endregion

		#endregion

		#region Constructor & destructor

		public CtrlFileList()
		{
			InitializeComponent();
		}

		[ImportingConstructor]
		public CtrlFileList(IFileListViewModel viewModel)
			: this()
		{
			_viewModel = viewModel;
			_viewModel.FileListChanged += OnFileListChanged;
			_viewModel.FileValidationFailed += OnFileValidationFailed;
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

		private void RefreshList()
		{
			var selected = lstFiles.SelectedItem;
			lstFiles.BeginUpdate();
			lstFiles.Items.Clear();
			lstFiles.Items.AddRange(_viewModel.Files.ToArray());
			lstFiles.SelectedItem = selected;
			lstFiles.EndUpdate();
		}

		private void AppendFiles(string[] files)
		{
			foreach (string path in files)
			{
				_viewModel.AppendFile(path);
			}
			RefreshList();
		}

		private void RemoveItem(PlaylistItem item)
		{
			_viewModel.RemoveItem(item);
			RefreshList();
		}

		private void OnFileListChanged(object sender, EventArgs args)
		{
			RefreshList();
		}

		private void OnFileValidationFailed(object sender, FileValidationFailedEventArgs args)
		{
			MessageBox.Show(args.Reason, "Quick-Cut", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		#endregion

		#region Event handlers

		private void OnAddClick(object sender, EventArgs e)
		{
			using (var openDialog = new OpenFileDialog())
			{
				openDialog.Multiselect = true;
				openDialog.RestoreDirectory = true;
				openDialog.Filter = _viewModel.GetVideoJoinerCapabilities().GetSaveFilter();

				if (openDialog.ShowDialog() == DialogResult.OK)
				{
					AppendFiles(openDialog.FileNames);
				}
			}
		}

		private void OnRemoveClick(object sender, EventArgs e)
		{
			var item = lstFiles.SelectedItem as PlaylistItem;
			if (item == null) return;

			if (MessageBox.Show(Properties.Resources.Are_you_sure_to_remove_this_item_, Properties.Resources.Remove_Item,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				RemoveItem(item);
			}
		}

		private void OnUpClick(object sender, EventArgs e)
		{
			if (_viewModel.MoveUp(lstFiles.SelectedItem as PlaylistItem))
			{
				RefreshList();
			}
		}

		private void OnDownClick(object sender, EventArgs e)
		{
			if (_viewModel.MoveDown(lstFiles.SelectedItem as PlaylistItem))
			{
				RefreshList();
			}
		}

		private void OnListDoubleClick(object sender, EventArgs e)
		{
			_viewModel.LoadSelectedItem(lstFiles.SelectedItem as PlaylistItem);
			lstFiles.Invalidate();
		}

		private void OnListDrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0)
			{
				var item = (PlaylistItem)lstFiles.Items[e.Index];
				// the item loaded in the preview is drawn bold
				using (var font = new Font(e.Font, _viewModel.IsLoaded(item) ? FontStyle.Bold : FontStyle.Regular))
				{
					TextRenderer.DrawText(e.Graphics, item.ToString(), font, e.Bounds, e.ForeColor,
						TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				}
			}
			e.DrawFocusRectangle();
		}

		/// <summary>
		/// Process command key. Return true if hotkey processed, false otherwise.
		/// </summary>
		/// <param name="keyData">Key data.</param>
		/// <returns>Return true if hotkey processed, false otherwise.</returns>
		public bool ProcessHotkey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Delete:
					if (!lstFiles.Focused) return false;
					OnRemoveClick(this, EventArgs.Empty);
					return true;
			}

			return false;
		}

		private void ListDragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.All;
			}
		}

		private void ListDragDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;

			AppendFiles((string[])e.Data.GetData(DataFormats.FileDrop));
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
			this.lstFiles = new System.Windows.Forms.ListBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnUp = new System.Windows.Forms.Button();
			this.btnDown = new System.Windows.Forms.Button();
			this._flpControls = new System.Windows.Forms.FlowLayoutPanel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this._flpControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// lstFiles
			// 
			this.lstFiles.AllowDrop = true;
			this.lstFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lstFiles.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lstFiles.IntegralHeight = false;
			this.lstFiles.ItemHeight = 18;
			this.lstFiles.Location = new System.Drawing.Point(3, 3);
			this.lstFiles.Name = "lstFiles";
			this.lstFiles.Size = new System.Drawing.Size(284, 392);
			this.lstFiles.TabIndex = 0;
			this.lstFiles.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnListDrawItem);
			this.lstFiles.DoubleClick += new System.EventHandler(this.OnListDoubleClick);
			this.lstFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.ListDragDrop);
			this.lstFiles.DragOver += new System.Windows.Forms.DragEventHandler(this.ListDragOver);
			// 
			// btnAdd
			// 
			this.btnAdd.Image = global::Elnenor.QuickCut.Properties.Resources.add;
			this.btnAdd.Location = new System.Drawing.Point(3, 3);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(34, 34);
			this.btnAdd.TabIndex = 0;
			this.btnAdd.TabStop = false;
			this.toolTip1.SetToolTip(this.btnAdd, "Adicionar arquivos");
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.OnAddClick);
			// 
			// btnRemove
			// 
			this.btnRemove.Image = global::Elnenor.QuickCut.Properties.Resources.remove;
			this.btnRemove.Location = new System.Drawing.Point(43, 3);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(34, 34);
			this.btnRemove.TabIndex = 1;
			this.btnRemove.TabStop = false;
			this.toolTip1.SetToolTip(this.btnRemove, "Remover item (Delete)");
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.OnRemoveClick);
			// 
			// btnUp
			// 
			this.btnUp.Image = global::Elnenor.QuickCut.Properties.Resources.up;
			this.btnUp.Location = new System.Drawing.Point(89, 3);
			this.btnUp.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(34, 34);
			this.btnUp.TabIndex = 2;
			this.btnUp.TabStop = false;
			this.toolTip1.SetToolTip(this.btnUp, "Mover para cima");
			this.btnUp.UseVisualStyleBackColor = true;
			this.btnUp.Click += new System.EventHandler(this.OnUpClick);
			// 
			// btnDown
			// 
			this.btnDown.Image = global::Elnenor.QuickCut.Properties.Resources.down;
			this.btnDown.Location = new System.Drawing.Point(129, 3);
			this.btnDown.Name = "btnDown";
			this.btnDown.Size = new System.Drawing.Size(34, 34);
			this.btnDown.TabIndex = 3;
			this.btnDown.TabStop = false;
			this.toolTip1.SetToolTip(this.btnDown, "Mover para baixo");
			this.btnDown.UseVisualStyleBackColor = true;
			this.btnDown.Click += new System.EventHandler(this.OnDownClick);
			// 
			// _flpControls
			// 
			this._flpControls.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._flpControls.Controls.Add(this.btnAdd);
			this._flpControls.Controls.Add(this.btnRemove);
			this._flpControls.Controls.Add(this.btnUp);
			this._flpControls.Controls.Add(this.btnDown);
			this._flpControls.Location = new System.Drawing.Point(3, 401);
			this._flpControls.Name = "_flpControls";
			this._flpControls.Size = new System.Drawing.Size(170, 40);
			this._flpControls.TabIndex = 1;
			this._flpControls.WrapContents = false;
			// 
			// CtrlFileList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lstFiles);
			this.Controls.Add(this._flpControls);
			this.MinimumSize = new System.Drawing.Size(180, 200);
			this.Name = "CtrlFileList";
			this.Size = new System.Drawing.Size(290, 450);
			this._flpControls.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
