/*
 * The host's part: loads the plug-in for an account, with a menu to drive it. Argument: the site's address.
 */
using System;
using System.Windows.Forms;
using Obsalin;

public static class Program
{
	[STAThread]
	public static void Main(string[] args)
	{
		Form menu = new Form();
		AppPlugin plugin = new AppPlugin(new Account { Code = "demo", Id = 1 }, menu);
		plugin.FrmPlugin.Session.Cfg.BaseUrl = args[0];
		menu.Text = plugin.Name();
		FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill };
		foreach ((string text, Action action) in new (string, Action)[] { ("Start", () => plugin.Start()), ("Reset count", plugin.ResetCount), ("Stop", plugin.Stop) })
		{
			Button button = new Button { Text = text, AutoSize = true };
			button.Click += (s, e) => action();
			buttons.Controls.Add(button);
		}
		menu.Controls.Add(buttons);
		plugin.PluginForm().Show();
		Application.Run(menu);
	}
}
