/*
 * Tests drive the plug-in against a local stub site that is started once for the whole class. The
 * fixture launches a Python script with an ads file, reads the port it prints on its first output
 * line, and kills the process on dispose. Each test gets a fresh plug-in with zero-second
 * intervals, a phone filter of "89", and a fixed keyword and category. Run waits on Start,
 * optionally calls Stop, then pumps messages until IsProcessing clears.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Obsalin;
using Xunit;

public class Site : IDisposable
{
	public readonly Process Process = Process.Start(new ProcessStartInfo("python3", "../../../../stubs/site.py 0 ../../../../stubs/ads.json") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });

	public readonly string Url;

	/// <summary>
	/// Blocks until the script prints its port, so no test starts before the site is listening.
	/// </summary>
	public Site() => Url = "http://127.0.0.1:" + Process.StandardOutput.ReadLine();

	public void Dispose() => Process.Kill();
}

public class PluginTests : IClassFixture<Site>
{
	private readonly AppPlugin plugin = new AppPlugin(new Account { Code = "acc", Id = 7 }, new Form());

	private readonly AppSession session;

	public PluginTests(Site site)
	{
		session = plugin.FrmPlugin.Session;
		session.Cfg = new AppSettings { BaseUrl = site.Url, FilterPhoneInitial = "89", IsSaveOnlyHasPhone = true, IntervalListMax = 0, IntervalListMin = 0, IntervalDetailMax = 0, IntervalDetailMin = 0, IntervalNextPageMax = 0, IntervalNextPageMin = 0 };
		session.SearchKeyword = "toyota";
		session.Category = "car";
	}

	private void Run(bool stop = false)
	{
		plugin.Start().Wait();
		if (stop)
		{
			plugin.Stop();
		}
		// The 30-second cap makes a stuck run fail the assertion below instead of hanging the
		// test.
		for (DateTime end = DateTime.Now.AddSeconds(30); session.IsProcessing && DateTime.Now < end; )
		{
			Application.DoEvents();
		}
		Assert.False(session.IsProcessing);
	}

	[Fact]
	public void NameJoinsCodeAndId()
	{
		Assert.StartsWith("acc", plugin.Name());
		Assert.EndsWith("7", plugin.Name());
	}

	[Fact]
	public void PluginFormHoldsAutomationFormAndInputs()
	{
		FrmTemplate form = plugin.PluginForm();
		Assert.Contains(plugin.FrmPlugin, form.Controls.Cast<Control>());
		form.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<TextBox>().First().Text = "honda";
		Assert.Equal("honda", session.SearchKeyword);
	}

	[Theory]
	[InlineData(true, "1 2", 2)]
	[InlineData(false, "1 2 6", 1)]
	public void StartCollectsFilteredLeads(bool onlyHasPhone, string ids, int ignored)
	{
		session.Cfg.IsSaveOnlyHasPhone = onlyHasPhone;
		Run();
		// With IsSaveOnlyHasPhone true, phone-less lead 6 is ignored, giving 2 ignored; with
		// false, 6 is kept and only 1 is ignored.
		Assert.Equal(ids, string.Join(" ", session.Results.Select(l => l.Id)));
		Assert.Equal(session.Results.Count, session.JmlInsert);
		// One target comes back twice. Its second save replaces the first entry in place, so
		// Results[1] holds the newer title, and the update adds the one extra log line.
		Assert.Equal(1, session.JmlUpdate);
		Assert.Equal(ignored, session.JmlIgnored);
		Assert.Equal("Toyota Camry, new price", session.Results[1].Title);
		Assert.Equal(session.Results.Count + 1, session.Logs.Count);
	}

	[Fact]
	public void TargetLimitEndsRunUntilResetCount()
	{
		session.TargetLimit = 2;
		session.Cfg.FilterPhoneInitial = "9";
		session.SearchKeyword = "";
		Run();
		Run();
		// The second run ends before fetching anything because the counters already reach the
		// limit of 2, so every value stays as the first run left it.
		Assert.Equal(new[] { 2, 0, 2, 2 }, new[] { session.JmlInsert, session.JmlUpdate, session.JmlIgnored, session.Page });
		plugin.ResetCount();
		Assert.Equal(0, session.JmlInsert + session.JmlUpdate + session.JmlIgnored);
		// ResetCount leaves ListIds intact, so the first kept lead of this run counts as an
		// update.
		Run();
		Assert.Equal(1, session.JmlUpdate);
	}

	[Fact]
	public void StopEndsRunInProgress()
	{
		// Stop is expected to dispose the automation form before any lead is saved.
		Run(true);
		Assert.True(plugin.FrmPlugin.IsDisposed);
		Assert.Empty(session.Results);
	}
}
