/*
 * Builds the application's main window and fills it with parts resolved from a composition
 * container, not built directly. The constructor lays out the designer controls, then
 * FetchRequirements adds "tools*" folders to the process PATH and composes the [Import] fields.
 * Only after that does it dock the imported file list, preview and timeline into the split panels
 * and subscribe to project and license events. Menu handlers then work on the shared project
 * scope: new, open, save, recent files and settings. Join progress comes through the scope's start
 * and end events, which open and close a progress form. License events hide or restore the whole
 * working area.
 */
namespace Elnenor.QuickCut.UI
{
    using Elnenor.QuickCut.Core;
    using Elnenor.QuickCut.Models;
    using Elnenor.QuickCut.UI.ViewModels;
    using Elnenor.QuickCut.Utils;
    using System;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// This form serves as the central Hub where all other components are integrated to form a cohesive window.
    /// It attemps to compose itself using the MEF container.
    /// </summary>
    public class FrmMain : Form
    {
        /// <summary>
        /// One logger shared by every instance; composition failures are written here before being
        /// rethrown.
        /// </summary>
        private readonly static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(FrmMain));

        #region [ Objects and Services in Charge of Functionality ]

        /// <summary>
        /// The [Import] fields stay null until FetchRequirements composes this instance, so nothing
        /// may touch them before that call.
        /// </summary>
        [Import]
        private CtrlFileList ctrlFileList;

        [Import]
        private CtrlPreview ctrlPreview;

        [Import]
        private CtrlTimeline ctrlTimeline;

        /// <summary>
        /// Represents de Project being composed by the user
        /// </summary>
        [Import]
        private IProjectScope projectBeingEdited;

        /// <summary>
        /// A license controller that raises LicenseValid or LicenseInvalid; the constructor starts
        /// it and the closing handler disposes it.
        /// </summary>
        [Import]
        internal ILicenseController m_licenseController;

        /// <summary>
        /// Supplies the paths that rebuild the "Recentes" submenu each time the File menu opens.
        /// </summary>
        [Import]
        internal IRecentProjectsController m_recentProjects;

        /// <summary>
        /// Injectable Model of the List of Files currently in the Project
        /// </summary>
        [Import]
        private IFileListViewModel viewModel;

        #endregion

        /// <summary>
        /// This delegate can replace the actual Factory method used to create instance of the progress form.
        /// It's useful for testing or sandboxing purposes.
        /// </summary>
        internal Func<FrmProgress> progressFormFactory = () => new FrmProgress();

        /// <summary>
        /// Kept after construction so menu handlers can ask it for a settings form on demand.
        /// </summary>
        private CompositionContainer container;
        /// <summary>
        /// Non-null only while a join runs: set by the start handler and cleared by the end
        /// handler.
        /// </summary>
        private FrmProgress progressForm;

        #region [ Designer Fields ]

        private System.ComponentModel.IContainer components;
        private SkinSoft.VisualStyler.VisualStyler visualStyler;
        private System.Windows.Forms.ToolStripContainer ToolStripContainer;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.SplitContainer splitContainerVertical;
        private System.Windows.Forms.SplitContainer splitContainerPreview;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiProjectConfig;
        private System.Windows.Forms.ToolStripMenuItem tlsOpen;
        private System.Windows.Forms.ToolStripMenuItem mruToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tlsSave;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem sairToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel labelProjectType;
        private System.Windows.Forms.ToolStripMenuItem tlsItemProjectSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hmiAbout;
        private System.Windows.Forms.ToolStripMenuItem joinToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;

        #endregion

