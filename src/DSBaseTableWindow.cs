using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using DevExpress.XtraTreeList;

using torneTec.Common.TreeView;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.BasicDataStructures.ReadSet;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

using torneTec.HostCoreServer.SystemConfiguration;

using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.ConfigurationTreeView;
using System.Xml;

#if __WINDOWS_COMPILE__
using torneTec.Hcs.CoreFrame.Export;
using torneTec.Hcs.ApplicationFrame.MDI_Window.Export;
using torneTec.Hcs.ApplicationFrame.Window.Export;
using torneTec.Hcs.ConfigurationServices.Export;
#endif

#if __LINUX_COMPILE__
using torneTec.HostCoreService.HcsWindow.Export;
#endif

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
	/// <summary>
	///  Implements the Table Window which contains tree views
	/// </summary>
	public class DSBaseTableWindow : BaseWindow
	{
		private TreeView<object> m_TreeView;
		private UserControl m_HierarchyChooser;
		private bool m_bdisposed;
		internal bool enableEditor;
		private IArrangement m_ActiveArrangement;
		private SimpleProperty<Pair<int, object>, object> m_propIcon;
		private Dictionary<IArrangement, int> m_hasWorkingArea;
		private ImageList m_StateImages;
		private string m_ComponentName;
		private string m_tableName;
		private bool m_bregforEditorandCollapseEvent;

		/// <summary> Indices of the state images </summary>
		private enum icoStateImages
		{
			ViewStateNone = 0,
			ViewStateViewHasArea = 1,
			ViewStateViewAreaSelected = 2,
			ViewTypeSimpleWorkingView = 3,
			ViewTypeGlobalWorkingView = 4,
		}

		/// <summary> Constructor to initialize the properties of the Table window</summary>
		/// <param name="iD">View id </param>
		/// <param name="controller">  The Controller responsible for the view. </param>
		public DSBaseTableWindow(int iD, DsConfigurationController controller) : this(iD, controller, null, null)
		{
		}

		#region Constructor and methods related to Component tableview

        private int nextWorkingViewNumber = 1;
		///<summary> Main Constructor to initialize the <c>DSBaseTableWindow</c>. </summary>
		///<param name="iD"> The IdConstant of the view. </param>
		///<param name="controller"> The reference to the current controller. </param>
		///<param name="Tablename"> Reference to the table name. </param>
        ///<param name="ComponentName"> Reference to the component name. </param>
		public DSBaseTableWindow(int iD, DsConfigurationController controller, string Tablename, string ComponentName) : base( iD, controller) 
		{
			m_ComponentName = ComponentName;
			TableName = Tablename;
	
			WindowCounter = 1;
			TreeView = DsWindowManager.CreateTreeView();
			TreeView.InitiallyExpanded = 
				delegate ( Pair<int ,object> p) {return p.First <3; };
			
			object lookandfeelstyle = ConfigurationController.FeatureManager.GetFeatureValue("ConfigurationManager.TreeListViewStyle");
			SetTreeViewStyle(lookandfeelstyle as string,TreeView);

			InitializeComponent(iD);
		}

		#region " Control Properties "
		/// <summary> The tree view asigned to this window </summary>
		public TreeView<object> TreeView
		{
			get {return m_TreeView;}
			set {m_TreeView = value;}
		}

		/// <summary> Read-/writable property that controls the name of the component which is beeing configured/shown in this window</summary>
		public string ComponentName 
		{
			get {return m_ComponentName;}
			set {m_ComponentName = value;}
		}
		
		/// <summary> Read-/writable property that controls the name of the table which is beeing shown in this window</summary>
		public string TableName 
		{
			get {return m_tableName;}
			set {m_tableName = value;}
		}

		#endregion

		#region " Common Methods "
		/// <summary> Sets data connection of the Treeview </summary>
		/// <param name="tVD">The treeview data to use for initialization of the tree view. </param>
		public virtual void SetTreeViewData(ITreeViewData tVD)
		{
			if (tVD == null) 
			{
				return; 
			}
			TreeView<object> tv = TreeView; 

			TreeList tree = (TreeList)tv.TreeViewImplementation;
			tree.OptionsView.AutoWidth = false;
			tree.HorzScrollVisibility = ScrollVisibility.Always;
			tree.VertScrollVisibility = ScrollVisibility.Always;
			tVD.InitializeControl(tv);

			tv.InitiallyExpanded = tVD.TreeInitiallyExpandedFunctor;
			tv.LevelledForest = tVD.Forest; 
			tv.SetColumns(tVD.Columns);
			tv.SetStateIconSimple(tVD.StateIcon);
			tv.SetTypeIconSimple(tVD.TypeIcon);
			tv.RowAppearance = tVD.RowAppearance;
			tv.SelectionChangeSet = tVD.SelectionChange;  
			tv.SelectionReadSet = tVD.SelectionRead;
		}

		/// <summary> Sets the treeview data </summary>
		/// <param name="dataName">Name of the datamodel to bind to the tree view.</param>
		public void SetTreeViewData(string dataName )
		{
			SetTreeViewData(DataModel.TreeViewData(dataName) );
		}

		///<summary> Initializes the <c>DSBaseTableWindow</c> according to the given id. </summary>
		///<param name="id"> Id to initialize the view <c>DSBaseTableWindow</c>. </param>             
		protected virtual void InitializeComponent(int id)
		{
			string name = "";
			string caption = "";

			this.SuspendLayout();
			switch (id)
			{
				case (int)WND_PURPOSE.DeviceBrowser:
					name = "DeviceBrowser"; 
					break;

				case (int)WND_PURPOSE.ModelBrowser: 
					name = "ModelBrowser"; 
					break;

				case (int)WND_PURPOSE.FunctionBrowser: 
					name = "FunctionBrowser"; 
					break;

				case (int)WND_PURPOSE.HWResouceBrowser:
					name = "Hardware Resource";
					break;

				case (int)WND_PURPOSE.WorkingViewManager:
					name = "WorkingViewBrowser";
					( (TreeList)TreeView.TreeViewImplementation).OptionsMenu.EnableColumnMenu = false; 
					m_hasWorkingArea = new Dictionary<IArrangement, int>();
					m_ActiveArrangement = null;      
					m_StateImages = new System.Windows.Forms.ImageList();
					m_StateImages.ImageSize = new Size(16,16);
					m_StateImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
					m_StateImages.TransparentColor = Color.Transparent;       
					m_StateImages.Images.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.icoNoWorkingArea);
					m_StateImages.Images.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.icoHasWorkingArea);
					m_StateImages.Images.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.icoWorkingAreaSelected);
					break;

                case (int)WND_PURPOSE.TableView:
                    name = "TreeView";
                    caption = torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("ManageComponentTableWindowCaption");

                    this.m_HierarchyChooser = new ConfigurationTreeView.HierarchyChooser(this);
                    this.Controls.Add(m_HierarchyChooser);

                    this.TreeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    this.TreeView.Top = m_HierarchyChooser.Height;
                    this.TreeView.Width = this.ClientRectangle.Width;
                    this.TreeView.Height = this.ClientRectangle.Height - this.TreeView.Top;
                    ((TreeList)TreeView.TreeViewImplementation).VertScrollVisibility = DevExpress.XtraTreeList.ScrollVisibility.Always;
                    ( (TreeList)TreeView.TreeViewImplementation).HorzScrollVisibility = ScrollVisibility.Always;
                    break;
			}

            // resize tree to the parent size
            if (id != (int)WND_PURPOSE.TableView)
            {
                TreeView.Size = this.ClientRectangle.Size;
                ((TreeList)TreeView.TreeViewImplementation).OptionsView.AutoWidth = true;
            }

			TreeView.Name = name + "tree";
			TreeView.TabIndex = 0;

			// set the name/caption of the window
			if (caption == "") { this.Name = name; } else { this.Name = caption; } // test whether caption was set
			this.Text = this.Name;
			this.Controls.Add(TreeView);
			this.ResumeLayout(false);
		}

		/// <summary> Configures the Table View with data from the datamodel</summary>
		/// <param name="datamodeliD">Specifies the name of the datamodel to use</param>
		public void ConfigureView(string datamodeliD)
		{
			if (datamodeliD == null) 
			{
				return; 
			}

			DataModel dataModel = DataModel.GetDataModel(datamodeliD);
			PropData pd = dataModel.GetPropData("Browser");

			TreeView.LevelledForest = dataModel.GetForest("Browser");

			TreeView.ClearColumns();

			TreeView.AddColumns(dataModel.GetColumnSequences("Browser"));

			TreeView.SetTypeIconSimple(pd.TypeIcon);
			TreeView.SetStateIconSimple(pd.StateIcon);
			TreeView.RowAppearance = pd.RowAppearance;

			if (ConfigurationController.ApplicationType == (int)DsConfigurationController.AppType.HIL)
			{
				TreeView.SelectionChangeSet = dataModel.DefaultChangeSet;
				TreeView.SelectionReadSet = dataModel.DefaultReadSet;
			}
			else
			{  // exit_tree event handler is used for device manager
				TreeView.SelectionReadSet.Changed += new  VoidFunctor<IReadSet<object>, ReadSetChangedEventArgs<object>>(SelectionReadSet_Changed);
			}
			TreeView.ViewController = ViewController;
			TreeView.ViewControllerKey = KeyController;


            if (ViewID == (int)WND_PURPOSE.WorkingViewManager)
            {
                AddWorkingViewInWorkingViewTable();
                TreeView.ViewControllerDragDrop = DragDropController;

            }
        }

		/// <summary> Method to delete the view </summary>
		public void DeleteView()
		{
			m_TreeView.Forest = null;
			m_TreeView.ViewController = null;
			m_TreeView.ViewControllerKey = null;
			// now check for last window and delete the selection
			if (ViewID == (int)WND_PURPOSE.HWResouceBrowser)
			{
				if (ConfigurationController.ApplicationType == (int)DsConfigurationController.AppType.PSSC)
				{
					// this only happens for device manager
					m_TreeView.SelectionReadSet.Changed -= new VoidFunctor<IReadSet<object>, ReadSetChangedEventArgs<object>>(SelectionReadSet_Changed);
				}
				
				if (m_TreeView.SelectionReadSet.Count > 0)
				{
					IChangeSet<object> changeSet = m_TreeView.SelectionChangeSet;
					changeSet.BeginTransaction(false);
					changeSet.Clear();
					changeSet.EndTransaction();
				}
			}
            else if (ViewID == (int)WND_PURPOSE.WorkingViewManager)
            {
                TreeView.ViewControllerDragDrop = null;
            }
		}

        
	    ///<summary> Fills the working view table with the arrangements of the system configuration. </summary>
	    private void AddWorkingViewInWorkingViewTable()
	    {
	        ISystemConfiguration cnf = ConfigurationController.SystemConfiguration;
	        ICollection<IArrangement> arrangements = new List<IArrangement>();
            if (cnf.GetArrangements() != null)
            {
                foreach (IArrangement arrangement in cnf.GetArrangements())
                {
                    arrangements.Add(arrangement);
                }
            }
	           
            if (arrangements != null)
            {
                ConfigurationController.WindowManager.WorkingViewTable.Clear();
                foreach (IArrangement arrangement in arrangements)
                {
                    ConfigurationController.WindowManager.WorkingViewTable[arrangement] = nextWorkingViewNumber;
                    nextWorkingViewNumber++;
                }
            }
            (((TreeList)TreeView.TreeViewImplementation)).ShowingEditor += ShowingEditorEventHandler;
            m_bregforEditorandCollapseEvent = true;
        }

		/// <summary> Sets the look and feel style of the tree </summary>
		/// <param name="styleName">Lookandfeel style for tree</param>
		/// <param name="TreeView">Treeview</param>
		private void SetTreeViewStyle(string styleName, TreeView<object> TreeView)
		{
			bool UseWindowsXPTheme = false;
			DevExpress.LookAndFeel.LookAndFeelStyle newStyle = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			switch (styleName)
			{
				case "Default":
				case "XP":
					UseWindowsXPTheme = true;
					break;

				case "Flat":     newStyle = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;     break;
				case "UltraFlat":newStyle = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;break;
				case "Style3D":	 newStyle = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;  break;
				case "Office2003":newStyle = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;break;
				
				default: UseWindowsXPTheme = true; break;
			}

			((TreeList)(this.TreeView.TreeViewImplementation)).LookAndFeel.Style = newStyle;
			((TreeList)(this.TreeView.TreeViewImplementation)).LookAndFeel.UseWindowsXPTheme = UseWindowsXPTheme;

		}
		#endregion

		#endregion

		/// <summary> Frees resources allocated by the object</summary>
		/// <param name="Disposing">If TRUE : explicitly by the user else called by garbage collector</param>
		protected override void Dispose( bool Disposing ) 
		{
			if (m_bdisposed)
			{
				return;
			}

			if (Disposing) 
            {
                #region " Unregister event handlers "
                if (m_bregforEditorandCollapseEvent)
                {
                    ((TreeList)ConfigurationController.WindowManager.WorkingViews.TreeView.TreeViewImplementation).ShowingEditor -= ShowingEditorEventHandler; 
                }
                #endregion

                #region " Dispose Managed resources "
                // now dispose the window itself and all of its contents      
                if (m_TreeView != null)
				{
					m_TreeView.Dispose();
					m_TreeView = null;
				}
				if (m_HierarchyChooser != null)
				{
					m_HierarchyChooser.Dispose();
					m_HierarchyChooser = null;
				}
                
				#endregion
			}
			base.Dispose(Disposing);
			m_bdisposed = true;
		}

	    /// <summary>
		/// Allow access to load dialog for test purposes only!
		/// </summary>
		/// <param name="name">name of hierarchy</param>
		public void SetHierarchy(string name) 
		{
			ConfigurationTreeView.HierarchyChooser h = m_HierarchyChooser as ConfigurationTreeView.HierarchyChooser;
			if ( h != null) 
			{
				h.SetHierarchy(name);
			}
		}

		/// <summary>Get the current Hierarchy used</summary>
		public ITreeViewData TreeViewData
		{
			get 
			{
				return ((HierarchyChooser)m_HierarchyChooser).GetTreeViewData();
			}
		}

        /// <summary> Changes the working area active arrangement. </summary>
        /// <param name="a">The reference to the Arrangement.</param>  
        internal void SetActiveWorkingArea(IArrangement a)
        {
            m_ActiveArrangement  = a;
			if (a != null)
			{
				TreeView.SetFocusedNodeByValue(a);
			}
            m_propIcon.RaiseEvent(null);
        }

        /// <summary> Updates the item state image for a working view. </summary>
        /// <param name="a">The reference to the Arrangement which was changed.</param> 
        /// <param name="add">Indicates working view added/removed</param> 
        internal void UpdateWorkingViewIcons(IArrangement a, bool add)
        {
            try
            {
                if (add) 
                {
                    if (!m_hasWorkingArea.ContainsKey(a)) 
                    {
                           m_hasWorkingArea.Add(a,1);
                    }
                    else 
                    {
                        m_hasWorkingArea[a]++;
                    }
                }
                else
                {
                    if (m_hasWorkingArea.ContainsKey(a)) 
                    {
                        m_hasWorkingArea[a]--;

                        if (m_hasWorkingArea[a] <= 0) 
                        {
                            m_hasWorkingArea.Remove(a);
                        }
                    }
                    if (m_hasWorkingArea.Count == 0) 
                    {
                        m_ActiveArrangement = null;
                    }
                }
            }
            catch (Exception) 
            { 
                /* ignore */
            }
            m_propIcon.RaiseEvent(null);
        }
        
        /// <summary> Retrieves the icon state for the current item. </summary>
        /// <param name="pair">Pair containing the model item type and model item in the inner data.</param> 
        /// <returns>The image indicating the current state.</returns>
        private object GetDefaultViewStateIcon(Pair<int, object> pair)
        {
            if (pair != null)
            {
                IArrangement a = pair.Second as IArrangement;
                if (a != null)
                {
                    if (m_hasWorkingArea.ContainsKey(a) && m_hasWorkingArea[a] > 0)
                    {
                        if (a == m_ActiveArrangement)
                        {
                            return m_StateImages.Images[(int)icoStateImages.ViewStateViewAreaSelected];
                        }
                        else
                        {
                            return m_StateImages.Images[(int)icoStateImages.ViewStateViewHasArea];
                        }
                    }
                }
            }
            return m_StateImages.Images[(int)icoStateImages.ViewStateNone];
        }

        /// <summary> Sets the working view tree state icon</summary>
        /// <param name="Prop">Property to set</param>  
        public void SetTreeViewStateIcon(IProperty<Pair<int, object>, object> Prop)
        {
            if (Prop == null)
            { // no default icon given -> set a default one
                SimpleProperty<Pair<int, object>, object>  p = new SimpleProperty<Pair<int, object>, object>();
                p.SetGetterFunction(delegate(Pair<int, object> pair) { return GetDefaultViewStateIcon(pair); });
                m_TreeView.StateIcon = p;
                m_propIcon = p; // m_propIcon is used inside this event handler -> so it cant be replaced
            }
            else
            { // set a user defined icon property
                m_TreeView.StateIcon = Prop;
                m_propIcon = (SimpleProperty<Pair<int, object>, object>)Prop;
            }
        }

        /// <summary> Overrides base function to notify tree to draw the tree everytime for selection </summary>
		/// <param name="left">left coord of tree</param>
		/// <param name="top">top coord of tree</param>
		/// <param name="right">right coord of tree</param>
		/// <param name="bottom">bottom coord of tree</param>
		public override void OnEraseBackground(Int32 left, Int32 top, Int32 right, Int32 bottom)
		{
			if (TreeView == null)
				return;

			Rectangle r = new Rectangle(left, top, right - left, bottom - top);
			TreeView.Invalidate(r, true);	
		}

		/// <summary> Override function to intimate Table window is getting deleted </summary>
		public override void OnDestroy()
		{
			if (ViewID == (int)WND_PURPOSE.TableView)
			{
				ConfigurationController.WindowManager.DeleteCnfTreeView(this);
			}
		}
		
		/// <summary> Save treeview properties to xml writer </summary>
		/// <param name="writer">reference to XmlWriter</param>
		public override void Serialize(System.Xml.XmlWriter writer)
		{
			if (ViewID == (int)WND_PURPOSE.TableView && writer != null)
			{
				writer.WriteStartElement ("Tew");
				writer.WriteStartAttribute ("VNe");
				writer.WriteValue (this.Name);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute ("Hhy");
				writer.WriteValue (m_HierarchyChooser.Text);
				writer.WriteEndAttribute();
				base.Serialize(writer);
				writer.WriteEndElement();
			}	
			
		}

        /// <summary>Delegate called when arrangements changes</summary>
        /// <param name="sender"> author of the event </param>
        /// <param name="e"> arrangementschanged event args </param>
        public void ArrangementsChanged(object sender, ArrangementsChangedEventArgs e)
		{
			if (e.CreatedArrangements.Count != 0)
                ArrangementCreated(sender, e);
			
            if (e.DeletedArrangements.Count != 0)
                ArrangementsDeleted(sender, e);

            if (e.RenamedArrangements.Count != 0)
                ArrangementRenamed(sender, e);
        }

        /// <summary>Callback function for Renaming of Arrangement</summary>
        /// <param name="sender"> author of the event </param>
        /// <param name="e"> arrangementschanged event args </param>
        public void ArrangementRenamed(object sender, ArrangementsChangedEventArgs e)
        {
            foreach (IArrangementGroup arrGroup in e.Renamed)
            {
                IArrangement arrangement = arrGroup as IArrangement;
                if ((arrangement != null) && (ConfigurationController.WindowManager.WorkingViewTable.ContainsKey(arrangement)))
	                {
                    foreach (DSMDIGraphicalView wAM in ConfigurationController.WindowManager.WorkingAreaList)
                    {
                        if (wAM.UsedWorkingViews.IsIn(arrangement))
                        {
                            string newtitle = "";
                            string name;
                            newtitle = ConfigurationController.WindowManager.CreateWorkingAreaTitle(WrapTypelessEnumerable<object>.Create(wAM.UsedWorkingViews),wAM,out name, false);
							wAM.Name = name;
							wAM.Title = newtitle;
							ConfigurationController.WindowManager.WindowController.SetTitle(wAM.ParentHandle,newtitle);
                        }
                    }
                }
            }
        }

        /// <summary>Callback function for deletion of Arrangement</summary>
        /// <param name="sender"> author of the event </param>
        /// <param name="e"> arrangements Changed event args </param>
        public void ArrangementsDeleted(object sender, ArrangementsChangedEventArgs e)
        {
            BeginInvoke((MethodInvoker)delegate()
            {
                foreach (IArrangementGroup group in e.Deleted)
	            {
                    IArrangement arr = group as IArrangement;
                    if (arr != null)
                    {
                        ConfigurationController.WindowManager.WorkingViewTable.Remove(arr);
                        //Close working areas...
                        foreach (DSMDIGraphicalView wAM in
                            ConfigurationController.WindowManager.WorkingAreaList.FindAll(delegate(DSMDIGraphicalView wAM)
                            {
                                if ((wAM.UsedWorkingViews.IsIn(arr)) && (wAM.UsedWorkingViews.Count == 1))
                                {
                                    return true;
                                }
                                return false;
                            }))
                        {
                            ConfigurationController.WindowManager.WindowFactory.Destroy(wAM.ParentHandle);
                        }
                    }
	            }
            });
        }

        /// <summary>Callback function for new Arrangement is created</summary>
        /// <param name="sender"> author of the event </param>
        /// <param name="e"> arrangements Changed event args </param>
        public void ArrangementCreated(object sender, ArrangementsChangedEventArgs e)
        {
            foreach (IArrangementGroup group in e.Created)
            {
                IArrangement arr = group as IArrangement;
                if (arr != null)
                {
                    ConfigurationController.WindowManager.WorkingViewTable[arr] = nextWorkingViewNumber;
                    nextWorkingViewNumber++;
                }
            }
        }

        /// <summary>Event Handler for Expanding/Collapsing a tree node</summary>
        /// <param name="sender"> author of the event</param>
        /// <param name="e"> BeforeCollapseEventArgs</param>
        public void TreeView_BeforeCollapse(Object sender, BeforeCollapseEventArgs e)
        {
            e.CanCollapse = false;
        }

        /// <summary>Event Handler for Editing a Tree Node</summary>
        /// <param name="sender"> author of the event</param>
        /// <param name="e"> CancelEventArgs to allow Editing</param>
        /// <remarks>This Event Handler is intended for Editing Tree Nodes and that is disabled</remarks>
        public void ShowingEditorEventHandler(object sender, CancelEventArgs e)
        {
            if (enableEditor == false) 
            {
                e.Cancel = true;
            }
        }

		/// <summary>Implementation for Channel List tree</summary>
		private void SelectionReadSet_Changed(torneTec.Common.Foundation.BasicDataStructureInterfaces.IReadSet<object> readSet, torneTec.Common.Foundation.BasicDataStructureInterfaces.ReadSetChangedEventArgs<object> e)
		{
			object[] treeItems=new object[0];	
			IEnumerator<object> enumerator = ((IEnumerable<object>)readSet).GetEnumerator();
			if (enumerator.MoveNext())
			{
				ITreeItem ti = enumerator.Current as ITreeItem;
				if(ti!=null)
				{
				CollectTreeItems(ti,ref treeItems);
					if(ConfigurationController.WindowManager.ChannelList != null)
					{
						ISystemConfigurationComponent comp = ConfigurationController.SystemConfiguration.GetComponent( ComponentType.Hardware );
						// if hardware not available channels can't be available 
						if (comp.TreeRoots != null && comp.TreeRoots.Count > 0 )
						{
							ConfigurationController.WindowManager.ChannelList.ShowChannels(treeItems);
						}
					}
				}
				else if (ConfigurationController.WindowManager.ChannelList != null)
				{ 
					ConfigurationController.WindowManager.ChannelList.ShowChannels(new object[0]);  // Reset the Channel list
				}
			}	
		}
		/// <summary> Collects a tree node and all of its sub nodes </summary>
		/// <param name="treeItem">tree node.</param>
		/// <param name="treeItems">object array.</param>
		private void CollectTreeItems(ITreeItem treeItem, ref object[] treeItems)
		{
			try {
				Array.Resize<object>(ref treeItems, treeItems.Length+1);		// reserve a place for the new parameter object
				treeItems.SetValue(treeItem, treeItems.Length-1);
			}
			catch
			{}
			try
			{
				if (treeItem != null)
				{
					if (treeItem.SubTreeItems != null)
					{	
						foreach ( ITreeItem subTreeItem in treeItem.SubTreeItems)
						{
							CollectTreeItems(subTreeItem, ref treeItems);
						}
					}
				}
			}
			catch
			{}
		}
    }
}
