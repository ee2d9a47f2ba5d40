/*
 * The account's automation form: Start searches the site page by page, fetches each seller's phone,
 * keeps the leads that pass the settings in Session, and shows the leads and the log.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obsalin;

public class FrmAvtozarMn : Form
{
	/// <summary>
	/// Shared with the input window, which writes the keyword, category and limit here; Start reads
	/// them again on every request.
	/// </summary>
	public AppSession Session;

	private static readonly HttpClient Http = new HttpClient();

	private static readonly Random Rnd = new Random();

	/// <summary>
	/// Kept leads in first-seen order. Save replaces an entry in place when its Id comes again, so
	/// each Id appears here once.
	/// </summary>
	private readonly List<Lead> results = new List<Lead>();

	private readonly List<Log> logs = new List<Log>();

	private readonly DataGridView gridLeads = new DataGridView { Dock = DockStyle.Fill };

	private readonly ListBox lstLog = new ListBox { Dock = DockStyle.Bottom };

	public FrmAvtozarMn(Account account, object frmMenu)
	{
		Session = new AppSession(account.Code, account.Id.ToString(), new AppSettings());
		Controls.Add(gridLeads);
		Controls.Add(lstLog);
	}

	public void ResetCount()
	{
		Session.JmlInsert = 0;
		Session.JmlUpdate = 0;
		Session.JmlIgnored = 0;
	}

	/// <summary>
	/// Ends when a page has no targets, when the form is disposed, or when inserts plus updates
	/// reach TargetLimit. The finally block clears IsProcessing on every exit, including a failed
	/// request.
	/// </summary>
	public async void Start()
	{
		Session.IsProcessing = true;
		AppSettings cfg = Session.Cfg;
		try
		{
			while (!IsDone())
			{
				string json = await Http.GetStringAsync(cfg.BaseUrl + "/api/ads?q=" + Uri.EscapeDataString(Session.SearchKeyword) + "&category=" + Uri.EscapeDataString(Session.Category) + "&page=" + Session.Page);
				Session.Targets = JObject.Parse(json)["data"].ToObject<List<LeadTarget>>();
				if (Session.Targets.Count == 0)
				{
					break;
				}
				await Wait(cfg.IntervalListMin, cfg.IntervalListMax);
				foreach (LeadTarget target in Session.Targets)
				{
					await Wait(cfg.IntervalDetailMin, cfg.IntervalDetailMax);
					// Checked before each user fetch as well, so a stop or a reached limit takes
					// effect within one detail wait.
					if (IsDone())
					{
						return;
					}
					OlxUserData user = JsonConvert.DeserializeObject<OlxUser>(await Http.GetStringAsync(cfg.BaseUrl + "/api/users/" + target.UserId)).data;
					Save(new Lead { Id = target.Id, Title = target.Title, Name = user.name, Phone = user.phone });
				}
				// Page only advances after a whole page is processed; an early return leaves it
				// where it was.
				Session.Page++;
				await Wait(cfg.IntervalNextPageMin, cfg.IntervalNextPageMax);
			}
		}
		finally
		{
			Session.IsProcessing = false;
		}
	}

	private bool IsDone()
	{
		// Ignored leads never count toward the limit; with TargetLimit 2, two inserts or updates
		// end the run.
		return IsDisposed || Session.JmlInsert + Session.JmlUpdate >= Session.TargetLimit;
	}

	private static Task Wait(int min, int max)
	{
		// Random.Next excludes its upper bound, so the +1 makes max inclusive: min 2 and max 5
		// give 2 to 5 seconds, and 0 and 0 give no delay.
		return Task.Delay(Rnd.Next(min, max + 1) * 1000);
	}

	private void Save(Lead lead)
	{
		// A lead without a phone is ignored only when IsSaveOnlyHasPhone is set. A lead with a
		// phone is kept only if its first digit appears in FilterPhoneInitial: with "89", 8… is
		// kept and 7… is ignored.
		if (string.IsNullOrEmpty(lead.Phone) ? Session.Cfg.IsSaveOnlyHasPhone : Session.Cfg.FilterPhoneInitial.IndexOf(lead.Phone[0]) < 0)
		{
			Session.JmlIgnored++;
			return;
		}
		// ListIds lives on the session and ResetCount does not clear it, so a repeated Id stays an
		// update after a reset.
		bool known = Session.ListIds.Contains(lead.Id);
		if (known)
		{
			results[results.FindIndex(l => l.Id == lead.Id)] = lead;
			Session.JmlUpdate++;
		}
		else
		{
			Session.ListIds.Add(lead.Id);
			results.Add(lead);
			Session.JmlInsert++;
		}
		Session.LastProcess = (known ? "Update " : "Insert ") + lead.Id + " " + lead.Phone;
		logs.Add(new Log { Time = DateTime.Now, Message = Session.LastProcess });
		Session.SetData(results, logs);
		// Clearing DataSource first forces the grid to rebind to the same list.
		gridLeads.DataSource = null;
		gridLeads.DataSource = results;
		lstLog.Items.Add(Session.LastProcess);
	}
}
