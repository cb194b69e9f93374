/*
 * Lets the user pick a running process to act as parent, or choose simulated ABAL mode, and hands
 * the choice to the caller through read-only properties once the dialog closes with OK. The list
 * holds only processes named avesnet, avesnet.vshost or wexa, compared case-insensitively, and
 * each item's Tag carries its Process. Both radio buttons route to one handler, which enables the
 * process group only while the process option is checked.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace Braranex.Aves.RemoteTasks.LegacyTools.Forms
{
    public partial class TestForm : Form
    {
        /// <summary>
        /// Assigned only by the OK button, so it stays null if the dialog closes any other way.
        /// </summary>
        Process _SelectedProcess;
        public Process SelectedProcess
        {
            get { return _SelectedProcess; }
        }

        bool _simulateAbalRequest;
        public bool SimulateAbalRequest
        {
            get { return _simulateAbalRequest; }
        }

        public TestForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears and rebuilds the list on every call. The first match is preselected, so OK works
        /// without a click.
        /// </summary>
        private void LoadProcessesList()
        {
            ProcsList.Items.Clear();
            ListViewItem lvi;


            foreach (Process p in Process.GetProcesses())
            {
                if (p.ProcessName.ToLower() == "avesnet")
                {
                    lvi = ProcsList.Items.Add(p.Id.ToString() + " (Aves.Net)");
                    lvi.Tag = p;
                }
                else if (p.ProcessName.ToLower() == "avesnet.vshost")
                {
                    lvi = ProcsList.Items.Add(p.Id.ToString() + " (Debug su Visual Studio)");
                    lvi.Tag = p;
                }
                else if (p.ProcessName.ToLower() == "wexa")
                {
                    lvi = ProcsList.Items.Add(p.Id.ToString() + " (WEXA ABAL)");
                    lvi.Tag = p;
                }
            }

            if (ProcsList.Items.Count > 0)
            {
                ProcsList.Items[0].Selected = true;
                ProcsList.Focus();
            }
        }

        private void TestForm_Load(object sender, EventArgs e)
        {
            // Starts with no result, so the form stays open until the OK button sets one.
            this.DialogResult = DialogResult.None;
            LoadProcessesList();
        }

        private void UseSelectedAvesBtn_Click(object sender, EventArgs e)
        {
            // A selection is required even in simulate mode, because the disabled list keeps its
            // selection.
            if (ProcsList.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, "Selezionare un processo per continuare", "Selezione del processo",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Every item added by LoadProcessesList has a Process as its Tag, so this cast holds.
            Process p = (Process)ProcsList.SelectedItems[0].Tag;
            _SelectedProcess = p;
            _simulateAbalRequest = SimulateAbalRequestRadio.Checked;
            // Setting a result closes a form shown modally.
            DialogResult = DialogResult.OK;
        }

        private void UpdateProcsListLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LoadProcessesList();
        }

        private void SimulateAbalRequestRadio_CheckedChanged(object sender, EventArgs e)
        {
            manageRadioSelection();
        }

        private void SelectProcessRadio_CheckedChanged(object sender, EventArgs e)
        {
            manageRadioSelection();
        }

        private void manageRadioSelection()
        {
            if (SelectProcessRadio.Checked)
            {
                ProcessSelectionGroup.Enabled = true;
            }
            else
            {
                ProcessSelectionGroup.Enabled = false;
            }
        }
    }
}
