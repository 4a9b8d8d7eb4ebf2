/*
 * Builds named menu actions for the graphical working view and registers them with the
 * controller's command provider. CreateAction makes a SimpleAction, InitAction attaches a test and
 * a handler chosen by the action's name, and the action is inserted only when InitAction returns
 * true. Names not matched here are passed on to ChangeDataActions.InitAction. Every test and
 * handler reads the controller's top window at the moment it runs, so the actions act on whichever
 * graphical view is on top at that time. All handlers but one re-run their own test first and do
 * nothing when it fails.
 */
using System;
using torneTec.ConfigurationDesk.ConfigureCommands;
using torneTec.Common.Foundation.BasicDataStructures.Action;
using torneTec.Common.ColumnSchematic;
using torneTec.XDeskFrameLib2;
using torneTec.ConfigurationDesk.HCSAccess.ChangeData;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// Creates and initializes necessary actions for this plugin.
    /// </summary>
    public class ActionFactory
    {
        /// <summary>
        /// Supplies the command provider that receives the actions, the window manager whose top
        /// window every test reads, and the application type.
        /// </summary>
        private DsConfigurationController m_Controller;

        public ActionFactory(DsConfigurationController con)
        {
            m_Controller = con;
        }

        /// <summary>
        /// The second SimpleAction argument is built from the name, so "ZoomIn" gives
        /// "WorkingAreaController.AddZoomInMenuItems". When InitAction returns false the action is
        /// dropped and not inserted.
        /// </summary>
        public void CreateAction(string ActName, CmdID ActionID)
        {
            SimpleAction Action = new SimpleAction(ActName,"WorkingAreaController.Add" + ActName + "MenuItems");
            if(InitAction(Action))
                m_Controller.CmnCmdProvider.InsertAction(Action, ActionID);
        }
        /// <summary>
        /// Works like the other overload but inserts the action without a command ID.
        /// </summary>
        public void CreateAction(string ActName)
        {
            SimpleAction Action = new SimpleAction(ActName, "WorkingAreaController.Add" + ActName + "MenuItems");
            if (InitAction(Action))
                m_Controller.CmnCmdProvider.InsertAction(Action);
        }

        /// <summary>
        /// Sets OpMakesSenseFunctor (whether the operation applies now) and DoOpFunctor (the
        /// operation) according to Action.Name, then returns whether the action should be inserted.
        /// The handlers capture the Action variable, so each one calls whatever test is stored on
        /// that action when it runs.
        /// </summary>
        private bool InitAction(SimpleAction Action)
        {
            bool actionFound = false;
            switch (Action.Name)
            {
                case "FitToHeight":
                    Action.OpMakesSenseFunctor = delegate(string a) { return IsGraphicalWndActive(); };
                    Action.DoOpFunctor = delegate(string a) 
                    {
                        // Re-checking the test stops the handler from acting if it is invoked
                        // while the test is false. The handler's return value is always null.
                        if (Action.OpMakesSenseFunctor(String.Empty))
                        {
                            // The as-cast yields null for any top window that is not a graphical
                            // view.
                            DSMDIGraphicalView activeGraphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            if (activeGraphView != null) activeGraphView.ColumnSchematic.FitToLengthNow();
                        }
                        return null;
                    };
                    actionFound = true;
                    break;

                case "FitToWidth":
                    // This test is false while fit-to-width mode is on.
                    Action.OpMakesSenseFunctor = delegate(string a) { return IsGraphicalWndActive() && !IsFitToWidthModeActive(); };
                    Action.DoOpFunctor = delegate(string a)
                    {
                        if (Action.OpMakesSenseFunctor(String.Empty))
                        {
                            DSMDIGraphicalView activeGraphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            if (activeGraphView != null) activeGraphView.ColumnSchematic.FitToWindowNow();
                        }
                        return null;
                    };
                    actionFound = true;
                    break;

                case "ZoomIn":
                    Action.OpMakesSenseFunctor = delegate(string a)
                    {
                        if (IsGraphicalWndActive())
                        {
                            DSMDIGraphicalView graphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            if (graphView != null && graphView.ColumnSchematic != null)
                            {
                                // Zoom in applies only while LengthScale is below 2.0.
                                return 2.0f > graphView.ColumnSchematic.LengthScale;
                            }
                        }
                        return false;
                    };
                    Action.DoOpFunctor = delegate(string a)
                    {
                        if (Action.OpMakesSenseFunctor(String.Empty))
                        {
                            DSMDIGraphicalView graphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            // ColumnSchematic needs no null check here because the test just
                            // required it. Each step multiplies by 1.2, so the limit can be passed
                            // once: 1.8 becomes 2.16, after which the test is false and zooming in
                            // stops.
                            if (graphView != null && 2.0f >= graphView.ColumnSchematic.LengthScale)
                            {
                                graphView.ColumnSchematic.LengthScale *= 1.2f;
                                // WidthScale follows the zoom only when fit-to-width mode is off
                                // and WidthScale is at most 2.0. Otherwise only the length
                                // changes.
                                if (!IsFitToWidthModeActive() && 2.0f >= graphView.ColumnSchematic.WidthScale)
                                {
                                    graphView.ColumnSchematic.WidthScale *= 1.2f;
                                }
                            }
                        }
                        return null;
                    };
                    actionFound = true;
                    break;

                case "ZoomOut":
                    Action.OpMakesSenseFunctor = delegate(string a)
                    {
                        if (IsGraphicalWndActive())
                        {
                            DSMDIGraphicalView graphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            if (graphView != null && graphView.ColumnSchematic != null)
                            {
                                // Zoom out applies only while LengthScale is above 0.25.
                                return 0.25f < graphView.ColumnSchematic.LengthScale;
                            }
                        }
                        return false;
                    };
                    Action.DoOpFunctor = delegate(string a)
                    {
                        if (Action.OpMakesSenseFunctor(String.Empty))
                        {
                            DSMDIGraphicalView graphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            if (graphView != null && 0.25f <= graphView.ColumnSchematic.LengthScale)
                            {
                                // This mirrors zoom in. 0.28 becomes about 0.233, which fails the
                                // strict test above, so no further zoom out is allowed.
                                graphView.ColumnSchematic.LengthScale /= 1.2f;
                                // WidthScale shrinks along with the length only when fit-to-width
                                // mode is off and WidthScale is at least 0.25.
                                if (!IsFitToWidthModeActive() && 0.25f <= graphView.ColumnSchematic.WidthScale)
                                {
                                    graphView.ColumnSchematic.WidthScale /= 1.2f;
                                }
                            }
                        }
                        return null;
                    };
                    actionFound = true;
                    break;

                case "StrongAlignBlocksMode":
                    Action.OpMakesSenseFunctor = delegate(string a)
                    {
                        // Each layout-mode test is false when its mode is already the schematic's
                        // BlockLayoutMode, so the current mode cannot be chosen again.
                        return IsGraphicalWndActive() && !IsLayoutModeActive(LayoutMode.StrongAlignBlocksMode);
                    };
                    Action.DoOpFunctor = delegate(string a)
                    {
                        if (Action.OpMakesSenseFunctor(String.Empty))
                        {
                            DSMDIGraphicalView graphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            if (graphView != null)
                            {
                                graphView.ColumnSchematic.BlockLayoutMode = LayoutMode.StrongAlignBlocksMode;
                            }
                        }
                        return null;
                    };
                    actionFound = true;
                    break;

                case "PushBlocksUpMode":
                    Action.OpMakesSenseFunctor = delegate(string a)
                    {
                        return IsGraphicalWndActive() && !IsLayoutModeActive(LayoutMode.PushBlocksUpMode);
                    };
                    Action.DoOpFunctor = delegate(string a)
                    {
                        if (Action.OpMakesSenseFunctor(String.Empty))
                        {
                            DSMDIGraphicalView graphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            if (graphView != null)
                            {
                                graphView.ColumnSchematic.BlockLayoutMode = LayoutMode.PushBlocksUpMode;
                            }
                        }
                        return null;
                    };
                    actionFound = true;
                    break;

                case "AlignBlocksMode":
                    Action.OpMakesSenseFunctor = delegate(string a)
                    {
                        return IsGraphicalWndActive() && !IsLayoutModeActive(LayoutMode.AlignBlocksMode);
                    };
                    Action.DoOpFunctor = delegate(string a)
                    {
                        if (Action.OpMakesSenseFunctor(String.Empty))
                        {
                            DSMDIGraphicalView graphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            if (graphView != null)
                            {
                                graphView.ColumnSchematic.BlockLayoutMode = LayoutMode.AlignBlocksMode;
                            }
                        }
                        return null;
                    };
                    actionFound = true;
                    break;

                case "AutoFitWidthModeOn":
                    Action.OpMakesSenseFunctor = delegate(string a)
                    {
                        // The On and Off actions have opposite tests, so at most one of the pair
                        // applies for a given view. Neither applies when no graphical view is
                        // active.
                        return IsGraphicalWndActive() && !IsFitToWidthModeActive();
                    };
                    Action.DoOpFunctor = delegate(string a)
                    {
                        if (Action.OpMakesSenseFunctor(String.Empty))
                        {
                            DSMDIGraphicalView graphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            if (graphView != null)
                            {
                                graphView.ColumnSchematic.FitToWidthMode = true;
                            }
                        }
                        return null;
                    };
                    actionFound = true;
                    break;

                case "AutoFitWidthModeOff":
                    Action.OpMakesSenseFunctor = delegate(string a)
                    {
                        return IsGraphicalWndActive() && IsFitToWidthModeActive();
                    };
                    Action.DoOpFunctor = delegate(string a)
                    {
                        if (Action.OpMakesSenseFunctor(String.Empty))
                        {
                            DSMDIGraphicalView graphView = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
                            if (graphView != null)
                            {
                                graphView.ColumnSchematic.FitToWidthMode = false;
                            }
                        }
                        return null;
                    };
                    actionFound = true;
                    break;

                case "EditWorkingViewPreferences":
                    Action.OpMakesSenseFunctor = delegate(string a)
                    {
                        // Applies only when the controller's application type is HIL. No graphical
                        // window is needed.
                        return IsHilApplication();
                    };
                    // Unlike the other handlers, this one does not re-check its test before
                    // opening the dialog.
                    Action.DoOpFunctor = delegate(string a)
                    {
                        m_Controller.ShowEditWorkingViewPreferencesDialog();
                        return null;
                    };
                    actionFound = true;
                    break;

                // Unmatched names go to ChangeDataActions.InitAction, and its result alone decides
                // whether the action is inserted.
                default:
                    actionFound = true;
                    return ChangeDataActions.InitAction(Action);
            }
            return actionFound;
        }

        // helper functions

        private bool IsGraphicalWndActive()
        {
            // True only when the top window is a DSMDIGraphicalView that has a ColumnSchematic and
            // is Enabled. Any other top window, or none, gives false.
            DSMDIGraphicalView view = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
            return view == null ? false : (view.ColumnSchematic == null ? false : view.Enabled);
        }

        private bool IsTopWndGraphicalWnd()
        {
            // Unlike IsGraphicalWndActive, this check ignores the schematic and the Enabled state.
            DSMDIGraphicalView view = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
            return view != null;
        }

        private bool IsFitToWidthModeActive()
        {
            DSMDIGraphicalView view = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
            // Gives false rather than failing when no graphical view with a schematic is on top.
            return view != null && view.ColumnSchematic != null && view.ColumnSchematic.FitToWidthMode;
        }

        private bool IsLayoutModeActive(LayoutMode layoutMode)
        {
            DSMDIGraphicalView view = m_Controller.WindowManager.TopWindow as DSMDIGraphicalView;
            // Compares the top view's current BlockLayoutMode with the given mode, and gives false
            // when there is no such view.
            return view != null && view.ColumnSchematic != null && view.ColumnSchematic.BlockLayoutMode == layoutMode;
        }

        private bool IsHilApplication()
        {
            // ApplicationType is held as an int, so the enum value is cast for the comparison.
            return m_Controller.ApplicationType == (int)DsConfigurationController.AppType.HIL;
        }
    }
}
