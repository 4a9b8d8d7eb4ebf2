/*
 * Builds the context menus for the configuration views and registers the handlers that add menu
 * items when menu definitions are read from XML. The public Provide* methods look up a named tree
 * view data object in DataModel and let it build the strip. InitializeInterpreterMenuFunctors
 * binds XML functor names to the private Add* helpers. Those helpers read the menu and the
 * selection from the interpreter and append GeneralMenuItem entries through MenuHelper.
 * InitContextMenuFunctors hands SystemConfigurationChangerMenuItems delegates for resources,
 * application type and window state. All of this reads the controller held in m_cfgController, and
 * the constructor sets it before either registration step runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraTreeList;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.Foundation.GUIDataStructures.Menus;
using torneTec.Common.PropertyConfiguration;
using torneTec.Common.TreeView;

using torneTec.Hcs.ApplicationFrame.CoreApplicationManagement.Export;

using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.ConfigurationDesk.HCSAccess.XMLInterpreter;
using torneTec.ConfigurationDesk.HCSAccess.ChangeData;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
   public partial class ContextMenuProvider
   {
      /// <summary>
      /// Controller behind every menu decision: language, application type, window manager and
      /// system configuration. The lambdas registered below read this field each time they run
      /// rather than copying it, so replacing it through ConfigurationController also changes what
      /// already-registered functors see.
      /// </summary>
      DsConfigurationController m_cfgController = null;

      /// <summary>
      /// Stores the controller before registering functors, because the registered lambdas read
      /// m_cfgController when they are invoked.
      /// </summary>
      public ContextMenuProvider(DsConfigurationController con)
      {
         m_cfgController = con;
         InitializeInterpreterMenuFunctors();
         InitContextMenuFunctors();        
      }

      public DsConfigurationController ConfigurationController
      {
         get { return m_cfgController; }
         set { m_cfgController = value; }
      }

      #region ContextMenuProvider for the TreeViewData objects
      /// <summary>
      /// Returns an empty strip when treeViewDataName is null or DataModel has no tree view data
      /// under that name. Otherwise it returns whatever that object's ContextMenu builds for the
      /// sender and event arguments, unchanged.
      /// </summary>
      public ContextMenuStrip ProvideContextMenuFromTreeViewData(object sender, ViewControllerEventArgs eA, string treeViewDataName)
      {
         ContextMenuStrip cM = new ContextMenuStrip();
         if (treeViewDataName != null)
         {
            ITreeViewData tvd = DataModel.TreeViewData(treeViewDataName);
            if (tvd != null)
            {
               cM = tvd.ContextMenu(sender, eA);
            }
         }
         return cM;
      }

      public ContextMenuStrip ProvideDeviceViewContextMenu(object sender, ViewControllerEventArgs eA)
      {
         // The named Provide* wrappers differ only in the fixed tree view data name they pass on.
         return ProvideContextMenuFromTreeViewData(sender, eA, "DeviceView");
      }

      public ContextMenuStrip ProvideFunctionViewContextMenu(object sender, ViewControllerEventArgs eA)
      {
         return ProvideContextMenuFromTreeViewData(sender, eA, "FunctionView");
      }

      public ContextMenuStrip ProvideModelViewContextMenu(object sender, ViewControllerEventArgs eA)
      {
          return ProvideContextMenuFromTreeViewData(sender, eA, "ModelView");
      }

      public ContextMenuStrip ProvideHWResourceViewContextMenu(object sender, ViewControllerEventArgs eA)
      {
         return ProvideContextMenuFromTreeViewData(sender, eA, "HWResourceView");
      }

      public ContextMenuStrip ProvideWVManagerViewContextMenu(object sender, ViewControllerEventArgs eA)
      {
         return ProvideContextMenuFromTreeViewData(sender, eA, "WVManagerView");
      }
      #endregion

      #region ContextMenuProvider within the interpreter functors
      /// <summary>
      /// Unlike the other providers, this one returns null rather than an empty strip when the top
      /// window is not a DSMDIGraphicalView.
      /// </summary>
      public ContextMenuStrip ProvideMDIGraphicalViewContextMenu(Object sender, torneTec.Common.Foundation.GUIInterfaces.ViewControllerEventArgs eA)
      {
         DSMDIGraphicalView topView = m_cfgController.WindowManager.TopWindow as DSMDIGraphicalView;
         if (topView == null)
            return null;

         return ProvideContextMenuFromTreeViewData(sender, eA, "MDIGraphicalView");
      }
      #endregion

      #region property menu helpers (tools, in search of a better place)
      /// <summary>
      /// Adds a properties entry whose click configures the selected object. The entry is enabled
      /// only for a single selection in state Configured. It is left out entirely when the
      /// selection is empty or an examined item reports IncorrectProperties.
      /// </summary>
      public void PropertiesMenuItem(object menu, string dynEnv, Functor<IEnumerable<object>> items)
      {
         // The functor is called once, and the resulting sequence is enumerated again here, in the
         // state loop and in the click handler.
         IEnumerable<object> selectedItems = items();

         // The key combines a fixed prefix with dynEnv; for example, dynEnv "Tree" gives
         // "torneTec.ConfigurationDesk.PropertiesMenuItem.Tree".
         string name = "torneTec.ConfigurationDesk.PropertiesMenuItem." + dynEnv;
         GeneralMenuItem controlMenu = new GeneralMenuItem("ShowConfigureDialog", name, dynEnv);
         controlMenu.Name = "dsShowConfigureDialog";
         controlMenu.AccessibleName = controlMenu.Name;
         controlMenu.AccessibleDescription = "ShowConfigureDialog";
         controlMenu.Click += new EventHandler(
            delegate(Object o, EventArgs a)
            {
               // Only the first non-null object is passed to ConfiguratorFunctor; any later
               // objects are ignored.
               foreach (object obj in selectedItems)
               {
                  if ( obj != null )
                  {
                     SystemConfigurationChangerMenuItems.ConfiguratorFunctor(obj);
                     break; // Atm only 1 select possible
                  }
               }
            }
         );
         controlMenu.Enabled = false;
         controlMenu.Image = Resources.PropertiesMenuIcon;
         // A fresh enumerator is used only to test for emptiness. An empty selection skips the
         // whole block, so no item is added.
         if (selectedItems.GetEnumerator().MoveNext())
         {
            int itemCount = 0;
            controlMenu.Enabled = true;
            bool itemIsConfigurable = false;
            bool itemHasPropertyProblems = false;
            // At most two items are examined. The first must be Configured to avoid the early
            // exit, and a second item always disables the entry because itemCount is then 1.
            // Example: one Configured item leaves the entry enabled; two Configured items disable
            // it.
            foreach (Object item in selectedItems)
            {
               ConfigureState state = m_cfgController.PropertyConfigurator.GetConfigureState(item);
               switch (state)
               {
                  case ConfigureState.Configured:
                     itemIsConfigurable = true;
                     break;
                  case ConfigureState.NoProperties:
                     itemIsConfigurable = false;
                     break;
                  case ConfigureState.IncorrectProperties:
                     itemIsConfigurable = false;
                     itemHasPropertyProblems = true;
                     break;
                  // NotReadyForConfiguration changes neither flag, so itemIsConfigurable keeps its
                  // earlier value. For a first item that value is false, which disables the entry.
                  case ConfigureState.NotReadyForConfiguration:
                     break;
               }
               // The switch runs before this test, so a second item in state IncorrectProperties
               // still sets itemHasPropertyProblems and keeps the entry out of the menu.
               if ((itemIsConfigurable == false) || (itemCount > 0))
               {
                  controlMenu.Enabled = false;
                  break;
               }
               itemCount++;
            }
            if (!itemHasPropertyProblems)
            {
               MenuHelper.AddMenuItem(menu, controlMenu);
            }
         }
      }
      #endregion

      #region interpreter menu
      /// <summary>
      /// Registers a delegate that, for each Interpreter it receives, maps XML functor names to the
      /// Add* helpers below. Each lambda captures that interpreter so the helper can read menu,
      /// sender and selection from it.
      /// </summary>
      void InitializeInterpreterMenuFunctors()
      {
         Interpreter.AddInterpreterInitializer(
             delegate(Interpreter interp)
             {
                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "AppearancesSubMenu", new Functor<XmlNode, object>((node) => { return AddAppearancesSubMenuItem(node, interp); })
                );

                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "ShowInTableMenuItems", new Functor<XmlNode, object>((node) => { return AddShowInTableMenuItems(node, interp); })
                );

                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "StoreIntoNewWorkingViewMenuItem", new Functor<XmlNode, object>((node) => { return AddStoreIntoNewWorkingViewMenuItem(node, interp); })
                );

                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "ShowMenuItem", new Functor<XmlNode, object>((node) => { return AddShowMenuItem(node, interp); })
                );
                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "ShowInNewWindowMenuItem", new Functor<XmlNode, object>((node) => { return AddShowInNewWindowMenuItem(node, interp); })
                );

                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "RenameWorkingViewMenuItem", new Functor<XmlNode, object>((node) => { return AddRenameWorkingViewMenuItem(node, interp); })
                );

                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "ItemSubMenuItems", new Functor<XmlNode, object>((node) => { return AddItemSubMenuItems(node, interp); })
                );

                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "PasteIntoWorkingViewMenuItem", new Functor<XmlNode, object>((node) => { return AddPasteIntoWorkingViewMenuItem(node, interp); })
                );

                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "ConnectedItemsMenuItem", new Functor<XmlNode, object>((node) => { return AddConnectedItemsMenuItem(node, interp); })
                );

                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "CreateLinkMenuItem", new Functor<XmlNode, object>((node) => { return AddCreateLinkMenuItem(node, interp); })
                );

                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "RestorePortsMenuItem", new Functor<XmlNode, object>((node) => { return AddRestorePortsMenuItem(node, interp); })
                );

                interp.SimpleInterpreter.AddInterpreterFunctor(
                    "ExtendSignalChainSubMenu", new Functor<XmlNode, object>((node) => { return AddExtendSignalChainSubMenu(node, interp); })
                );

                // Unlike the menu functors, this entry returns a tree view initializer built from
                // the node's attributes.
                interp.SimpleInterpreter.AddInterpreterFunctor(
                   "SimpleInitializeTreeViewFunctor", new Functor<XmlNode, object>((node) => { return SimpleInitializeTreeViewFunctor(node, interp); })
                );
             }
         );
      }
      #endregion

      #region dynamic part of the system configuration context sensitive menus
      /// <summary>
      /// Supplies SystemConfigurationChangerMenuItems with delegates for localized strings, model
      /// commands, application type, the top working area and configuration state. Each delegate
      /// reaches the controller through m_cfgController when it is called.
      /// </summary>
      void InitContextMenuFunctors()
      {
         // Resource lookups use the controller's current Language at call time, so a language
         // change affects later menus.
         SystemConfigurationChangerMenuItems.ResourceStringFunctor =
             new Functor<string, string>((text) => { return Resources.ResourceManager.GetString(text, m_cfgController.Language); });

         SystemConfigurationChangerMenuItems.AnalyzeModelMenuFunctor =
             new VoidFunctor(
                 () => 
                 { 
                     m_cfgController.ConfigurationObserver.AnalyzeModel(); 
                 }
             );

         SystemConfigurationChangerMenuItems.OpenCmdMenuFunctor =
             new VoidFunctor(
                 () => { m_cfgController.ConfigurationObserver.OpenModelCommandDlg(); }
             );

         SystemConfigurationChangerMenuItems.PsscApplicationFunctor =
             new Functor<bool>(
                 () => { return m_cfgController.ApplicationType == (int)DsConfigurationController.AppType.PSSC; }
             );

         SystemConfigurationChangerMenuItems.HilApplicationFunctor =
             new Functor<bool>(
                 () => { return m_cfgController.ApplicationType == (int)DsConfigurationController.AppType.HIL; }
             );

         SystemConfigurationChangerMenuItems.SetPropertyMenuIconFunctor =
             new VoidFunctor<GeneralMenuItem>( (gMI) =>  gMI.Image = Resources.PropertiesMenuIcon );

         // Returns false when the top window is not a graphical view; otherwise it returns that
         // view's CombineWorkingArea flag.
         SystemConfigurationChangerMenuItems.ViewCombineWorkingAreaFunctor =
            new Functor<bool>(() =>
            {
               DSMDIGraphicalView wa = m_cfgController.WindowManager.TopWindow as DSMDIGraphicalView;
               if (wa == null)
                  return false;

               return wa.CombineWorkingArea;
            });

         // Checks for a null ConfigurationObserver first, so the cable harness query is only made
         // on an existing observer.
         SystemConfigurationChangerMenuItems.ExtCableHarnessFunctor =
             new Functor<bool>(
                 () => { return ((m_cfgController.ConfigurationObserver!=null) && (m_cfgController.ConfigurationObserver.HasApplicationAnCableHarness)); }
             );

         SystemConfigurationChangerMenuItems.ConfigurationExistFunctor =
             new Functor<bool>(
                 () => { return (m_cfgController.ConfigurationSet); }
             );

      }
      #endregion

      #region Helper functions for the context menu provider.
      /// <summary>
      /// Appends a "Visualize" drop-down entry and returns the same menu object the interpreter
      /// supplied.
      /// </summary>
      object AddAppearancesSubMenuItem(XmlNode node, Interpreter interp)
      {
         object menu = interp.GetMenu(node);
         Object sender = interp.GetSender();

          GeneralMenuItem dropDownMenu = new GeneralMenuItem("Visualize", "WorkingAreaController.ContextMenu", "WorkingAreaController.ContextMenu");
         dropDownMenu.Name = "dsVisualize";
         dropDownMenu.AccessibleName = dropDownMenu.Name;
         dropDownMenu.AccessibleDescription = "VisualizeLayoutHighlight";
         dropDownMenu.DropDownItemsFunctor += 
            (GeneralMenuItem menuItem) => 
            {  
                return; 
            };
         MenuHelper.AddMenuItem(menu, dropDownMenu);
         return menu;
      }

      /// <summary>
      /// Builds the "open in table" entries for the node's BrowserName attribute, which defaults to
      /// "Default". PSSC applications get no entries. The selection is read once here, so clicks
      /// later act on the objects selected when the menu was built.
      /// </summary>
      object AddShowInTableMenuItems(XmlNode node, Interpreter interp)
      {
         object menu = interp.GetMenu(node);
         if (m_cfgController.ApplicationType == (int)DsConfigurationController.AppType.PSSC)
         {
            return menu;
         }
         string dynEnv = interp.GetDynEnv(node, "AddShowInTableMenuItems");
         string browserName = interp.SimpleInterpreter.GetStringAttribute(node, "BrowserName", "Default");
         AddShowInTableMenuItems(menu, dynEnv, browserName, interp.GetReadSelectionFunctor1(node)());

         return menu;
      }

      /// <summary>
      /// Picks the target browser and adds a pair of entries for each target: one opens the current
      /// window, the other opens a new window. The function browser gets two pairs, for its
      /// physical and model interfaces; every other browser gets one pair.
      /// </summary>
      void AddShowInTableMenuItems(object menu, string env, string browser, IEnumerable<object> objectsToShow)
      {
         string fbName = Resources.ResourceManager.GetString("FunctionBrowserName", m_cfgController.Language);
         // The comparison is against the localized function browser name, so the match depends on
         // the controller's current language.
         if (browser.CompareTo(fbName) == 0)
         {
            // The leading space separates the suffix from the browser name. For example, browser
            // "B" with display name "P" yields the target "B P".
            string fbPhys = " " + Resources.ResourceManager.GetString("FunctionPhysicalInterfaceDisplayName", m_cfgController.Language);
            string fbModel = " " + Resources.ResourceManager.GetString("FunctionModelInterfaceDisplayName", m_cfgController.Language);
            AddShowInTableMenuItem(menu, env, "Open Physical Interface", browser + fbPhys, objectsToShow, false);
            AddShowInTableMenuItem(menu, env, "Open Physical Interface in new Window", browser + fbPhys, objectsToShow, true);
            AddShowInTableMenuItem(menu, env, "Open Model Interface", browser + fbModel, objectsToShow, false);
            AddShowInTableMenuItem(menu, env, "Open Model Interface in new Window", browser + fbModel, objectsToShow, true);
         }
         else
         {
            string realBrowser;
            if (browser == "WorkingAreaController")
            {
               // For this browser the objects must be an IReadSet<object>, since the cast throws
               // otherwise. An empty set adds no entries.
               IReadSet<object> iset = (IReadSet<object>)objectsToShow;
               if (iset.Count == 0)
                  return;
               // Passed by ref, so objectsToShow may be replaced by the collection the chosen tree
               // view data should show. A null name means no suitable view was found, and no
               // entries are added.
               realBrowser = DataModel.GetAdequateTreeViewDataName(ref objectsToShow, iset, m_cfgController.SystemConfiguration);
               if (realBrowser == null)
                  return;
            }
            else
            {
               realBrowser = browser;
               string wvResourceName = Resources.ResourceManager.GetString("WorkingViewBrowserName", m_cfgController.Language);
               // Any browser other than the working view browser is opened as its topology view,
               // named as the browser plus a space plus the localized topology display name.
               if (browser.CompareTo(wvResourceName) != 0)
               {
                  realBrowser += " ";
                  realBrowser += Resources.ResourceManager.GetString("TopologyDisplayName", m_cfgController.Language);
               }
            }

            AddShowInTableMenuItem(menu, env, "Open", realBrowser, objectsToShow, false);
            AddShowInTableMenuItem(menu, env, "Open in new Window", realBrowser, objectsToShow, true);
         }
      }

      /// <summary>
      /// Adds one entry that opens the tree view named by browser and reveals objectsToShow in it.
      /// The name and accessibility strings are "ds" followed by the text, for example "dsOpen in
      /// new Window".
      /// </summary>
      public void AddShowInTableMenuItem(object menu, string dynenv, string text, string browser, IEnumerable<object> objectsToShow, bool newWindow)
      {
         GeneralMenuItem gMI = new GeneralMenuItem(text, "ConfigurationManager.WindowManager", dynenv );
         gMI.Name = "ds" + text;
         gMI.AccessibleName = gMI.Name;
         gMI.AccessibleDescription = gMI.Name;

         gMI.Click += new EventHandler(
             (o, a) =>
             {
                // Use extra window for topology selection
                string title = Resources.ResourceManager.GetString("ManageComponentTableWindowCaption", m_cfgController.Language);
                // CreateCnfTreeView is used when newWindow is true and ShowCnfTreeView otherwise.
                // Either call may return null, in which case no nodes are revealed.
                DSBaseTableWindow w = null;
                if (newWindow)
                {
                   w = m_cfgController.WindowManager.CreateCnfTreeView(title, browser);
                }
                else
                {
                   w = m_cfgController.WindowManager.ShowCnfTreeView(title, browser);
                }
                if (w != null)
                {
                   // objectsToShow and browser are the values captured when the menu was built,
                   // not the selection at click time.
                   torneTec.Common.TreeView.Algorithms.MakeNodesVisible(w.TreeView, objectsToShow, true, null );
                }
             });
         MenuHelper.AddMenuItem(menu, gMI);
      }

      /// <summary>
      /// Returns the interpreter's menu without adding entries.
      /// </summary>
      object AddItemSubMenuItems(XmlNode node, Interpreter interp)
      {
         Object menu = interp.GetMenu(node);
         Object sender = interp.GetSender();

         return menu;
      }

      /// <summary>
      /// Adds the paste entry only when the top window is a graphical view. Its working view is
      /// read once here and passed as a value.
      /// </summary>
      object AddPasteIntoWorkingViewMenuItem(XmlNode node, Interpreter interp)
      {
         Object menu = interp.GetMenu(node);
         DSMDIGraphicalView TopView = m_cfgController.WindowManager.TopWindow as DSMDIGraphicalView;
         if (TopView == null)
         {
            return menu;
         }

         SystemConfigurationChangerMenuItems.AddPasteIntoWorkingViewMenuItem(menu, "WorkingAreaController.ContextMenu", TopView.UsedWorkingView, m_cfgController.SystemConfiguration);
         return menu;
      }
      /// <summary>
      /// The node's AddOrigins attribute, default false, is passed on as useOrigins. The selection
      /// is taken from the interpreter when the menu is built.
      /// </summary>
      object AddExtendSignalChainSubMenu(XmlNode node, Interpreter interp)
      {
         object menu = interp.GetMenu(node);

         DSMDIGraphicalView TopView = m_cfgController.WindowManager.TopWindow as DSMDIGraphicalView;
         if (TopView == null) 
            return menu;

         bool useOrigins = interp.SimpleInterpreter.GetBoolAttribute(node, "AddOrigins", false);
         SystemConfigurationChangerMenuItems.AddExtendSignalChainSubMenu(
            menu, "AddExtendSignalChainSubMenu", interp.GetReadSelection(node), TopView.UsedWorkingView, m_cfgController.SystemConfiguration, useOrigins);
         return menu;
      }
      /// <summary>
      /// The working view and configuration are passed as functors, so they are read when invoked.
      /// The functor for the objects returns null.
      /// </summary>
      object AddConnectedItemsMenuItem(XmlNode node, Interpreter interp)
      {
         object menu = interp.GetMenu(node);
         DSMDIGraphicalView TopView = m_cfgController.WindowManager.TopWindow as DSMDIGraphicalView;
         if (TopView == null)
            return menu;

         SystemConfigurationChangerMenuItems.AddConnectedItemsMenuItem(menu, "WorkingAreaController.ContextMenu", new Functor<torneTec.HostCoreServer.SystemConfiguration.IArrangement>(()=>TopView.UsedWorkingView), new Functor<IEnumerable<object>>(()=>null), new Functor<ISystemConfiguration>(()=>m_cfgController.SystemConfiguration));
         return menu;
      }

      /// <summary>
      /// Same top window precondition as the other working area helpers. The configuration,
      /// arrangement and a selection functor returning null are passed as delegates.
      /// </summary>
      object AddCreateLinkMenuItem(XmlNode node, Interpreter interp)
      {
         object menu = interp.GetMenu(node);
         DSMDIGraphicalView TopView = m_cfgController.WindowManager.TopWindow as DSMDIGraphicalView;
         if (TopView == null)
            return menu;

         SystemConfigurationChangerMenuItems.AddCreateLinkMenuItem(menu, "WorkingAreaController.ContextMenu", new Functor<ISystemConfiguration>(() => m_cfgController.SystemConfiguration), new Functor<IArrangement>(() => TopView.UsedWorkingView), new Functor<IReadSet<object>>(()=>null));
         return menu;
      }

      /// <summary>
      /// Passes the working view lazily through a functor that reads TopView.UsedWorkingView on
      /// each call. The objects functor returns null.
      /// </summary>
      object AddRestorePortsMenuItem(XmlNode node, Interpreter interp)
      {
         object menu = interp.GetMenu(node);
         DSMDIGraphicalView TopView = m_cfgController.WindowManager.TopWindow as DSMDIGraphicalView;
         if (TopView == null)
            return menu;

         SystemConfigurationChangerMenuItems.AddRestorePortsMenuItem(menu, "WorkingAreaController.ContextMenu", new Functor<IArrangement>(() => TopView.UsedWorkingView), new Functor<IEnumerable<object>>(() => null), new Functor<ISystemConfiguration>(() => m_cfgController.SystemConfiguration));
         return menu;
      }

      /// <summary>
      /// The entry appears only when the top window is a graphical view with CombineWorkingArea
      /// set; in any other case the menu is returned unchanged.
      /// </summary>
      object AddStoreIntoNewWorkingViewMenuItem(XmlNode node, Interpreter interp)
      {
         object menu = interp.GetMenu(node);
         string ctxController = "WorkingAreaController.ContextMenu";
         DSMDIGraphicalView topView = m_cfgController.WindowManager.TopWindow as DSMDIGraphicalView;
         if (topView == null)
            return menu;

         if ( ! topView.CombineWorkingArea )
            return menu;

         // The label is the localized "Store_into_new_WorkingView" string. The name and
         // accessibility strings keep the untranslated key.
         GeneralMenuItem gMI = new GeneralMenuItem(Resources.ResourceManager.GetString("Store_into_new_WorkingView", m_cfgController.Language), "WorkingAreaController.AddStoreIntoNewWorkingViewMenuItem", ctxController);
         gMI.Name = "dsStore_into_new_WorkingView";
         gMI.AccessibleName = gMI.Name;
         gMI.AccessibleDescription = "Store_into_new_WorkingView";
         MenuHelper.AddMenuItem(menu, gMI);
         return menu;
      }

      /// <summary>
      /// Adds a show entry only when a configuration exists and exactly one object is selected, and
      /// that object is an IArrangement.
      /// </summary>
      object AddShowMenuItem(XmlNode node, Interpreter interp)
      {
         object menu = interp.GetMenu(node);
         IReadSet<object> selectedWorkingViews = interp.GetReadSelection(node);
         if (m_cfgController.SystemConfiguration.ConfigurationExists && selectedWorkingViews.Count == 1)
         {
            IEnumerator<object> iter = selectedWorkingViews.GetEnumerator();
            // With Count equal to 1 this reads the single element. Any element that is not an
            // IArrangement leaves the menu unchanged.
            if (iter.MoveNext())
            {
               if (!(iter.Current is torneTec.HostCoreServer.SystemConfiguration.IArrangement))
                  return menu;
            }

            string ctxController = "WorkingViewController";
            GeneralMenuItem gMI = new GeneralMenuItem("ShowWorkingView", "WorkingViewController", ctxController);
            gMI.Name = "dsShowWorkingView";
            gMI.AccessibleName = gMI.Name;
            gMI.AccessibleDescription = "ShowWorkingView";

            // The click passes the selection set captured at build time to
            // BringWorkingAreaToFront.
            gMI.Click += new EventHandler( (o,e) => m_cfgController.WindowManager.BringWorkingAreaToFront(selectedWorkingViews));
            MenuHelper.AddMenuItem(menu, gMI);

         }
         return menu;
      }

      /// <summary>
      /// Same checks as AddShowMenuItem: an existing configuration and exactly one IArrangement
      /// selected. The click opens that selection in a new working area instead of raising an
      /// existing one.
      /// </summary>
      object AddShowInNewWindowMenuItem(XmlNode node, Interpreter interp)
      {
         object menu = interp.GetMenu(node);
         IReadSet<object> selectedWorkingViews = interp.GetReadSelection(node);
         if (m_cfgController.SystemConfiguration.ConfigurationExists && selectedWorkingViews.Count == 1)
         {
            IEnumerator<object> iter = selectedWorkingViews.GetEnumerator();
            if (iter.MoveNext())
            {  
               if (!(iter.Current is torneTec.HostCoreServer.SystemConfiguration.IArrangement))
                  return menu;
            }

            string ctxController = "WorkingViewController";
            GeneralMenuItem gMI = new GeneralMenuItem("WorkingViewOpenInNewWindow", "WorkingViewController", ctxController);
            gMI.Name = "dsWorkingViewOpenInNewWindow";
            gMI.AccessibleName = gMI.Name;
            gMI.AccessibleDescription = "WorkingViewOpenInNewWindow";

            gMI.Click += new EventHandler( (o,e) => m_cfgController.WindowManager.CreateWorkingArea(selectedWorkingViews));
            MenuHelper.AddMenuItem(menu, gMI);

         }
         return menu;
      }

      /// <summary>
      /// Returns false and leaves visibility at Always when the attribute is missing. When it is
      /// present the method returns true, "Auto" and "Never" map to their values, and any other
      /// string, including "Always", gives Always. The match is case sensitive.
      /// </summary>
      bool GetScrollVisibility(XmlNode node, Interpreter interp, string attrName, out ScrollVisibility visibility)
      {
         visibility = ScrollVisibility.Always;

         string strValue;
         if (!interp.SimpleInterpreter.HasAttribute(node, attrName, out strValue))
         {
            return false;
         }
         switch (strValue)
         {
            case "Auto": visibility = ScrollVisibility.Auto; break;
            case "Never": visibility = ScrollVisibility.Never; break;
         }

         return true;
      }

      /// <summary>
      /// Reads the AutoWidth and scroll visibility attributes once, while the node is interpreted.
      /// It returns a functor that later applies only the settings whose attributes were present.
      /// </summary>
      object SimpleInitializeTreeViewFunctor(XmlNode node, Interpreter interp)
      {
         ScrollVisibility horizontal;
         ScrollVisibility vertical;

         bool setAutoWidth = false;
         bool autoWidthValue = false;
         string tmp;
         string autoWidthAttr = "AutoWidth";
         // HasAttribute only tests presence; the value is then parsed as a bool, with false as the
         // default.
         if (interp.SimpleInterpreter.HasAttribute(node, autoWidthAttr, out tmp))
         {
            setAutoWidth = true;
            autoWidthValue = interp.SimpleInterpreter.GetBoolAttribute(node, autoWidthAttr, false);
         }


         bool setHorizontal = GetScrollVisibility(node, interp, "HorizontalScrollVisibility", out horizontal);
         bool setVertical = GetScrollVisibility(node, interp, "VerticalScrollVisibility", out vertical);

         return new VoidFunctor<object>(
            (obj) =>
            {
               // Objects that are not a TreeView<object> are ignored. For a match, the
               // implementation is cast directly to a DevExpress TreeList, and that cast throws if
               // it is another type.
               TreeView<object> tv = obj as TreeView<object>;
               if (tv == null)
                  return;
               TreeList tl = (TreeList)tv.TreeViewImplementation;

               // Only attributes found in the node are applied; missing ones leave the control's
               // current setting untouched.
               if (setAutoWidth)
               {
                  tl.OptionsView.AutoWidth = autoWidthValue;
               }
               if (setHorizontal)
               {
                  tl.HorzScrollVisibility = horizontal;

               }
               if (setVertical)
               {
                  tl.VertScrollVisibility = vertical;

               }
            }
            );
      }

      #endregion

   }
}
