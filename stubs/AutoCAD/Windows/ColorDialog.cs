// Stand-in for AutoCAD's colour dialog: picks an index colour (1-255), ByLayer/ByBlock or a true colour.
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.Windows
{
    public sealed class ColorDialog
    {
        /// <summary>The colour shown first, and the one chosen after OK.</summary>
        public Color Color { get; set; }

        /// <summary>Offers the ByLayer and ByBlock buttons.</summary>
        public bool IncludeByBlockByLayer { get; set; }

        public DialogResult ShowDialog()
        {
            Color chosen = Color ?? Color.FromColorIndex(ColorMethod.ByAci, 7);
            using (Form form = new Form())
            {
                form.Text = "Select Color";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.ClientSize = new System.Drawing.Size(330, 120);
                Panel preview = new Panel { Bounds = new System.Drawing.Rectangle(10, 10, 40, 40), BorderStyle = BorderStyle.FixedSingle };
                Label name = new Label { Bounds = new System.Drawing.Rectangle(60, 36, 260, 20) };
                Label label = new Label { Text = "Index color:", Bounds = new System.Drawing.Rectangle(60, 12, 80, 20) };
                NumericUpDown index = new NumericUpDown { Minimum = 1, Maximum = 255, Bounds = new System.Drawing.Rectangle(140, 10, 60, 20) };
                Button byLayer = new Button { Text = "ByLayer", Bounds = new System.Drawing.Rectangle(10, 56, 75, 24), Visible = IncludeByBlockByLayer };
                Button byBlock = new Button { Text = "ByBlock", Bounds = new System.Drawing.Rectangle(90, 56, 75, 24), Visible = IncludeByBlockByLayer };
                Button trueColor = new Button { Text = "True Color...", Bounds = new System.Drawing.Rectangle(170, 56, 100, 24) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new System.Drawing.Rectangle(170, 88, 75, 24) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(250, 88, 75, 24) };
                form.Controls.AddRange(new Control[] { preview, name, label, index, byLayer, byBlock, trueColor, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                System.Action show = () =>
                {
                    preview.BackColor = chosen.ColorValue;
                    name.Text = chosen.ToString();
                };
                if (chosen.IsByAci && chosen.ColorIndex >= 1 && chosen.ColorIndex <= 255)
                    index.Value = chosen.ColorIndex;
                show();
                index.ValueChanged += (s, e) => { chosen = Color.FromColorIndex(ColorMethod.ByAci, (short)index.Value); show(); };
                byLayer.Click += (s, e) => { chosen = Color.FromColorIndex(ColorMethod.ByLayer, 256); show(); };
                byBlock.Click += (s, e) => { chosen = Color.FromColorIndex(ColorMethod.ByBlock, 0); show(); };
                trueColor.Click += (s, e) =>
                {
                    using (System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog { Color = chosen.ColorValue, FullOpen = true })
                    {
                        if (dialog.ShowDialog(form) == DialogResult.OK)
                        {
                            chosen = Color.FromRgb(dialog.Color.R, dialog.Color.G, dialog.Color.B);
                            show();
                        }
                    }
                };

                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK)
                    Color = chosen;
                return result;
            }
        }
    }
}
