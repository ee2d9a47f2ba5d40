/*
 * The account's window that the host shows: the run's search inputs above the automation form.
 */
using System.Windows.Forms;

namespace Obsalin;

public class FrmTemplate : Form
{
	private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };

	/// <summary>
	/// Each input writes to the shared session on change, so the automation form sees the new value
	/// at its next request. The text boxes start empty and write nothing until edited.
	/// </summary>
	public FrmTemplate(Account account, object frmMenu, FrmAvtozarMn frmPlugin)
	{
		AppSession session = frmPlugin.Session;
		Text = account.Code;
		TextBox txtKeyword = AddInput("Keyword", new TextBox());
		txtKeyword.TextChanged += (s, e) => session.SearchKeyword = txtKeyword.Text;
		TextBox txtCategory = AddInput("Category", new TextBox());
		txtCategory.TextChanged += (s, e) => session.Category = txtCategory.Text;
		NumericUpDown numTargetLimit = AddInput("Target limit", new NumericUpDown { Maximum = 100000, Value = session.TargetLimit });
		numTargetLimit.ValueChanged += (s, e) => session.TargetLimit = (int)numTargetLimit.Value;
		// A form must stop being top-level before it can be added as a child control, and it stays
		// hidden until Visible is set.
		frmPlugin.TopLevel = false;
		frmPlugin.FormBorderStyle = FormBorderStyle.None;
		frmPlugin.Dock = DockStyle.Fill;
		frmPlugin.Visible = true;
		Controls.Add(frmPlugin);
		// Added last, the panel docks first and takes the top; the fill-docked form gets the rest.
		Controls.Add(panel);
	}

	/// <summary>
	/// Returns the input with its own type so the caller can attach the matching change event.
	/// </summary>
	private T AddInput<T>(string label, T input) where T : Control
	{
		panel.Controls.Add(new Label { Text = label, AutoSize = true });
		panel.Controls.Add(input);
		return input;
	}
}
