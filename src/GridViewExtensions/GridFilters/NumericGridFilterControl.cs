using System;
using System.Windows.Forms;

namespace GridViewExtensions.GridFilters
{
	/// <summary>
	/// The control of a numeric or date filter: the comparison operator and one value, or two
	/// values for the between operator.
	/// </summary>
	public class NumericGridFilterControl : UserControl
	{
		internal const string Between = "between";

		private readonly ComboBox m_comboBox = new ComboBox();
		private readonly TextBox m_textBox1 = new TextBox();
		private readonly TextBox m_textBox2 = new TextBox();

		public NumericGridFilterControl(bool showBetween)
		{
			m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			m_comboBox.Items.AddRange(new object[] { "=", "<>", "<", "<=", ">", ">=" });
			if (showBetween)
			{
				m_comboBox.Items.Add(Between);
			}
			m_comboBox.SelectedIndex = 0;
			m_comboBox.SelectedIndexChanged += delegate { PerformLayout(); };
			Controls.Add(m_comboBox);
			Controls.Add(m_textBox1);
			Controls.Add(m_textBox2);
			Height = Math.Max(m_comboBox.Height, m_textBox1.Height);
		}

		/// <summary>
		/// Gets the operator box.
		/// </summary>
		public ComboBox ComboBox
		{
			get { return m_comboBox; }
		}

		/// <summary>
		/// Gets the box of the value (the lower bound for between).
		/// </summary>
		public TextBox TextBox1
		{
			get { return m_textBox1; }
		}

		/// <summary>
		/// Gets the box of the upper bound, shown for between only.
		/// </summary>
		public TextBox TextBox2
		{
			get { return m_textBox2; }
		}

		internal bool IsBetween
		{
			get { return m_comboBox.Text == Between; }
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int width = ClientSize.Width;
			int combo = Math.Min(width / 3, IsBetween ? 64 : 44);
			m_comboBox.SetBounds(0, 0, combo, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
			int rest = Math.Max(0, width - combo - 1);
			m_textBox2.Visible = IsBetween;
			if (IsBetween)
			{
				m_textBox1.SetBounds(combo + 1, 0, rest / 2, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
				m_textBox2.SetBounds(combo + 1 + rest / 2 + 1, 0, Math.Max(0, rest - rest / 2 - 1), 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
			}
			else
			{
				m_textBox1.SetBounds(combo + 1, 0, rest, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
			}
		}
	}
}
