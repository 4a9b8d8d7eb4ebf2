/*
 * Drives the working view preferences dialog through a real host and checks what its buttons and
 * grid edits do to the sets, to open working views and to the preferences file. The controller
 * shows the dialog with a blocking call, so each test first registers a handler with OnShown and
 * then calls ShowEditWorkingViewPreferencesDialog. The handler clicks and edits inside the dialog,
 * and the asserts after the call see the outcome. Helpers find buttons, the sets tree and the
 * property grid by control name, and Xml captures what an ISerialize client writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using StandInHost;
using DevExpress.XtraTreeList;
using torneTec.Common.ColumnSchematic;
using torneTec.Common.TreeView;
using torneTec.ConfigurationDesk.ConfigurationManagerViews;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.HostCoreServer.SystemConfiguration;

namespace ConfigurationManagerViews.Tests
{
    /// <summary> The working view preferences: the preferences dialog, its selection dialogs and the preferences file. </summary>
    public class PreferencesTests
    {
        /// <summary> Runs act on the dialog of type TForm once it is shown. </summary>
        private static void OnShown<TForm>(Action<TForm> act) where TForm : Form
        {
            // The handler is set to null first so the delegate can refer to itself and
            // unsubscribe.
            EventHandler idle = null;
            idle = delegate
            {
                TForm form = Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    // Unsubscribing before act makes act run once, even when act opens another
                    // modal dialog whose message loop raises Idle again.
                    Application.Idle -= idle;
                    act(form);
                }
            };
            // Idle is raised by the modal dialog's message loop, so the handler must be attached
            // before the dialog is shown. Until a visible form of the type exists, it does
            // nothing.
            Application.Idle += idle;
        }

        /// <summary>
        /// Searches all nested controls and takes the first match; a missing name throws when
        /// indexing the empty result.
        /// </summary>
        private static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true)[0]).PerformClick();
        }

        private static TreeView<object> Tree(Control parent)
        {
            return parent.Controls.OfType<TreeView<object>>().First();
        }

        private static TreeView<object> SetsTree(Form dialog)
        {
            // The sets tree is the first tree view in the left panel of the dialog's main split
            // container.
            return Tree(((SplitContainer)dialog.Controls.Find("m_splitContainer", true)[0]).Panel1);
        }

        private static List<DSWorkingViewPreferencesBase> Sets(Form dialog)
        {
            return SetsTree(dialog).Forest.TopNodes.Cast<DSWorkingViewPreferencesBase>().ToList();
        }

        /// <summary> Edits the value of a property of the selected set in the dialog's grid. </summary>
        private static void Edit(Form dialog, string property, string text)
        {
            SplitContainer grid = (SplitContainer)dialog.Controls.Find("m_splitTreeDescription", true)[0];
            TreeList list = (TreeList)Tree(grid.Panel1).TreeViewImplementation;
            // Grid rows are matched by the property name in their first column, and First throws
            // if no row has it.
            list.SelectedNode = list.Nodes.Cast<TreeListNode>().First(n => (string)n.GetValue(0) == property);
            list.ShowEditor();
            // The text goes into the text box that the open editor adds to the tree list, and
            // ending the edit carries it to the selected set, as the asserts after the dialog
            // show.
            list.Controls.OfType<TextBox>().First().Text = text;
            list.SelectedNode.EndEdit(false);
        }

        private static string Xml(ISerialize client)
        {
            StringWriter text = new StringWriter();
            // Omitting the declaration lets the output be embedded inside another document, as the
            // round trip in SelectedWindowsAndWorkingViewsGetTheSelectedSet does.
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                client.Serialize(writer);
            }
            return text.ToString();
        }

        [Fact]
        public void DialogEditsSetsInItsGridAndCancelUndoesTheEdits()
        {
            HostWindow host = HostJobsTests.Open("HilProject.xml");
            DSWorkingViewPreferencesBase added = null;
            OnShown<DSWorkingViewPreferencesDialog>(d =>
            {
                Click(d, "m_btAdd");
                added = Sets(d).Last();
                HostJobsTests.Select(SetsTree(d), added);
                Edit(d, "Zoom factor", "0.5");
                Click(d, "m_btOK");
            });
            // The call returns only after the handler has clicked OK, so the new set already
            // carries the edited zoom factor.
            host.Controller.ShowEditWorkingViewPreferencesDialog();
            Assert.Equal(0.5f, added.ZoomFactor);

            // The layout edit and the removal are both made here and then cancelled, so the next
            // showing must still list the set with its earlier layout mode.
            OnShown<DSWorkingViewPreferencesDialog>(d =>
            {
                HostJobsTests.Select(SetsTree(d), added);
                Edit(d, "Current layout mode", "PushBlocksUpMode");
                Click(d, "m_btRemove");
                Assert.DoesNotContain(added, Sets(d));
                Click(d, "m_btCancel");
            });
            host.Controller.ShowEditWorkingViewPreferencesDialog();
            List<DSWorkingViewPreferencesBase> sets = null;
            OnShown<DSWorkingViewPreferencesDialog>(d => { sets = Sets(d); Click(d, "m_btCancel"); });
            host.Controller.ShowEditWorkingViewPreferencesDialog();
            Assert.Contains(added, sets);
            Assert.Equal("AlignBlocksMode", added.CurrentLayout);
            HostJobsTests.Shut(host);
        }

        [Fact]
        public void SelectedWindowsAndWorkingViewsGetTheSelectedSet()
        {
            HostWindow host = HostJobsTests.Open("HilProject.xml");
            IArrangement engine = host.Controller.SystemConfiguration.GetArrangementByName("Engine");
            // Opening Engine makes its working area the only one, which the Single call below
            // relies on.
            host.Controller.WindowManager.BringWorkingAreaToFront(new object[] { engine });
            DSMDIGraphicalView area = host.Controller.WindowManager.WorkingAreaList.Single();
            DSWorkingViewPreferencesBase forNewViews = null;
            OnShown<DSWorkingViewPreferencesDialog>(d =>
            {
                Click(d, "m_btAdd");
                HostJobsTests.Select(SetsTree(d), Sets(d).Last());
                Edit(d, "Current layout mode", "PushBlocksUpMode");
                Edit(d, "Zoom factor", "0.5");
                // Each step pairs the item to pick in the select dialog with the button that opens
                // it: first the Engine area's window by its title, then the Brake working view.
                foreach (string[] step in new[] { new[] { area.Title, "m_btGraphicalWindowSelect" }, new[] { "Brake", "m_btWorkingViewsSelect" } })
                {
                    // This is registered before the click because the button shows the select
                    // dialog modally inside the outer handler.
                    OnShown<DSSelectGraphicalWindowsDialog>(s =>
                    {
                        HostJobsTests.Select(Tree(s.Controls.Find("m_panelTree", true)[0]), step[0]);
                        Click(s, "m_btOk");
                    });
                    Click(d, step[1]);
                }
                Click(d, "m_btAdd");
                forNewViews = Sets(d).Last();
                HostJobsTests.Select(SetsTree(d), forNewViews);
                Edit(d, "Zoom factor", "1.5");
                // This second set, with zoom 1.5, becomes the one used for working views that have
                // no set of their own.
                Click(d, "m_btApplyToNewWorkingViews");
                Click(d, "m_btOK");
            });
            host.Controller.ShowEditWorkingViewPreferencesDialog();
            // OK applied the first set to the Engine area that was already open.
            Assert.Equal(LayoutMode.PushBlocksUpMode, area.ColumnSchematic.BlockLayoutMode);
            Assert.Equal(0.5f, area.ColumnSchematic.LengthScale);

            // A working view opens with its set, any other with the set for new working views (auto fit on in both).
            DsWindowManager windows = host.Controller.WindowManager;
            foreach (string view in new[] { "Brake", "Overview" })
                windows.BringWorkingAreaToFront(new object[] { host.Controller.SystemConfiguration.GetArrangementByName(view) });
            // Index 0 is the Engine area, so Brake and Overview sit at 1 and 2 in the order they
            // were opened.
            ColumnSchematic<object> brake = windows.WorkingAreaList[1].ColumnSchematic, overview = windows.WorkingAreaList[2].ColumnSchematic;
            Assert.Equal(new object[] { LayoutMode.PushBlocksUpMode, true, 0.5f }, new object[] { brake.BlockLayoutMode, brake.FitToWidthMode, brake.LengthScale });
            Assert.Equal(new object[] { LayoutMode.AlignBlocksMode, true, 1.5f }, new object[] { overview.BlockLayoutMode, overview.FitToWidthMode, overview.LengthScale });
            // The sets last as long as the process: the one for new working views goes again.
            OnShown<DSWorkingViewPreferencesDialog>(d =>
            {
                HostJobsTests.Select(SetsTree(d), forNewViews);
                Click(d, "m_btRemove");
                Click(d, "m_btOK");
            });
            host.Controller.ShowEditWorkingViewPreferencesDialog();

            // The working view's set travels in the window layout after the window manager's part and is read back with its values.
            ISerialize manager = Serializer.GetClients(SerializeSections.WorkingViewPreferences).Single();
            string xml = Xml(manager);
            Assert.Contains("Ahnm=\"Brake\"", xml);
            Assert.Contains("Plm=\"PushBlocksUpMode\"", xml);
            // The empty Wws element takes the place of the window manager's part. ReadToDescendant
            // leaves the reader on it when DeSerialize is called, and writing again must give the
            // same text.
            XmlReader reader = XmlReader.Create(new StringReader("<CCn><Wws/>" + xml + "</CCn>"));
            reader.ReadToDescendant("Wws");
            manager.DeSerialize(reader);
            Assert.Equal(xml, Xml(manager));
            HostJobsTests.Shut(host);
        }

        [Fact]
        public void OkSavesTheSetsAndAReopenedControllerReadsThemBack()
        {
            HostWindow host = HostJobsTests.Open("HilProject.xml");
            DSWorkingViewPreferencesBase added = null;
            OnShown<DSWorkingViewPreferencesDialog>(d =>
            {
                Click(d, "m_btAdd");
                added = Sets(d).Last();
                HostJobsTests.Select(SetsTree(d), added);
                Edit(d, "Zoom factor", "0.25");
                Click(d, "m_btOK");
            });
            host.Controller.ShowEditWorkingViewPreferencesDialog();
            // OK writes the sets to this file in the application path, so the new set's name must
            // appear in it.
            string file = File.ReadAllText(Path.Combine(SerializeHelper.ApplicationPath, "WorkingViewLayouts.wps"));
            Assert.Contains("Psn=\"" + added.PreferencesSetName + "\"", file);
            HostJobsTests.Shut(host);

            // What the controller does for this notify only section once the licence check lets it.
            host = HostJobsTests.Open("HilProject.xml");
            // The cast in foreach needs every client of the section to be an INotifySerialize.
            // Each client reads the section back, and the asserts below compare the result with
            // what was saved.
            foreach (INotifySerialize client in Serializer.GetClients(SerializeSections.WorkingViewPreferences))
            {
                client.DeSerialize(SerializeSections.WorkingViewPreferences);
            }
            List<DSWorkingViewPreferencesBase> sets = null;
            OnShown<DSWorkingViewPreferencesDialog>(d => { sets = Sets(d); Click(d, "m_btCancel"); });
            host.Controller.ShowEditWorkingViewPreferencesDialog();
            Assert.Equal(typeof(DSWorkingViewPreferencesBase), sets[0].GetType());
            // p != added rules out the object from the first host, so the match must be a new copy
            // read back with the same name and zoom.
            Assert.Contains(sets, p => p != added && p.PreferencesSetName == added.PreferencesSetName && p.ZoomFactor == 0.25f);
            HostJobsTests.Shut(host);
        }

        [Fact]
        public void DialogShownAgainWithTheSameSetsKeepsThem()
        {
            HostWindow host = HostJobsTests.Open("HilProject.xml");
            // One plain base set and one DSWorkingViewPreferences, both handed to the same dialog
            // instance twice.
            List<DSWorkingViewPreferencesBase> sets = new List<DSWorkingViewPreferencesBase> { new DSWorkingViewPreferencesBase(), new DSWorkingViewPreferences() };
            DSWorkingViewPreferencesDialog dialog = new DSWorkingViewPreferencesDialog();
            // The list overload of ShowDialog is not public, so it is found by its parameter type
            // and invoked by reflection.
            MethodInfo show = typeof(DSWorkingViewPreferencesDialog).GetMethod("ShowDialog", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { sets.GetType() }, null);
            for (int shown = 0; shown < 2; shown++)
            {
                OnShown<DSWorkingViewPreferencesDialog>(d => Click(d, "m_btCancel"));
                show.Invoke(dialog, new object[] { sets });
                // A count of two after each cancelled showing shows the dialog neither adds nor
                // drops sets when shown again.
                Assert.Equal(2, sets.Count);
            }
            dialog.Dispose();
            HostJobsTests.Shut(host);
        }

        [Fact]
        public void HelpOfTheDialogReachesTheHost()
        {
            HostWindow host = HostJobsTests.Open("HilProject.xml");
            OnShown<DSWorkingViewPreferencesDialog>(d =>
            {
                Click(d, "m_btHelp");
                Click(d, "m_btCancel");
            });
            // Output captures what the host prints during the whole modal call, including the help
            // click.
            Assert.Contains("host: help 10992", HostJobsTests.Output(host.Controller.ShowEditWorkingViewPreferencesDialog));
            HostJobsTests.Shut(host);
        }
    }
}
