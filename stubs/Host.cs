/*
 * Stand-in for the host program's plug-in contract and the account it loads a plug-in for.
 */
using System.Threading.Tasks;

public interface IPlugin2
{
	string Name();

	void Stop();

	void ResetCount();

	Task Start();
}

public class Account
{
	public string Code { get; set; }

	public int Id { get; set; }
}