        /// <summary>
        /// Construct the main application form
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The CompositionContainer continue using the imports after constructor ends")]
        public FrmMain()
        {
            // Must run first, because the split containers the imported controls are added to are
            // created here.
            InitializeComponent();

            Logger.Debug("InitializeComponents()");

            // Fills the imported fields; if composition fails the exception propagates and the
            // form is never built.
            this.FetchRequirements();

            Logger.Debug("FetchRequirements()");

            //Set De Property of the Controls to fill the split Container
            this.ctrlPreview.Dock = DockStyle.Fill;
            // Fill docking makes each control resize with its split panel as the splitters move.
            this.ctrlFileList.Dock = DockStyle.Fill;
            this.ctrlTimeline.Dock = DockStyle.Fill;

            // Preview goes left and file list right in the upper split; the timeline takes the
            // lower, fixed-size panel.
            this.splitContainerPreview.Panel1.Controls.Add(this.ctrlPreview);
            this.splitContainerPreview.Panel2.Controls.Add(this.ctrlFileList);
            this.splitContainerVertical.Panel2.Controls.Add(this.ctrlTimeline);

            //Register to Events Queries
            this.projectBeingEdited.ProjectPropertiesChanged += (s, e) => this.ChangeProjectLabel(e.ProjectProperties);
            // These handlers may run on a worker thread; the end handler marshals itself to the UI
            // thread.
            this.projectBeingEdited.JoinProcessStarted += this.ProjectBeingEdited_JoinProcessStarted;
            this.projectBeingEdited.JoinProcessEnded += this.ProjectBeingEdited_JoinProcessEnded;
            // Sets the initial status text, since the properties-changed event only fires on later
            // changes.
            this.ChangeProjectLabel(this.projectBeingEdited.ProjectProperties);

            // Start is called before the handlers are attached, so the valid/invalid events only
            // reach this form once subscribed.
            m_licenseController.Start();
            m_licenseController.LicenseValid += m_licenseController_LicenseValid;
            m_licenseController.LicenseInvalid += m_licenseController_LicenseInvalid;
        }

