/*
 * Wraps one account's automation form and its template for the host, and forwards Stop, ResetCount
 * and Start to the automation form.
 */
using System.Threading.Tasks;

namespace Obsalin;

public class AppPlugin : IPlugin2
{
	public readonly Account Account;

	public readonly FrmAvtozarMn FrmPlugin;

	public readonly FrmTemplate FrmTemplate;

	public AppPlugin(Account account, object frmMenu)
	{
		Account = account;
		FrmPlugin = new FrmAvtozarMn(account, frmMenu);
		// The automation form must be built first, because the template receives it.
		FrmTemplate = new FrmTemplate(account, frmMenu, FrmPlugin);
	}

	public string Name()
	{
		// The separator between code and id is a decoded string.
		return Account.Code + Module1.SERT("ᄯ", 1019613438) + Account.Id;
	}

	public FrmTemplate PluginForm()
	{
		return FrmTemplate;
	}

	public void Stop()
	{
		FrmPlugin.Close();
	}

	public void ResetCount()
	{
		FrmPlugin.ResetCount();
	}

	/// <summary>
	/// Nothing here is awaited, so the task has already completed when Start returns.
	/// </summary>
	public async Task Start()
	{
		FrmPlugin.Start();
	}
}
