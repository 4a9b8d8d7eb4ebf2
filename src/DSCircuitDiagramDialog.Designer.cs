using torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages;
using torneTec.Common.BasicDotNetControls;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.Common.ServiceProvider;
using torneTec.Common.Configuration;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    public class DSCircuitDiagramDialog : DSForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.AcceptsTab = true;
            this.richTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox1.BackColor = Color.White;
            this.richTextBox1.ContextMenuStrip = this.contextMenuStrip1;
            this.richTextBox1.Enabled = false;
            this.richTextBox1.Location = new System.Drawing.Point(1, 30);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(418, 326);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Text = "";
            this.richTextBox1.WordWrap = false;
            this.richTextBox1.KeyDown += new KeyEventHandler(this.Dialog_KeyDown);
            this.richTextBox1.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(133, 26);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.copyToolStripMenuItem.Text = "CopyItem";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Enabled = false;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(1, 3);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(418, 21);
            this.comboBox1.TabIndex = 0;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            this.comboBox1.KeyDown += new KeyEventHandler(this.Dialog_KeyDown);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label1.Location = new System.Drawing.Point(3, 359);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "label1";
            // 
            // trackBar1
            // 
            this.trackBar1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.trackBar1.AutoSize = false;
            this.trackBar1.Location = new System.Drawing.Point(57, 359);
            this.trackBar1.Maximum = 100;
            this.trackBar1.Minimum = 20;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(73, 16);
            this.trackBar1.SmallChange = 10;
            this.trackBar1.TabIndex = 3;
            this.trackBar1.TickFrequency = 10;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBar1.Value = 20;
            this.trackBar1.KeyDown += new KeyEventHandler(this.Dialog_KeyDown);
            // 
            // dsCircuitDiagramDialog
            // 
            this.AccessibleDescription = "dsCircuitDiagramDialog";
            this.AccessibleName = "dsCircuitDiagramDialog";
            this.AutoScroll = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 377);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(180, 150);
            this.Name = "DSCircuitDiagramDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Deactivate += new System.EventHandler(this.DSCircuitDiagramDialog_Deactivate);
            this.Load += new System.EventHandler(this.CircuitDiagramDialog_Load);
            this.Activated += new System.EventHandler(this.DSCircuitDiagramDialog_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CircuitDiagramDialog_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DSCircuitDiagramDialog_FormClosing);
            this.KeyDown += new KeyEventHandler(this.Dialog_KeyDown);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.trackBar1, 0);
            this.Controls.SetChildIndex(this.richTextBox1, 0);
            this.Controls.SetChildIndex(this.comboBox1, 0);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Fields

        private SortedList<string, string> rtfFileList = new SortedList<string, string>();

        private MessageWrapper msgwrapper = new MessageWrapper(201, 2, "Configuration Manager");
        private ServiceProviderClass serviceProvider = new ServiceProviderClass();

        private const DialogFormat ChildMessageDialogFormat = (DialogFormat)8;

        private NativeMethods.HookProc callbackDelegate;
        private IntPtr intPtrCallbackHandle;
    
        #endregion

        public DSCircuitDiagramDialog()
        {
            InitializeComponent();
        }
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TrackBar trackBar1;

        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem copyToolStripMenuItem;

        private string currentFunctionBlockType; 
        private string circuitInfos;
        /// <summary>
        /// access to current FunctionBlockType
        /// </summary>
        public string CurrentFunctionBlockType
        {
            get
            {
                return this.currentFunctionBlockType; 
            }
            set
            {
                this.currentFunctionBlockType = value; 
            }
        }

        #region Loading EquivalentCircuitInformation
        #region Private bool_LoadingFilesSucceded
        // member is false if the loading of the files failed in the method "InitComboBox()"
        private bool loadingFilesSucceeded;
        #endregion

        #region Property LoadingFilesSucceded
        /// <summary>
        /// loadingFilesSucceeded returns "false" if the loading of the files fails in the methode InitComboBox().
        /// </summary>
        public bool LoadingFilesSucceded
        {
            get
            {
                return loadingFilesSucceeded;
            }
        }
        #endregion
        #region Method SetCircuitInfos
        /// <summary>
        /// Sets the stored equivalent circuit information from Signal Chain Manager.
        /// </summary>
        /// <param name="circuitInfos">The transmitted equivalent circuit information.</param>
        public void SetCircuitInfos(string circuitInfos)
        {
            this.circuitInfos = circuitInfos;           
            this.InitComboBox();
        }
        #endregion
        #endregion

        #region EventHandler

        #region CircuitDiagramDialog_Load
        /// <summary>
        /// If the CircuitDiagramDialog is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CircuitDiagramDialog_Load(object sender, EventArgs e)
        {
            // set the Caption of the dialog
            this.Text = Properties.Resources.EquivalentCircuitDialogName;

            // set the Text and Image of contextMenuStrip entry
            this.copyToolStripMenuItem.Text = Properties.Resources.CopyContextMenuItem;
            this.copyToolStripMenuItem.Image = Properties.Resources.icoCopy;

            // set the Text for the Label
            this.label1.Text = Properties.Resources.OpacityLabelText;

            // get previous opacity of CircuitDiagramDialog.
            IReadSettings readSettings = (IReadSettings)serviceProvider.GetService(typeof(IReadSettings).GUID);
            int prevOpacity = readSettings.ReadInt32("EquivalentCircuitDialog", "Opacity", 70);
            this.trackBar1.Value = prevOpacity;
            this.richTextBox1.Focus();

            // register the mouse hook.
            this.callbackDelegate = new NativeMethods.HookProc(this.MyCallbackFunction);
            this.intPtrCallbackHandle = NativeMethods.SetWindowsHookEx(WH_MOUSE, this.callbackDelegate, IntPtr.Zero, AppDomain.GetCurrentThreadId());
        }
        #endregion;

        #region comboBox1_SelectedIndexChanged
        /// <summary>
        /// The selected index of the combo box has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            string rtfFilePath;
            // getting the RTF file for the selected block from the SortedList.
            if (comboBox1.SelectedItem != null && this.rtfFileList.TryGetValue(comboBox1.SelectedItem.ToString(), out rtfFilePath))
            {
                if (File.Exists(rtfFilePath))
                {
                    try
                    {
                        string oldContent = File.ReadAllText(rtfFilePath);
                        this.richTextBox1.Enabled = true;
                        this.richTextBox1.Rtf = oldContent;
                      
                    }
                    catch (IOException)
                    {
                        this.richTextBox1.Rtf = null;
                        this.richTextBox1.Enabled = false;
                    }
                    catch (Exception ex)
                    {
                        this.richTextBox1.Rtf = null;
                        this.richTextBox1.Enabled = false;

                        ExceptionError newMessage = new ExceptionError(ex.Message);
                        msgwrapper.Submit(newMessage);
                    }
                }
                else
                {
                    this.richTextBox1.Rtf = null;
                    this.richTextBox1.Enabled = false; 
                }
            }
            else
            {
                this.richTextBox1.Rtf = null;
            }
        }
        #endregion

        #region richTextBox1_TextChanged
        /// <summary>
        /// The text of the RichTextBox has changed - wich is not supossed to happen, ReadOnly should be "True"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {
            // make the changes undo
            this.richTextBox1.ReadOnly = false;
            this.richTextBox1.Undo();
            this.richTextBox1.ReadOnly = true; 
        }
        #endregion

        #region Dialog_KeyDown
        /// <summary>
        /// A "KeyDown"-Event is raised.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Hide();
            }
        }
        #endregion

        #region copyToolStripMenuItem_Click
        /// <summary>
        ///Copy the selected content of the RichTextBox to the clipboard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.richTextBox1.Copy();
        }
        #endregion

        #region contextMenuStrip1_Opening
        /// <summary>
        /// ContextMenu should only be visible, If you selected some text in the RichTextBox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.richTextBox1.SelectionLength > 0)
                this.copyToolStripMenuItem.Enabled = true;
            else
                this.copyToolStripMenuItem.Enabled = false; 
        }
        #endregion

        #region DSCircuitDiagramDialog_Activated
        /// <summary>
        /// DsCircuitDiagramDialog is opened.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DSCircuitDiagramDialog_Activated(object sender, EventArgs e)
        {
            this.Opacity = 1.0;
        }

        #endregion

        #region DSCircuitDiagramDialog_Deactivate
        /// <summary>
        /// DsCircuitDiagramDialog focus lost.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DSCircuitDiagramDialog_Deactivate(object sender, EventArgs e)
        {
            this.Opacity = trackBar1.Value / 100f;

            //Save Dialog Settings at user level.
            IWriteSettings writeSettings = (IWriteSettings)serviceProvider.GetService(typeof(IWriteSettings).GUID);
            writeSettings.WriteInt32("EquivalentCircuitDialog", "Opacity", trackBar1.Value);
            writeSettings.WriteInt32("EquivalentCircuitDialog\\Location", "xPos", this.Location.X);
            writeSettings.WriteInt32("EquivalentCircuitDialog\\Location", "yPos", this.Location.Y);
            writeSettings.WriteInt32("EquivalentCircuitDialog\\Size", "width", this.Size.Width);
            writeSettings.WriteInt32("EquivalentCircuitDialog\\Size", "height", this.Size.Height);
        }
        #endregion

        #region DSCircuitDiagramDialog_FormClosing
        /// <summary>
        /// DsCircuitDiagramDialog is closing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DSCircuitDiagramDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            NativeMethods.UnhookWindowsHookEx(this.intPtrCallbackHandle);
        }
        #endregion

        #region CircuitDiagramDialog_FormClosed
        /// <summary>
        /// DsCircuitDiagramDialog is closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CircuitDiagramDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
        #endregion

        #endregion

        #region Methode InitComboBox

        /// <summary>
        /// Fills the combo box with the function block types of the equivalent circuit information.
        /// </summary>
        private void InitComboBox()
        { 

            //if opening equivalent circuit dialog fails once, initialized the MessageBox with all possible errors and inform the user.
            this.loadingFilesSucceeded = true;

             // Temp List.
            this.comboBox1.Items.Clear();
            this.rtfFileList.Clear(); 

            if ((this.circuitInfos != null) && (this.circuitInfos != ""))
            {
                IContext context = null;
                ErrorUnableShowEquiCircuit mainMessage = new ErrorUnableShowEquiCircuit();

                string[] infos = this.circuitInfos.Split('|');

               if ((infos.Length % 2) == 0)
               {
                  for (int i = 0; i < infos.Length; i++)
                  {
                    string functionBlockType = infos[i];

                    // Handling duplicate drawn function blocks
                    if(this.rtfFileList.ContainsKey(functionBlockType))
                    {
                        int count = 0; 
                        string tempFB = functionBlockType; 
                        while(this.rtfFileList.ContainsKey(functionBlockType))
                        {
                            count++;
                            functionBlockType = tempFB + "_" + count; 
                        }

                    }

                    // filling the SortedList with fb name = key and file path = value
                    string rtfFile = infos[++i];
                    this.rtfFileList.Add(functionBlockType, rtfFile);

                    if (File.Exists(rtfFile))
                    {
                        try
                        {
                            using (FileStream readFile = File.Open(rtfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                            }
                        }
                        catch (IOException)
                        {
                            this.loadingFilesSucceeded = false;
                            
                            if (context == null)
                            {
                                context = msgwrapper.CreateContext(mainMessage);
                            }
                            ErrorCanNotAccessFile childMessage = new ErrorCanNotAccessFile(rtfFile);
                            childMessage.DialogFormat = ChildMessageDialogFormat;
                            msgwrapper.Submit(childMessage);

                        }
                    }
                    else
                    {
                        this.loadingFilesSucceeded = false;
                        
                        if (context == null)
                        {
                            context = msgwrapper.CreateContext(mainMessage);
                        }

                        ErrorCannotFindFile childMessage = new ErrorCannotFindFile(rtfFile);
                        childMessage.DialogFormat = ChildMessageDialogFormat;
                        msgwrapper.Submit(childMessage);
                    }
                  } 
                 
                if (this.loadingFilesSucceeded == false)
                {
                    context.Show();
                    context.Dispose();
                }
                else
                    context = null;
               }
               else
               {
                   this.loadingFilesSucceeded = false;
                   ErrorInvalidFormat childMessage = new ErrorInvalidFormat();
                   msgwrapper.Submit(childMessage);
               }
            }

            // filling comboBox1 with function block types 
            foreach (string key in this.rtfFileList.Keys)
            {
                comboBox1.Items.Add(key); 
            }

            // if more than one items in comboBox, activate comboBox and richTextBox
            // otherwise only richTextbox and inform the user, by disabling comboBox and No RTF File available..
            if (this.comboBox1.Items.Count >= 2)
            {
                this.comboBox1.Enabled = true;
                this.richTextBox1.Enabled = true;
                comboBox1.SelectedIndex = 0; 

            }
            else if(this.comboBox1.Items.Count == 1)
            {
                this.comboBox1.Enabled = false;
                this.richTextBox1.Enabled = true;
                comboBox1.SelectedIndex = 0; 
            }
            else
            {
                this.comboBox1.Enabled = false;
                this.richTextBox1.Enabled = false; 
            }

        }
        #endregion

        #region CallbackFunctionality

        private const int WH_MOUSE = 7;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const uint MOUSEEVENTF_LEFTUP = 0x0004;

        /// <summary>
        /// Callback for mouse events which are captured by the application.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        private int MyCallbackFunction(int code, IntPtr wParam, IntPtr lParam)
        {
            if (code < 0)
            {
                return NativeMethods.CallNextHookEx(IntPtr.Zero, code, wParam, lParam);
            }

            // Release the left mouse button right away, if an embedded object is selected in the RichTextBox.
            // Value 513 = WM_LBUTTONDOWN.
            if (wParam.ToInt32() == WM_LBUTTONDOWN)
            {
                if (!base.IsDisposed && this.richTextBox1.SelectionType == RichTextBoxSelectionTypes.Object)
                {
                    NativeMethods.mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, 0);
                }
            }
            return NativeMethods.CallNextHookEx(IntPtr.Zero, code, wParam, lParam);
        }

        #endregion
    }
}
