/*
 * Creates, tracks and tears down the tool windows of the configuration application, and saves and
 * restores their layout. The fixed browsers and the channel list are built on request from the
 * native frame through CreateBrowserView and CreateChannelList and kept in fields. Working areas
 * and configuration tree views can be opened many times, so each lives in a list and gets a
 * numeric suffix that tells copies of the same content apart. Every created view is hosted in a
 * frame window made by WindowFactory and reparented with SetParent. Each view reports its
 * activation back through NativeParentFrameOfViewActivated, which keeps m_topWnd current.
 * Serialize writes the open windows under one "Wws" element, and DeSerialize rebuilds them through
 * the same creation methods and then reapplies each saved window placement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Runtime.InteropServices;
using System.Diagnostics;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures;

using torneTec.ConfigurationDesk.ConfigurationManagerViews.ChannelList;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.Common.TreeView;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using DevExpress.XtraEditors.Repository;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.Test;
using torneTec.ConfigurationDesk.HCSAccess.ChangeData;
using torneTec.Hcs.HwSystem.HWApplication.Export;
using torneTec.Hcs.HwSystem.Export;
using torneTec.Hcs.ApplicationFrame.CoreApplicationManagement.Export;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews 
{
	/// <summary>
	/// Summary description for DsWindowManager.
	/// </summary>
	/// Main task: provide all subwindows as well as the topwindow
	[ComVisible(false)]
	public class DsWindowManager : IDsWindowCreator, ISerialize
	{
	
		//private variables
		private DsConfigurationController configController;			//reference to the application controller
	

		// Working Views
		private DSBaseTableWindow deviceBrowser;				        // device browser subwindow
		/// <summary>
		/// All five browser fields are filled by CreateBrowserView, depending on the view id the
		/// native side asks for; the list below is filled by CreateChannelList.
		/// </summary>
		private DSBaseTableWindow modelBrowser;				        // model browser subwindow
		private DSBaseTableWindow functionBrowser;			        // function browser subwindow
		private DSBaseTableWindow hwresourceBrowser;			        // hw resource browser subwindow
		private DsChannelList channelList;				        // acquisition subwindow
		/// <summary>
		/// Working view manager browser; creating, activating and deleting working areas all call
		/// it to update icons and the active working area, so it must exist before those calls.
		/// </summary>
		private DSBaseTableWindow workingViews;							// working views browser subwindow
	
		// GlobalWorkingViewData
		private IDsWindowFactory wndFactory;
		/// <summary>
		/// Both the factory and the controller are assigned from outside through the properties
		/// below; Dispose releases both as COM objects.
		/// </summary>
		private IDsWindowController wndController;

		/// <summary>
		/// Open working areas; a new area's window counter is derived from the last entry here with
		/// the same Name.
		/// </summary>
		private List<DSMDIGraphicalView> workingAreaList;				// working area list
													
		/// <summary>
		/// Open configuration tree views; CreateCnfTreeView derives its counter from entries with
		/// the same TableName, and ShowCnfTreeView reuses the last of them.
		/// </summary>
		private List<DSBaseTableWindow> cfgTreeList;				        // configuration tree list 

		/// <summary>
		/// Maps each arrangement to a number that is used as the sort key when working area titles
		/// and names are built from several arrangements.
		/// </summary>
		private ExtendedDictionary<IArrangement, int> workingViewTable;			// local workingview table containing *.cdx5 files
        /// <summary>
        /// Most recently created or activated view; it is reset before deserialization and set
        /// again by the creation methods.
        /// </summary>
        private BaseWindow m_topWnd;                                   // the top window

		/// <summary>
		/// Windows added through AddDummyWindow, keyed by the frame handle the factory returned for
		/// them.
		/// </summary>
		private Dictionary<IntPtr, DsDummyWindow> dummyList = new Dictionary<IntPtr, DsDummyWindow>();

        /// <summary>
        /// Converter function for channel names in the dd tree view to trim the chanel name for a proper display.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object ConvertHierarchyElement(object obj)
        {
            // Unwraps a ToStringWrapper so that the tree works with the wrapped value; any other
            // object, null included, is returned unchanged.
            ToStringWrapper<object> tostr = obj as ToStringWrapper<object> ;
            if (tostr == null)
                return obj;
            return tostr.Value;
        }


        /// <summary>
        /// Every tree built here uses the same setup: identity comparison of nodes, unwrapping of
        /// hierarchy elements, and editor items looked up by property type.
        /// </summary>
        public static TreeView<object> CreateTreeView()
        {
            // Uses the identity comparer, so two nodes count as equal only when they are the same
            // object, not when they merely compare equal.
            TreeView<object> t = new TreeView<object>(EqualityComparerCreator.IdentityEqualityComparer);
            t.HierarchyElementConverterFunctor = new Functor<object, object>(ConvertHierarchyElement);
            ExtendedDictionary<IType, RepositoryItem> repositoryItemDictionary = new ExtendedDictionary<IType, RepositoryItem>();
            // Any type not yet in the dictionary is sent to CalculateRepositoryItem.
            repositoryItemDictionary.SetDefaultFunction(new Functor<IType, RepositoryItem>(DsWindowManager.CalculateRepositoryItem));
            // With this switched on, a computed editor item is kept for its type rather than
            // computed again on each lookup.
            repositoryItemDictionary.CacheCaculatedValue = true;
            // The tree asks the dictionary's Apply for each type, so every lookup goes through the
            // default function set above.
            t.RepositoryItem = repositoryItemDictionary.Apply;
            return t;
        }

        /// <summary>
        /// Checks the channel type first, then the channel request type, and falls back to the
        /// generic item, passing false together with the type.
        /// </summary>
        public static RepositoryItem CalculateRepositoryItem(IType type)
        {
            torneTec.ConfigurationDesk.HCSAccess.Property.ChannelIType chType = type as torneTec.ConfigurationDesk.HCSAccess.Property.ChannelIType;
            if (chType != null)
                return ConfigurationTreeView.ChannelRepositoryItem.Create(chType);
            torneTec.ConfigurationDesk.HCSAccess.Property.ChannelRequestIType chReqType = type as torneTec.ConfigurationDesk.HCSAccess.Property.ChannelRequestIType;
            if (chReqType != null)
                return ConfigurationTreeView.ChannelRequestRepositoryItem.Create(chReqType);
			return TreeViewBase.CalculateDefaultRepositoryItem(new Pair<IType, bool>(type, false));
        }

        // contructor
		public DsWindowManager(DsConfigurationController configController)
		{
			// Only the three collections are created here; the browsers, the channel list, the
			// factory and the controller are all set later.
			this.configController = configController;

			workingViewTable = new ExtendedDictionary<IArrangement, int>();
			workingAreaList = new List<DSMDIGraphicalView>();
			cfgTreeList = new List<DSBaseTableWindow>();
            // Registers this instance with the Serializer under the Windows section, which is how
            // Serialize and DeSerialize below come to be called.
            Serializer.AddClient(SerializeSections.Windows, this);
		}

		public IDsWindowController WindowController
		{
			get {return wndController;}
			set {wndController = value;}
		}

		public IDsWindowFactory WindowFactory
		{
			get {return wndFactory;}
			set {wndFactory = value;}
		}
	
		public DsConfigurationController ConfigurationController
		{
			get {return configController;}
		}

        #region working view getters

        public DSBaseTableWindow DeviceBrowser
		{
			get {return deviceBrowser;}
		}
	
		public DSBaseTableWindow ModelBrowser
		{
			get {return modelBrowser;}
		}
	
		public DSBaseTableWindow FunctionBrowser
		{
			get {return functionBrowser;}
		}
	
		public DSBaseTableWindow HWResourceBrowser
		{
			get {return hwresourceBrowser;}
		}
		
		public DsChannelList ChannelList
		{
			get {return channelList;}
		}
		#endregion

		public List<DSMDIGraphicalView> WorkingAreaList
		{
			get {return workingAreaList;}
		}

        public List<DSBaseTableWindow> CfgTreeList
        {
            get { return cfgTreeList; }
        }

		/// <summary>
		/// The setter replaces the table as a whole; titles and name lookups built later use
		/// whatever table is current.
		/// </summary>
		public ExtendedDictionary<IArrangement, int> WorkingViewTable
		{
			get {return workingViewTable;}
			set {workingViewTable = value;}
		}

		public DSBaseTableWindow WorkingViews
		{
			get {return workingViews;}
		}

        //active top window object(mdi or native)
        public BaseWindow TopWindow
        {
            set
            {
                m_topWnd = value;
            }
            get
            {
                return m_topWnd;
            }
        }

		//virtual constructors
		public static DSBaseTableWindow CreateTableWindow(int iD, DsConfigurationController con)
		{
			// These static helpers only wrap the constructors, so that every window is built in
			// one place.
			return new DSBaseTableWindow(iD, con);
		}

		//virtual constructors
		public static DSBaseTableWindow CreateTableWindow(int iD, DsConfigurationController con, string TableTitle, string Componentname)
		{
			return new DSBaseTableWindow(iD, con, TableTitle, Componentname);
		}

        //virtual constructors
        public static DSMDIGraphicalView CreateGraphicalView(int iD, DsConfigurationController con, IEnumerable<object> workingViews)
		{
			return new DSMDIGraphicalView(iD, con, workingViews);
		}

		// dispose
		public void Dispose()
		{
			// A failing step skips every step after it. Only the two COM exception types are
			// caught; both are reported through the message wrapper with a localized text
			// appended.
			try
			{
				// The factory and the controller are released before any subwindow is disposed.
				DsConfigurationController.ReleaseComObject(WindowFactory);
				DsConfigurationController.ReleaseComObject(WindowController);
				
				//dispose subWindows
				if(this.ChannelList != null)
				{
					// Each subwindow is disposed and then its field is cleared, so the getters
					// return null afterwards.
					this.ChannelList.Dispose();
					this.channelList = null;
				}
				if(DeviceBrowser != null)
				{
					DeviceBrowser.Dispose();
					this.deviceBrowser = null;
				}

				if(ModelBrowser != null)
				{
					ModelBrowser.Dispose();
					this.modelBrowser = null;
				}

				if(FunctionBrowser != null)
				{
					FunctionBrowser.Dispose();
					this.functionBrowser = null;
				}
			
				if(HWResourceBrowser != null)
				{
					HWResourceBrowser.Dispose();
					this.hwresourceBrowser = null;
				}

				if(WorkingViews != null)
				{
					WorkingViews.Dispose();
					this.workingViews = null;
				}

				// The collections are only dropped here; the windows they hold are not disposed by
				// this method.
				this.workingViewTable = null;
				this.workingAreaList = null;
				this.cfgTreeList = null;
			
				this.m_topWnd = null;   
			}
			catch (System.Runtime.InteropServices.InvalidComObjectException e)
			{
				ExceptionError exception = new ExceptionError(e.Message + Properties.Resources.ResourceManager.GetString("ComReleaseExc", ConfigurationController.Language));
				ConfigurationController.messageWrapper.Submit(exception);
			}
			catch (System.Runtime.InteropServices.COMException e)
			{
				ExceptionError exception = new ExceptionError(e.Message + Properties.Resources.ResourceManager.GetString("ComReleaseExc", ConfigurationController.Language));
				ConfigurationController.messageWrapper.Submit(exception);
			}
		}
		
		/// <summary>
		/// Creates a new working area and eveything needed for it.
		/// </summary>
		/// <param name="workingViews">Array containing the Databases of all workingviews selected. Needed to create the new working area.</param>
		/// <returns>the new working area, or null if it could not be created.</returns>
        public DSMDIGraphicalView CreateWorkingArea(IEnumerable<object> workingViews)
		{
            // Starts as the ordinary working area id and switches to the global working view id
            // further down when the first arrangement is the global working view.
            int windowID = (int)WND_PURPOSE.WorkingArea;
            try
            {
                IEnumerable<object> activeWorkingViews = null;
                // Only the first element of workingViews is kept. If workingViews is empty,
                // activeWorkingViews stays null, and the title step below then throws while
                // enumerating it; the catch turns that into a reported error and a null result.
                using (IEnumerator<object> e = workingViews.GetEnumerator())
                {
                    if (e.MoveNext())
                        activeWorkingViews = new List<object>{ e.Current };
                }
                string newWATitle = "";
                DSMDIGraphicalView newWA = CreateGraphicalView((int)WND_PURPOSE.WorkingArea, ConfigurationController, activeWorkingViews);
                // The context menu is wired first, and then the schematic is given the same view
                // controller as the area.
                newWA.ViewController.ContextMenuFunctor = ConfigurationController.ContextMenuProvider.ProvideMDIGraphicalViewContextMenu;
                newWA.ColumnSchematic.ViewController = newWA.ViewController;
                // Link functions are only set up for an area that is not a combined working area.
                if (newWA.CombineWorkingArea == false)
                {
                    newWA.InitializeLinkFunctions();
                }

                //init the attribute types.
                SimpleProperty<int, string>.CreateWithDictionary().SetGetterFunction((int i) =>
                {
                    // Column index 0, 1 and 2 map to the device, function and model header texts;
                    // any other index gives null. The image getter below uses the same mapping.
                    switch (i)
                    {
                        case 0:
                            return Properties.Resources.ColumnSchematicDeviceColumnHeader;
                        case 1:
                            return Properties.Resources.ColumnSchematicFunctionColumnHeader;
                        case 2:
                            return Properties.Resources.ColumnSchematicModelColumnHeader;
                    }
                    return null;
                });
                SimpleProperty<int, Image>.CreateWithDictionary().SetGetterFunction((int i) =>
                {
                    switch (i)
                    {
                        case 0:
                            return Properties.Resources.Image_Device;
                        case 1:
                            return Properties.Resources.Image_Function;
                        case 2:
                            return Properties.Resources.Image_Model;
                    }
                    return null;
                });


                string newWAName;
                // The new area is not yet in WorkingAreaList at this point, so the counter lookup
                // inside CreateWorkingAreaTitle can't match the area itself. The name that comes
                // back has no counter, and later lookups by name rely on that.
                newWATitle = CreateWorkingAreaTitle(activeWorkingViews, newWA, out newWAName, true);
                newWA.Name = newWAName;
                newWA.Title = newWATitle;
                IntPtr hWnd;
                // Checks the same first arrangement again to choose the frame purpose passed to
                // the factory.
                using(IEnumerator<object> e = activeWorkingViews.GetEnumerator())
                if (e.MoveNext())
                {
                    IArrangement arrangement = e.Current as IArrangement;
                    if(arrangement != null && arrangement.Name == HCSAccess.DataModelAccess.DataModel.GlobalWorkingViewName) 
                        windowID = (int)WND_PURPOSE.GlobalWorkingView;
                }

                // The factory creates the native frame and returns its handle. The view is then
                // reparented into that frame, and the handle is kept as ParentHandle for later
                // activation and placement calls.
                WindowFactory.Create((IntPtr)windowID, newWATitle, newWA, out hWnd);
                NativeMethods.SetParent(newWA.Handle, hWnd);
                newWA.ParentHandle = hWnd;
                // The area is added only after the frame exists, so a failure above leaves the
                // list unchanged.
                WorkingAreaList.Add(newWA);

                //the preferences set of the working view, else the one for new working views
                WorkingViewPreferencesManager preferences = WorkingViewPreferencesManager.ManagerInstance;
                // Applies the preferences stored for the area's working view, or the default set
                // for new working views when none are stored.
                preferences.UpdateGraphicalWindowPreferences(newWA, preferences.GetPreferencesForArrangement(newWA.UsedWorkingView));

                //subscribe function to the window event
                newWA.NativeParentFrameActivated += new EventHandler<EventArgs>(NativeParentFrameOfViewActivated);
               
                //disable other window
                WorkingViews.UpdateWorkingViewIcons(newWA.UsedWorkingView, true);
				// Marks the new area's working view as active in the manager and makes the area
				// the top window, the same state an activation would produce.
				WorkingViews.SetActiveWorkingArea(newWA.UsedWorkingView);
                m_topWnd = newWA;

                return newWA;
            }
            catch (Exception e)
            {
                // Any failure is reported with the localized prefix and the exception message, and
                // the method returns null.
                ExceptionError exception = new ExceptionError(Properties.Resources.ResourceManager.GetString("CreateWorkingAreaExc", ConfigurationController.Language) + e.Message);
                ConfigurationController.messageWrapper.Submit(exception);
            }
            
			return null;
		}

		//handler for the windows delegate NativeParentFrameOfViewActivated
		public void NativeParentFrameOfViewActivated(object sender, EventArgs e)
		{
            // Every view hooked to this handler must be a BaseWindow, because the cast throws for
            // any other sender.
            m_topWnd = (BaseWindow)sender;
            // Skipped while serialization runs; DeSerialize syncs the working view manager once,
            // after all windows are restored.
            if (!configController.SerializeInProgress)
            {
                // A table or tree view has no working view, so the manager is told there is no
                // active working area.
                if (sender is DSMDIGraphicalView)
                {
                    WorkingViews.SetActiveWorkingArea((sender as DSMDIGraphicalView).UsedWorkingView);
                }
                else
                {
					WorkingViews.SetActiveWorkingArea(null);
                }
            }
		}

		//creates the title of a working area
		public string CreateWorkingAreaTitle(IEnumerable<object> selectedWorkingViews, DSMDIGraphicalView workingArea, out string workingAreaName, bool newWindow)
		{
			string workingAreaTitle = "";

            // The SortedList orders the hierarchical names by their WorkingViewTable number. Two
            // arrangements with the same number make Add throw.
            SortedList sortedList = new SortedList();
			// Every element must be an IArrangement, otherwise the foreach cast throws.
			foreach (IArrangement obj in selectedWorkingViews)
			{
				string viewString = obj.GetHierarchicalName();
				sortedList.Add(WorkingViewTable[obj], viewString);
			}

			// Joins the sorted names with " + ". For example, arrangement A numbered 2 and
			// arrangement B numbered 1 give "B + A".
			foreach (string name in sortedList.GetValueList())
			{
				if(workingAreaTitle == "")
				{
					workingAreaTitle += name ;
				}
				else
				{
					workingAreaTitle += " + " + name;
				}
			}

			// save the WA-name without the hierarchical Hierarchy name for creating a unique new WA-frameTitle
			workingAreaName = workingAreaTitle;

            // When a new window is being titled, the counter is raised by the counter of the last
            // open area with the same name.
            if (newWindow)
            {
                //set the windowCounter of the new workingarea to the highest present Counter + 1, 
                //so the next new workingarea of this composition got a unique name
                this.workingAreaList.FindLast(wAM => 
                {
                    // The predicate changes the new area's counter and then stops the search at
                    // the first match from the end. For example, a new counter of 1 and an
                    // existing "B + A" area with counter 2 give a counter of 3.
                    if (wAM.Name == workingAreaTitle)
                    {
                        workingArea.WindowCounter += wAM.WindowCounter;  //windowCounter start with 1
                        return true;
                    }
                    return false;
                });
            }
            
			// The counter suffix tells apart windows that show the same arrangements, e.g. "B +
			// A:3".
			workingAreaTitle =  workingAreaTitle + ":" + workingArea.WindowCounter.ToString();
			// A star is appended when more than one arrangement is combined, e.g. "B + A:3 *".
			if (sortedList.Count > 1)
			{
				workingAreaTitle +=  " *";
			}
			return workingAreaTitle;
		}

		//delete a workingarea
		public void DeleteWorkingArea(DSMDIGraphicalView wAM)
		{
			//unsubscribe function to the window event
			wAM.NativeParentFrameActivated -= new EventHandler<EventArgs>(NativeParentFrameOfViewActivated);

			//update the working views
			WorkingViews.UpdateWorkingViewIcons(wAM.UsedWorkingView, false);
			// The area leaves the list before it is disposed, so later name lookups and counter
			// lookups no longer see it.
			WorkingAreaList.Remove(wAM);
			wAM.Dispose();
		}

		// shows a new cnfigurationtreeview
		public DSBaseTableWindow ShowCnfTreeView(string name, string browser)
		{
			// Views are matched by TableName, so this reuses an existing view for the same name
			// rather than opening a second one.
			DSBaseTableWindow cnfTreeView = null;

			cnfTreeView = ConfigurationController.WindowManager.CfgTreeList.FindLast(cTVM => 
			{
				if (name == cTVM.TableName)
					return true;

				return false;
			});

			// An existing view is brought to the front and switched to the requested browser
			// hierarchy; only when no view matches is a new one created.
			if (cnfTreeView != null)
			{
				// If a view already exists with the given schematic view, we activate that one.
				ConfigurationController.WindowManager.WindowController.BringToForeGround(cnfTreeView.ParentHandle);
				// We give it the new browser as well (in case it was set to something else)
				cnfTreeView.SetHierarchy(browser);
			}
			else
			{
				// Otherwise, we can create it.
				cnfTreeView = CreateCnfTreeView(name, browser);
			}
			return cnfTreeView;
		}


		//create a new cnfigurationtreeview
		public DSBaseTableWindow CreateCnfTreeView(string name, string browser)
		{
			DSBaseTableWindow confTreeView = null;
			string tempName = name;

			// Both the title and the browser name are passed to the table window.
			confTreeView = CreateTableWindow((int)WND_PURPOSE.TableView, ConfigurationController, name, browser);
			
			// set the controller callbacks
			confTreeView.ViewController.ContextMenuFunctor = ConfigurationController.ContextMenuProvider.ProvideMDITableViewContextMenu;
			// The tree shares the window's view, key and drag-drop controllers, so input on the
			// tree reaches the window's handlers.
			confTreeView.TreeView.ViewController = confTreeView.ViewController;
			confTreeView.TreeView.ViewControllerKey = confTreeView.KeyController;
			confTreeView.TreeView.ViewControllerDragDrop = confTreeView.DragDropController;

			// Same counter scheme as for working areas: the new view is not yet in the list, and
			// its counter grows by that of the last view with the same TableName.
			ConfigurationController.WindowManager.CfgTreeList.FindLast(cTVM => 
				{
					if (confTreeView.TableName == cTVM.TableName)
					{
						confTreeView.WindowCounter += cTVM.WindowCounter;
						return true;
					}
					return false;
				});

			// The frame title is the name plus the counter, e.g. "Tree:2"; the view's TableName
			// keeps the plain name for later lookups.
			tempName = tempName + ":" + confTreeView.WindowCounter.ToString();

			IntPtr hWnd;
            // Creates the native frame and then reparents the view into it, the same pattern as
            // for working areas.
            ConfigurationController.WindowManager.WindowFactory.Create((IntPtr)WND_PURPOSE.TableView, tempName, confTreeView, out hWnd);
			NativeMethods.SetParent(confTreeView.Handle, hWnd);
			confTreeView.ParentHandle = hWnd;

			//subscribe function to the window event
			confTreeView.NativeParentFrameActivated += new EventHandler<EventArgs>(ConfigurationController.WindowManager.NativeParentFrameOfViewActivated);

			ConfigurationController.WindowManager.CfgTreeList.Add(confTreeView);

			// A tree view has no working view, so the manager shows no active working area, and
			// the new view becomes the top window.
			ConfigurationController.WindowManager.WorkingViews.SetActiveWorkingArea(null);

			ConfigurationController.WindowManager.TopWindow = confTreeView;

			return confTreeView;
		}

		//delete a cnfigurationtreeview
		public void DeleteCnfTreeView(DSBaseTableWindow cTVM)
		{
			//unsubscribe function to the window event
			cTVM.NativeParentFrameActivated -= new EventHandler<EventArgs>(NativeParentFrameOfViewActivated);
			// The view leaves the list before it is disposed, so ShowCnfTreeView and the counter
			// lookup no longer find it.
			CfgTreeList.Remove(cTVM);
			cTVM.Dispose();
		}

        // show or create workingarea
        public void BringWorkingAreaToFront(IEnumerable<object> selectedWorkingViews)
        {

            // Builds the same counter-free name as CreateWorkingAreaTitle, so that an open area
            // for these arrangements can be found by Name.
            string newWAName = "";

            //find now the workingarea if it already exist
            if (selectedWorkingViews == null)
                return;
            DSMDIGraphicalView currentWorkingArea = null;

            //get the number of the schematic views for new sorting
			SortedList sortedList = new SortedList();
			// Returns without doing anything if any element is not an IArrangement or has a null
			// table entry.
			foreach (object obj in selectedWorkingViews)
			{
                IArrangement arrangement = obj as IArrangement;
                if (arrangement == null)
                    return;
			    object oWVNo = WorkingViewTable[arrangement];
				if (oWVNo == null)
					return;

                string viewString = arrangement.GetHierarchicalName();
                sortedList.Add(oWVNo, viewString);
			}

			// Joins the names in table-number order with " + ", the same format as the titles.
			foreach (string name in sortedList.GetValueList())
			{
				if (newWAName == "")
				{
					newWAName += name;
				}
				else
				{
					newWAName += " + " + name;
				}
			}

            // Finds the last open area whose name matches exactly; if none matches,
            // CreateWorkingArea is called, and it keeps only the first of the selected views.
            currentWorkingArea = WorkingAreaList.FindLast(wAM =>
            {
                if (wAM.Name == newWAName)
                    return true;

                return false;
            });

            if (currentWorkingArea != null)
            {
                WindowController.BringToForeGround(currentWorkingArea.ParentHandle);
            }
            else
            {
                // create a new one
                CreateWorkingArea(selectedWorkingViews);
            }
        }

		/// <summary>
		/// Called from the native side for each browser purpose. The window is created, stored in
		/// the field for that id, reparented into the given frame, and handed back as both event
		/// sink and handle.
		/// </summary>
		public void CreateBrowserView(int ViewId, IntPtr Parent, out IDsWindowEvents WindowEvents, out IntPtr Handle)
		{
			DSBaseTableWindow bw = CreateTableWindow(ViewId, ConfigurationController);
			// An id not listed here still gets a window that is parented and returned, but no
			// field keeps it.
			switch (ViewId)
			{
				case (int)WND_PURPOSE.DeviceBrowser:
					deviceBrowser = bw;
					break;
				case (int)WND_PURPOSE.FunctionBrowser:
					functionBrowser = bw;
					break;
				case (int)WND_PURPOSE.HWResouceBrowser:
					hwresourceBrowser = bw;
					break;
				case (int)WND_PURPOSE.ModelBrowser:
					modelBrowser = bw;
					break;
				case (int)WND_PURPOSE.WorkingViewManager:
					workingViews = bw;
					break;             	                    
			}

            NativeMethods.SetParent(bw.Handle, Parent);				// Attach delegated view to MDI-Frame
            bw.ParentHandle = Parent;
			
            WindowEvents = bw;
			Handle = bw.Handle;
		}
	
		public void CreateChannelList(IntPtr Parent, out IDsWindowEvents WindowEvents, out IntPtr Handle)
		{
			// The out values are set first, so they are defined before the channel list is
			// created.
			WindowEvents = null;
			Handle = IntPtr.Zero;
			// Replaces any earlier channel list in the field without disposing it.
			channelList = new DsChannelList(this.ConfigurationController);
			
            NativeMethods.SetParent(ChannelList.Handle, Parent);

			WindowEvents = ChannelList;
			Handle = ChannelList.Handle;
			channelList.ParentHandle = Parent;
		}
		
        // This method allows to add a dummy window into the floating window horde. 
		// Can be called by Packages to see if they'd like to be placed there
		public void AddDummyWindow(string strTitle) 
		{
			// The dummy window is hosted with the working area purpose and is only recorded in
			// dummyList, not in WorkingAreaList.
			DsDummyWindow testWindow = new DsDummyWindow(this.ConfigurationController);
			IntPtr hWnd;
			this.WindowFactory.Create((IntPtr)WND_PURPOSE.WorkingArea, strTitle, testWindow, out hWnd);
			testWindow.Parent = hWnd;
			
			// Dictionary.Add throws if the factory returns a handle that is already a key.
			this.dummyList.Add(hWnd, testWindow);
		}

		// Removes a dummy window from the list of all dummy windows
		public bool RemoveDummyWindow(IntPtr wndHandle) 
		{
			bool success = false;
			try 
			{
				// Returns false when the handle is not in the list; any exception is written to
				// the trace and also gives false.
				success = (this.dummyList.Remove(wndHandle));
			}
			catch (Exception ex) 
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}
			return success;
		}
        /// <summary>
        /// Writes all the window data to the Serializer
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(XmlWriter writer)
        {
            // XML and invalid-operation errors are reported through the message wrapper and then
            // swallowed, so the caller never sees them.
            try
            {
                if (writer != null)
                {
					// The short element and attribute names written here are the same ones
					// DeSerializeWindows reads back.
					writer.WriteStartElement("Wws");

                    //acquisition view
                    if (this.ConfigurationController.ApplicationType == (int)DsConfigurationController.AppType.PSSC && this.channelList != null)
                    {
                        // Only PSSC applications write the channel list: one "Cst" element with
                        // VNe set to "ChannelList", and the list's own data inside it.
                        writer.WriteStartElement("Cst");
                        writer.WriteStartAttribute("VNe");
                        writer.WriteValue("ChannelList");
                        writer.WriteEndAttribute();

                        this.channelList.Serialize(writer);
                        writer.WriteEndElement();
                    }
                    else if (this.ConfigurationController.ApplicationType == (int)DsConfigurationController.AppType.HIL)
                    {
                        //cfgtreewindows
                        if (this.CfgTreeList != null && this.CfgTreeList.Count > 0)
                        {
                            // For HIL applications every configuration tree view is written first
                            // and then every working area, each writing its own element.
                            foreach (DSBaseTableWindow cfgT in this.CfgTreeList)
                            {
                                cfgT.Serialize(writer);
                            }
                        }

                        //MDIWorkingareas
                        if (this.WorkingAreaList != null && this.WorkingAreaList.Count > 0)
                        {
                            foreach (DSMDIGraphicalView wArea in this.WorkingAreaList)
                            {
                                wArea.Serialize(writer);
                            }
                        }
                    }
					// Closes "Wws"; nothing is written when writer is null.
					writer.WriteEndElement(); //!WND
				}
            }
            catch (System.Xml.XmlException)
            {
                CustomSerializationXmlError exception = new CustomSerializationXmlError();
                ConfigurationController.messageWrapper.Submit(exception);
                return;
            }
            catch (System.InvalidOperationException)
            {
                CustomSerializationError exception = new CustomSerializationError(SerializeSections.Windows.ToString());
                ConfigurationController.messageWrapper.Submit(exception);
                return;
            }
			return;
        }

        /// <summary>
        /// Reads all the window data from the Serializer
        /// </summary>
        /// <param name="reader"></param>
        public void DeSerialize(XmlReader reader)
        {
            //Shoud be set by CreateGraphical- and CreateCnfTreeView
            this.m_topWnd = null;

            // A null reader leaves m_topWnd cleared and restores nothing.
            if (reader != null)
            {
                try
                {
                    // Only the "Wws" subtree is passed on, so reading can't run past the window
                    // section.
                    if (reader.ReadToDescendant("Wws"))
                    {
                        // The subtree reader is closed after use, which moves the outer reader
                        // past the "Wws" element.
                        XmlReader windowstree = reader.ReadSubtree();
                        DeSerializeWindows(windowstree);
                        windowstree.Close();

                        // Only in HIL applications, and only when a restored window became top, is
                        // the working view manager synced: with that area's working view, or with
                        // none for a tree view.
                        if (this.m_topWnd != null && this.ConfigurationController.ApplicationType == (int)DsConfigurationController.AppType.HIL)
                        {
                            DSMDIGraphicalView wArea = this.m_topWnd as DSMDIGraphicalView;
                            if (this.workingViews != null)
                            {
                                if (wArea != null)
                                {
									this.WorkingViews.SetActiveWorkingArea(wArea.UsedWorkingView);
                                }
                                else
                                {
									this.WorkingViews.SetActiveWorkingArea(null);
                                }
                            }
                        }
                    }
                }
                catch (System.Xml.XmlException)
                {
                    CustomDeserializationXmlError exception = new CustomDeserializationXmlError();
                    ConfigurationController.messageWrapper.Submit(exception);
                    return;
                }
                catch (System.InvalidOperationException)
                {
                    CustomDeserializationError exception = new CustomDeserializationError(SerializeSections.Windows.ToString());
                    ConfigurationController.messageWrapper.Submit(exception);
                    return;
                }
            }
            return;
        }

        private void DeSerializeWindows(XmlReader reader)
        {
			//read window
			string viewName = "";
			// browserName and the placement survive from one element to the next, so an attribute
			// missing on a later element keeps the earlier value.
			string browserName = "";
			// channelWindow keeps the one window whose placement is applied after all others.
			BaseWindow activeWindow = null;
			BaseWindow channelWindow = null;
			string readName = "";

			// Set by the "Lew" attribute of any element and forced on for "Cst". It marks the next
			// created window as the one to place last.
			bool activatedChannelWindow = false;
			//showmode via tagWINDOWPLACEMENT
			NativeMethods.tagWINDOWPLACEMENT placement = new NativeMethods.tagWINDOWPLACEMENT();
			// The length of the structure. Must be set before calling GetWindowPlacement or SetWindowPlacement; 
			placement.length = (uint)Marshal.SizeOf(placement);
			// The deferred placement gets its own copy of the struct, since placement is
			// overwritten while the following elements are read.
			NativeMethods.tagWINDOWPLACEMENT channelPlacement = new NativeMethods.tagWINDOWPLACEMENT();
			channelPlacement.length = (uint)Marshal.SizeOf(channelPlacement);

			// A do-while loop, so the node the reader starts on is examined before the first Read.
			do
			{
				// Only start elements are examined; elements with other names fall through to
				// default and are skipped.
				if(reader.NodeType == XmlNodeType.Element)
				{
					readName = reader.Name;
					switch(readName)
					{
						case "Tew":		//config tree
						case "Wea":		//schematic view
						case "Cst":		//variable view
                            // Each attribute overwrites only its own field, so a missing attribute
                            // keeps the value from the previous element.
                            if (reader.MoveToAttribute("VNe")) //view name, (focusloact name
                            {
                                viewName = reader.ReadContentAsString();
                            }
                            if (reader.MoveToAttribute("Fgs"))//window flags
                            {
                                placement.flags = (uint)reader.ReadContentAsInt();
                            }
                            if (reader.MoveToAttribute("Smd"))//show mode
                            {
                                placement.showCmd = (uint)reader.ReadContentAsInt();
                            }
                            if (reader.MoveToAttribute("Pmix"))
                            {
                                placement.ptMinPosition.X = reader.ReadContentAsInt();
                            }
                            if (reader.MoveToAttribute("Pmiy"))
                            {
                                placement.ptMinPosition.Y = reader.ReadContentAsInt();
                            }
                            if (reader.MoveToAttribute("Pmax"))
                            {
                                placement.ptMaxPosition.X = reader.ReadContentAsInt();
                            }
                            if (reader.MoveToAttribute("Pmay"))
                            {
                                placement.ptMaxPosition.Y = reader.ReadContentAsInt();
                            }
                            if (reader.MoveToAttribute("Rft"))
                            {
                                placement.rcNormalPosition.left = reader.ReadContentAsInt();
                            }
                            if (reader.MoveToAttribute("Rop"))
                            {
                                placement.rcNormalPosition.top = reader.ReadContentAsInt();
                            }
                            if (reader.MoveToAttribute("Rht"))
                            {
                                placement.rcNormalPosition.right = reader.ReadContentAsInt();
                            }
                            if (reader.MoveToAttribute("Rom"))
                            {
                                placement.rcNormalPosition.bottom = reader.ReadContentAsInt();
                            }
                            if (reader.MoveToAttribute("Lew"))//isActive
                            {
                                activatedChannelWindow = reader.ReadContentAsBoolean();
                            }
							// These three values are read and then discarded.
							if (reader.MoveToAttribute("VisHs"))//hierarchy element of the active element
                            {
                                reader.ReadContentAsString();
                            }
							if (reader.MoveToAttribute("VisZm")) //zoomfit
                            {
                                reader.ReadContentAsString();
                            }
							if (reader.MoveToAttribute("VisAs"))//selected Elements (arraysize)
                            {
                                reader.ReadContentAsString();
                            }
                        
						
							//create windows
							if (readName == "Tew")
							{
								//first attribut from config tree window is specific
								if (reader.MoveToAttribute("Hhy"))
								{
									// The browser hierarchy is read only for configuration tree
									// elements.
									browserName = reader.ReadContentAsString(); 
								}
						
								// The tree view is rebuilt through the normal creation path, which
								// also adds it to CfgTreeList and sets the top window.
								activeWindow = CreateCnfTreeView(viewName, browserName);
							}
							else if(readName == "Wea")
							{
								//create (Schematic) working area

								// find schematic view
								activeWindow = null;
								IArrangement activeArrangement = null;
								// Returns the first arrangement whose hierarchical name equals the
								// stored name or starts it followed by " + ". For example, "X + Y"
								// matches arrangement "X", and only that arrangement is reopened.
								ICollection<IArrangement> listOfSchematics = ConfigurationController.SystemConfiguration.GetArrangements(); 
                                if (listOfSchematics != null)
                                {
                                    foreach (IArrangement obj in listOfSchematics)
                                    {
                                        string hierarchicalName = obj.GetHierarchicalName();
                                        if (viewName == hierarchicalName || viewName.StartsWith(hierarchicalName + " + "))
                                        {
                                            activeArrangement = obj;
                                            break;
                                        }
                                    }

                                    if(activeArrangement != null)
                                    {
                                        // Wraps the single arrangement as an object sequence for
                                        // CreateWorkingArea, which also sets the area's title and
                                        // the top window.
                                        IEnumerable<object> activeSchematicViews = torneTec.Common.Foundation.BasicDataStructures.Enumerable.WrapTypelessEnumerable<object>.Create(new List<IArrangement> { activeArrangement });
                                        activeWindow = CreateWorkingArea(activeSchematicViews);
                                    }
                                }
							}
							else if(readName == "Cst")
							{
								//set acquisition view
								activeWindow = channelList;
								// If channelList is null, nothing is placed for this element, and
								// the flag stays set for the next window created.
								activatedChannelWindow = true;
							}
							//recall window position after creation
							if (activeWindow != null)
							{
								//channelview is not active, set its windowstate
								if(activatedChannelWindow == true)
								{
									// The marked window becomes top, and a copy of its placement
									// is kept for later. Clearing the flag means the following
									// windows are placed at once.
									channelWindow = activeWindow;
									this.m_topWnd = activeWindow;
                                    channelPlacement = placement;
									activatedChannelWindow = false;
								}
								else
								{
									// Every other window gets its placement right away, in
									// document order.
									SetWindowPlacement(activeWindow, placement);
								}
							}
							break;
						default:
							break;
					}
				}
					
			}while(reader.Read());

			//showmode of channelview is important
			if(channelWindow != null && SetWindowPlacement(channelWindow, channelPlacement) == true)
			{
				// Only after the deferred placement succeeds is the frame that holds the channel
				// window's host brought to the top.
				IntPtr MDIWindow = NativeMethods.GetParent(channelWindow.ParentHandle);
				if (MDIWindow != IntPtr.Zero)
				{
					NativeMethods.BringWindowToTop(MDIWindow);
				}
				// For the channel list only, the listed show modes are replaced with show command
				// 3 on the frame, whatever show mode was saved.
				if(channelWindow == this.channelList)
				{
					if(channelPlacement.showCmd == 0u || channelPlacement.showCmd == 2u
						|| channelPlacement.showCmd == 7u || channelPlacement.showCmd == 6u)
					{
                        NativeMethods.ShowWindow(MDIWindow, 3);
					}
				}
			}
        }


		/// <summary>
		/// Placement goes to the parent of the view's host window, not to the view itself; returns
		/// false when there is no window or that parent is missing.
		/// </summary>
		private bool SetWindowPlacement(BaseWindow window, NativeMethods.tagWINDOWPLACEMENT placement)
		{
			if(window != null)
			{
				IntPtr hWnd = NativeMethods.GetParent(window.ParentHandle);
				if(hWnd != IntPtr.Zero)
				{
					// Passes the struct by reference, which the native call needs; its length
					// field was set when the struct was created.
					return NativeMethods.SetWindowPlacement(hWnd, ref placement);
				}
			}
			return false;
		}
	}
}