        /// <summary>
        /// Hides the tool strip container and shows a full-size "license expired" label in its
        /// place. If called off the UI thread, it re-invokes itself synchronously through Invoke
        /// and returns, so all control changes happen on the thread that owns them.
        /// </summary>
        void m_licenseController_LicenseInvalid(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(m_licenseController_LicenseInvalid), new object[] { sender, e });
                return;
            }

            // Hiding the container removes menus, status bar and editors in one step, leaving only
            // the label visible.
            ToolStripContainer.Visible = false;

            Control.ControlCollection Controls = this.Controls;
            Label lbl = new Label();

            // The fixed name is the key the valid-license handler uses to remove this label.
            lbl.Name = "lblInvalidLicense";
            lbl.Text = "Licença Expirada! \nEntre em contato!";
            lbl.TextAlign = ContentAlignment.MiddleCenter;
            lbl.Font = new Font(System.Drawing.FontFamily.GenericSansSerif, 20, FontStyle.Bold);

            lbl.Dock = DockStyle.Fill;
            Controls.Add(lbl);
        }

        /// <summary>
        /// Reverses the invalid-license state: the container is shown again and the label is
        /// removed by its name. If no such label exists, RemoveByKey does nothing, so calling this
        /// repeatedly is harmless.
        /// </summary>
        void m_licenseController_LicenseValid(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(m_licenseController_LicenseValid), new object[] { sender, e });
                return;
            }

            ToolStripContainer.Visible = true;
            this.Controls.RemoveByKey("lblInvalidLicense");
        }

        /// <summary>
        /// Runs when a join finishes. It tears down the progress form first so it is gone before
        /// the modal result box appears. An error state shows the result message, a finished state
        /// shows a success box, and any other state shows nothing.
        /// </summary>
        private void ProjectBeingEdited_JoinProcessEnded(object sender, JoinProcessEndedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Invoke needs a delegate matching this signature; the arguments are packed in the
                // same order as the parameters.
                this.Invoke(new Action<object, JoinProcessEndedEventArgs>(this.ProjectBeingEdited_JoinProcessEnded), new object[] { sender, e });
                return;
            }

            if (this.progressForm != null)
            {
                // Releases ownership before closing so the main form drops its reference, then
                // nulls the field so a later join starts clean.
                this.RemoveOwnedForm(this.progressForm);
                this.progressForm.Close();
                this.progressForm.Dispose();
                this.progressForm = null;
            }

            if (e.Result.State == JoinerState.Errorred)
            {
                MessageBox.Show(e.Result.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (e.Result.State == JoinerState.Finished)
            {
                MessageBox.Show("A concatenação foi concluída com sucesso!");
            }
        }

        /// <summary>
        /// Creates a progress form through the replaceable factory and makes it an owned form so it
        /// stays above the main window. It listens to the joiner's events and holds the token
        /// source, so cancelling from that form reaches the running join.
        /// </summary>
        private void ProjectBeingEdited_JoinProcessStarted(object sender, JoinProcessStartedEventArgs e)
        {
            this.progressForm = this.progressFormFactory();
            this.AddOwnedForm(this.progressForm);
            this.progressForm.RegisterToEvents(e.VideoJoiner);
            this.progressForm.CancelToken = e.TokenSource;
            this.progressForm.Show();
        }

        /// <summary>
        /// Shows the format rule in the status bar. A null or first-file-determines-format project
        /// shows the generic message. Otherwise, for example width 1280 and height 720, the text
        /// reads "Formato: &lt;format&gt;   Largura: 1280   Altura: 720".
        /// </summary>
        private void ChangeProjectLabel(ProjectProperties properties)
        {
            if (properties == null || properties.FirstFileDeterminesFormat)
            {
                this.labelProjectType.Text = "Primeiro arquivo determinará o formato";
            }
            else
            {
                this.labelProjectType.Text = string.Format("Formato: {0}   Largura: {1}   Altura: {2}", properties.ProjectFormat, properties.Width, properties.Height);
            }
        }

        #region [ Methods to fetch External Requirements ]

        /// <summary>
        /// Prepares the environment and composes this form. Every subdirectory of the application
        /// base whose name starts with "tools" is appended to PATH, so child processes can find
        /// programs there. A catalog combining this assembly with every "Elnenor*.dll" in the base
        /// directory then satisfies the [Import] fields.
        /// </summary>
        private void FetchRequirements()
        {
            try
            {
                var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

                var directories = Directory.GetDirectories(baseDirectory, @"tools*");

                foreach(var directory in directories)
                {
                    this.AddToEnvPATH(directory);
                }

                var aggreagateCatalog = new AggregateCatalog();
                aggreagateCatalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
                aggreagateCatalog.Catalogs.Add(new DirectoryCatalog(baseDirectory, @"Elnenor*.dll"));

                this.container = new CompositionContainer(aggreagateCatalog);
                // Composition fills the private [Import] fields of this instance; an import that
                // cannot be satisfied raises CompositionException.
                AttributedModelServices.ComposeParts(this.container, this);
            }
            catch (CompositionException cex)
            {
                Logger.Error("[MEF Exception] " + cex.Message);

                // Each composition error is written as description, inner message, element and
                // stack trace, numbered from 1, in a single log entry.
                if (cex.Errors != null && cex.Errors.Count > 0)
                {
                    var strBuilder = "[MEF Exception CompositionException] [Errors: " + cex.Errors.Count;

                    for(int i = 0; i < cex.Errors.Count; i++)
                    {
                        var error = cex.Errors[i];

                        strBuilder += "]\n\t\t Error " + (i + 1).ToString() + ":\t[Description: " + error.Description
                            + "]\n\t\t Exception Message: " + error.Exception?.Message
                            + "\n\t\t Element: " + error.Element.DisplayName
                            + "\n\t\t Exception StackTrace: " + error.Exception?.StackTrace;
                    }

                    Logger.Error(strBuilder);
                }

                // Rethrowing with a bare throw keeps the original stack trace for whoever
                // constructs the form.
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("[MEF Exception] " + ex.Message + "\n\t\t Exception StackTrace: " + ex.StackTrace);

                throw;
            }
        }

        /// <summary>
        /// Appends a directory to PATH for this process only; the user and machine variables are
        /// untouched. Existing entries are split on ';' with empty entries dropped, and the
        /// directory is added only if no entry matches it exactly, case included. For example
        /// "A;;B" plus "T" becomes "A;B;T". When PATH is unset or empty, nothing is written.
        /// </summary>
        private void AddToEnvPATH(string directory)
        {
            const string ENVIRONMENT_PATH_VARIABLE = "PATH";

            string existingPaths;
            string[] arrayPaths;

            existingPaths = Environment.GetEnvironmentVariable(ENVIRONMENT_PATH_VARIABLE, EnvironmentVariableTarget.Process);

            if (!string.IsNullOrEmpty(existingPaths))
            {
                arrayPaths = existingPaths.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                //If it's not already added
                if (Array.Find(arrayPaths, x => x == directory) == null)
                {
                    Environment.SetEnvironmentVariable(ENVIRONMENT_PATH_VARIABLE, string.Join(";", arrayPaths) + ";" + directory, EnvironmentVariableTarget.Process);
                }
            }
        }

        #endregion

        #region [ Menu Strip Events Handling ]

        /// <summary>
        /// Opens the settings form in creation mode for a new project; the menu below opens the
        /// same form with Creating false to edit the current one.
        /// </summary>
        private void tsmiProjectConfig_Click(object sender, EventArgs e)
        {
            FrmProjectSettings projectSettingsForm = this.container.GetExportedValue<FrmProjectSettings>();
            projectSettingsForm.Creating = true;
            projectSettingsForm.ShowDialog();
            projectSettingsForm.Dispose();
        }

        private void tlsItemProjectSettings_Click(object sender, EventArgs e)
        {
            FrmProjectSettings projectSettingsForm = this.container.GetExportedValue<FrmProjectSettings>();
            projectSettingsForm.Creating = false;
            projectSettingsForm.ShowDialog();
            projectSettingsForm.Dispose();
        }

        /// <summary>
        /// Saves only when the user confirms the dialog; the open and closing handlers reuse this
        /// method for their save prompts.
        /// </summary>
        private void tlsSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.RestoreDirectory = true;
            saveDialog.DefaultExt = ".qkp";
            saveDialog.Filter = "Quick-Cut Project File(*.qkp)|*.qkp|All files (*.*)|*.*";

            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                this.projectBeingEdited.Save(saveDialog.FileName);
            }

            saveDialog.Dispose();
        }

        /// <summary>
        /// Before loading, asks to save unsaved changes, but only when the project is modified and
        /// has at least one file. Cancel aborts, and so does a save that leaves the project still
        /// modified. No keeps the changes unsaved and goes on to the open dialog.
        /// </summary>
        private void tlsOpen_Click(object sender, EventArgs e)
        {
            DialogResult result;

            if (this.projectBeingEdited.IsModified && this.projectBeingEdited.Files.Count > 0)
            {
                result = MessageBox.Show("No projeto foram detectadas alterações.\n Deseja salvar o projeto antes de continuar?", "Quick-Cut", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (result == DialogResult.Cancel)
                {
                    return;
                }
                else if (result == DialogResult.Yes)
                {
                    this.tlsSave_Click(this, EventArgs.Empty);

                    // the save dialog was cancelled
                    if (this.projectBeingEdited.IsModified)
                    {
                        return;
                    }
                }
            }

            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.RestoreDirectory = true;
            openDialog.DefaultExt = ".qkp";
            openDialog.Filter = "Quick-Cut Project File(*.qkp)|*.qkp|All files (*.*)|*.*";

            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                this.projectBeingEdited.Load(openDialog.FileName);
            }

            openDialog.Dispose();
        }

        /// <summary>
        /// Applies the same unsaved-changes prompt as opening a file. Setting e.Cancel keeps the
        /// window open. The license controller is disposed only when closing goes ahead.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult result;

            if (this.projectBeingEdited.IsModified && this.projectBeingEdited.Files.Count > 0)
            {
                result = MessageBox.Show("No projeto foram detectadas alterações.\n Deseja salvar o projeto antes de continuar?", "Quick-Cut", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                e.Cancel = result == DialogResult.Cancel;

                if (e.Cancel)
                {
                    return;
                }
                else if (result == DialogResult.Yes)
                {
                    this.tlsSave_Click(this, EventArgs.Empty);

                    // the save dialog was cancelled
                    if (this.projectBeingEdited.IsModified)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            this.m_licenseController.Dispose();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each child control sees the key in turn: file list, then preview, then timeline. The
            // first one that reports it handled stops the chain; otherwise the normal form
            // handling applies.
            if (ctrlFileList.ProcessHotkey(keyData) == true || ctrlPreview.ProcessHotkey(keyData) == true || ctrlTimeline.ProcessHotkey(keyData) == true)
            {
                return true;
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        #endregion

        #region [ HelpMenu Events Handling ]

        /// <summary>
        /// The version line comes from Application.ProductVersion, taken from the assembly's
        /// metadata.
        /// </summary>
        private void hmiAbout_Click(object sender, EventArgs e)
        {
            StringBuilder strB = new StringBuilder();

            strB.AppendLine("Quick-Cut Video Mixer");
            strB.AppendLine("Versão: " + Application.ProductVersion);
            strB.AppendLine("Desenvolvido por: @Dev_Exemplo");

            MessageBox.Show(strB.ToString(), "Quick-Cut Video Mixer");
        }

        #endregion

        /// <summary>
        /// Wired to the File menu's DropDownOpening in InitializeComponent, so the recent list is
        /// rebuilt each time that menu opens. At most five entries are requested. The submenu is
        /// disabled when none come back.
        /// </summary>
        private void mruToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            this.mruToolStripMenuItem.DropDownItems.Clear();

            var recents = this.m_recentProjects.GetRecents(5);

            foreach (var recent in recents)
            {
                // The per-iteration local gives each button's click handler its own path to load.
                var recentPath = recent;
                this.mruToolStripMenuItem.DropDownItems.Add(
                    new System.Windows.Forms.ToolStripButton(recentPath, null, (o, args) => this.projectBeingEdited.Load(recentPath)));
            }

            this.mruToolStripMenuItem.Enabled = recents.Length > 0;
        }

        private void sairToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so the unsaved-changes prompt also applies to this menu
            // item.
            this.Close();
        }

        private void joinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Without a composed view model the menu item does nothing.
            if (this.viewModel != null)
            {
                this.viewModel.JoinPlaylist();
            }
        }

        #region [ Designer Generated Code ]

        /// <summary>
        /// Disposes the designer components; the docked imported controls go away with the form's
        /// own control tree through base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a tool strip container holds the menu on top, the status bar below and
        /// a horizontal split in the middle. The lower panel of that split is fixed so the timeline
        /// keeps its height when the window is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.visualStyler = new SkinSoft.VisualStyler.VisualStyler(this.components);
            this.ToolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.labelProjectType = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainerVertical = new System.Windows.Forms.SplitContainer();
            this.splitContainerPreview = new System.Windows.Forms.SplitContainer();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiProjectConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.tlsOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mruToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tlsSave = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tlsItemProjectSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.joinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.sairToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hmiAbout = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.visualStyler)).BeginInit();
            this.ToolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.ToolStripContainer.ContentPanel.SuspendLayout();
            this.ToolStripContainer.TopToolStripPanel.SuspendLayout();
            this.ToolStripContainer.SuspendLayout();
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerVertical)).BeginInit();
            this.splitContainerVertical.Panel1.SuspendLayout();
            this.splitContainerVertical.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerPreview)).BeginInit();
            this.splitContainerPreview.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // visualStyler
            // 
            this.visualStyler.HostForm = this;
            this.visualStyler.License = ((SkinSoft.VisualStyler.Licensing.VisualStylerLicense)(resources.GetObject("visualStyler.License")));
            this.visualStyler.LoadVisualStyle(null, "Office2007 (Blue).vssf");
            // 
            // ToolStripContainer
            // 
            this.ToolStripContainer.BottomToolStripPanel.Controls.Add(this.statusStrip);
            this.ToolStripContainer.ContentPanel.Controls.Add(this.splitContainerVertical);
            this.ToolStripContainer.ContentPanel.Size = new System.Drawing.Size(876, 562);
            this.ToolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ToolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.ToolStripContainer.Name = "ToolStripContainer";
            this.ToolStripContainer.Size = new System.Drawing.Size(876, 608);
            this.ToolStripContainer.TabIndex = 0;
            this.ToolStripContainer.Text = "ToolStripContainer";
            this.ToolStripContainer.TopToolStripPanel.Controls.Add(this.menuStrip);
            // 
            // statusStrip
            // 
            this.statusStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labelProjectType});
            this.statusStrip.Location = new System.Drawing.Point(0, 0);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(876, 22);
            this.statusStrip.TabIndex = 0;
            // 
            // labelProjectType
            // 
            this.labelProjectType.Name = "labelProjectType";
            this.labelProjectType.Size = new System.Drawing.Size(118, 17);
            this.labelProjectType.Text = "labelProjectType";
            // 
            // splitContainerVertical
            // 
            this.splitContainerVertical.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerVertical.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainerVertical.Location = new System.Drawing.Point(0, 0);
            this.splitContainerVertical.Name = "splitContainerVertical";
            this.splitContainerVertical.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerVertical.Panel1.Controls.Add(this.splitContainerPreview);
            this.splitContainerVertical.Size = new System.Drawing.Size(876, 562);
            this.splitContainerVertical.SplitterDistance = 439;
            this.splitContainerVertical.TabIndex = 0;
            // 
            // splitContainerPreview
            // 
            this.splitContainerPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainerPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerPreview.Location = new System.Drawing.Point(0, 0);
            this.splitContainerPreview.Name = "splitContainerPreview";
            this.splitContainerPreview.Size = new System.Drawing.Size(876, 439);
            this.splitContainerPreview.SplitterDistance = 577;
            this.splitContainerPreview.TabIndex = 1;
            // 
            // menuStrip
            // 
            this.menuStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(876, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiProjectConfig,
            this.tlsOpen,
            this.mruToolStripMenuItem,
            this.toolStripSeparator1,
            this.tlsSave,
            this.toolStripSeparator2,
            this.tlsItemProjectSettings,
            this.toolStripSeparator3,
            this.joinToolStripMenuItem,
            this.toolStripSeparator4,
            this.sairToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.fileToolStripMenuItem.Text = "Arquivo";
            this.fileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.mruToolStripMenuItem_DropDownOpening);
            // 
            // tsmiProjectConfig
            // 
            this.tsmiProjectConfig.Name = "tsmiProjectConfig";
            this.tsmiProjectConfig.Size = new System.Drawing.Size(142, 22);
            this.tsmiProjectConfig.Text = "Novo Projeto";
            this.tsmiProjectConfig.Click += new System.EventHandler(this.tsmiProjectConfig_Click);
            // 
            // tlsOpen
            // 
            this.tlsOpen.Name = "tlsOpen";
            this.tlsOpen.Size = new System.Drawing.Size(142, 22);
            this.tlsOpen.Text = "Abrir";
            this.tlsOpen.Click += new System.EventHandler(this.tlsOpen_Click);
            // 
            // mruToolStripMenuItem
            // 
            this.mruToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mruToolStripMenuItem.Name = "mruToolStripMenuItem";
            this.mruToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.mruToolStripMenuItem.Text = "Recentes";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(139, 6);
            // 
            // tlsSave
            // 
            this.tlsSave.Name = "tlsSave";
            this.tlsSave.Size = new System.Drawing.Size(142, 22);
            this.tlsSave.Text = "Salvar";
            this.tlsSave.Click += new System.EventHandler(this.tlsSave_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(139, 6);
            // 
            // tlsItemProjectSettings
            // 
            this.tlsItemProjectSettings.Name = "tlsItemProjectSettings";
            this.tlsItemProjectSettings.Size = new System.Drawing.Size(142, 22);
            this.tlsItemProjectSettings.Text = "Configurações";
            this.tlsItemProjectSettings.Click += new System.EventHandler(this.tlsItemProjectSettings_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(139, 6);
            // 
            // joinToolStripMenuItem
            // 
            this.joinToolStripMenuItem.Name = "joinToolStripMenuItem";
            this.joinToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.joinToolStripMenuItem.Text = "Concatenar";
            this.joinToolStripMenuItem.Click += new System.EventHandler(this.joinToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(139, 6);
            // 
            // sairToolStripMenuItem
            // 
            this.sairToolStripMenuItem.Name = "sairToolStripMenuItem";
            this.sairToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.sairToolStripMenuItem.Text = "Sair";
            this.sairToolStripMenuItem.Click += new System.EventHandler(this.sairToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hmiAbout});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Ajuda";
            // 
            // hmiAbout
            // 
            this.hmiAbout.Name = "hmiAbout";
            this.hmiAbout.Size = new System.Drawing.Size(107, 22);
            this.hmiAbout.Text = "Sobre";
            this.hmiAbout.Click += new System.EventHandler(this.hmiAbout_Click);
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(876, 608);
            this.Controls.Add(this.ToolStripContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Quick-Cut Video Mixer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.visualStyler)).EndInit();
            this.ToolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.ToolStripContainer.BottomToolStripPanel.PerformLayout();
            this.ToolStripContainer.ContentPanel.ResumeLayout(false);
            this.ToolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.ToolStripContainer.TopToolStripPanel.PerformLayout();
            this.ToolStripContainer.ResumeLayout(false);
            this.ToolStripContainer.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.splitContainerVertical.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerVertical)).EndInit();
            this.splitContainerVertical.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerPreview)).EndInit();
            this.splitContainerPreview.ResumeLayout(false);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
