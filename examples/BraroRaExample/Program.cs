/*
 * Runs one window with a flat tree docked left and a bordered three-row table filling the rest;
 * once the window is on screen, it asks a yes/no question through MessageBoxHelper and writes the
 * returned DialogResult to the console.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BraroRa.Controls;
using KryptonMessageBoxEx;

namespace BraroRaExample
{
    /// <summary>
    /// Host of the BraroRa controls: a KryptonTreeViewFlat and a DoubleBufferedTableLayoutPanel,
    /// and a MessageBoxHelper box, shown once the window is up; the button pressed is printed.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms needs the main thread in a single-threaded apartment for its dialogs.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            Form form = new Form();
            form.Text = "BraroRa example";
            form.Size = new Size(640, 420);

            KryptonTreeViewFlat tree = new KryptonTreeViewFlat();
            tree.Dock = DockStyle.Left;
            tree.Width = 300;
            tree.ShowLines = true;
            tree.SelectedBackColor = Color.SteelBlue;
            tree.SelectedTextColor = Color.White;
            TreeNode meters = tree.Nodes.Add("Meters");
            TreeNode pat = meters.Nodes.Add("PAT-815");
            pat.Nodes.Add("Settings");
            pat.Nodes.Add("Procedures");
            meters.Nodes.Add("MIC-10k1");
            tree.Nodes.Add("Results").Nodes.Add("2026-12-13");
            meters.Expand();
            pat.Expand();

            DoubleBufferedTableLayoutPanel table = new DoubleBufferedTableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 2;
            table.RowCount = 3;
            table.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            string[,] cells = { { "Model", "PAT-815" }, { "Serial", "BP0001" }, { "Firmware", "1.00" } };
            // Each label goes into column c of row r, so each pair in cells becomes one row.
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 2; c++)
                    table.Controls.Add(new Label { Text = cells[r, c], AutoSize = true }, c, r);

            // The table is added before the tree because docking is laid out from the last control
            // added: the tree takes its left strip first and the Fill table gets what remains.
            form.Controls.Add(table);
            form.Controls.Add(tree);
            // Shown fires after the form is first displayed, so the box opens over a visible
            // window.
            form.Shown += delegate
            {
                DialogResult result = MessageBoxHelper.Show("Keep the changes?", "BraroRa example", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, null, null);
                Console.WriteLine("MessageBoxHelper returned " + result);
            };
            Application.Run(form);
        }
    }
}
