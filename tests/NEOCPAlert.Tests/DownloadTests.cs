/*
 * Checks, through a RunningProgram against the shared NeocpServer, how the program downloads the
 * NEOCP page and reports it. Each test's constructor writes Page to the server first, so every
 * test starts from the same two objects. A test then changes or removes the page and presses
 * _btndown, or lets _timer1 fire. An alert box is expected only when the first object differs from
 * the last download, while _textbox31 is filled again from each new page with its words rewritten.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

//downloading and reading the NEO Confirmation Page
[Collection("program")]
public class DownloadTests
{
	/// <summary>
	/// The first object, P10a1Bc, is the one whose change the tests use to raise the alert; the
	/// second line carries the words the program rewrites.
	/// </summary>
	public const string Page = "<html><body>\n<p>Objects\n(discovery date, rough current position and magnitude given):\n"
		+ "<br><input type=\"checkbox\" name=\"obj\" VALUE=\"P10a1Bc\"> P10a1Bc 2008 11 20.4  03 12.4 +12 34 19.5 Added Nov. 20.52 UT\n"
		+ "<br><input type=\"checkbox\" name=\"obj\" VALUE=\"K08W03F\"> K08W03F 2008 11 19.3 Updated Nov. 21.03 UT night Suspected\n"
		+ "<p><hr><p><center>Select your viewing point:</center>\n</body></html>\n";
	/// <summary>
	/// In _textbox31 each object is preceded by a row of 178 dashes and a line break.
	/// </summary>
	private static readonly string Dashes = new string('-', 178) + Environment.NewLine;
	private NeocpServer server;

	public DownloadTests(NeocpServer server)
	{
		this.server = server;
		// Every test of the collection shares this server, and earlier tests leave their page
		// behind, so each test writes Page again before it starts.
		server.Page(Page);
	}

	[Fact]
	public void StartListsTheObjectsOfThePage()
	{
		using (RunningProgram program = new RunningProgram())
		{
			// The start-up download raises the alert; its caption is empty, so the answer begins
			// with a colon.
			Assert.Equal(": NEOCP UPDATE", program.Answer("OK"));
			// Each word is followed by one space, and some are rewritten: Added becomes added,
			// Updated becomes update, night becomes "* one night", Suspected becomes Suspect.
			Assert.Equal(Dashes + "P10a1Bc 2008 11 20.4  03 12.4 +12 34 19.5 added Nov. 20.52 UT "
				+ Dashes + "K08W03F 2008 11 19.3 update Nov. 21.03 UT * one night Suspect ", program.Text("_textbox31"));
			Assert.Equal(Page, program.Text("_textbox3"));
			// _tb4 shows the length of the raw page that _textbox3 holds.
			Assert.Equal(Page.Length.ToString(), program.Text("_tb4"));
			Assert.Equal("7", program.Text("_tb6"));
			Assert.Equal("NO CHANGES", program.Text("_label5"));
			//a page of more than 50 objects
			server.Page(Page.Replace("<p><hr>", string.Concat(Enumerable.Repeat("A\n", 50)) + "<p><hr>"));
			program.Press("_btndown");
			// The first object is unchanged, so the longer list comes with no alert box.
			Assert.Null(program.Box());
			Assert.EndsWith(string.Concat(Enumerable.Repeat(Dashes + "A ", 50)), program.Text("_textbox31"));
		}
	}

	[Fact]
	public void UpdateAlertsOnlyWhenTheFirstObjectChanged()
	{
		using (RunningProgram program = new RunningProgram())
		{
			program.Answer("OK");
			program.Press("_btndown");
			Assert.Null(program.Box());
			Assert.Equal("NO CHANGES", program.Text("_label5"));
			// Renaming only the first object is enough to count as a change.
			server.Page(Page.Replace("P10a1Bc", "P10a1Bd"));
			program.Press("_btndown");
			Assert.Equal(": NEOCP UPDATE", program.Answer("OK"));
			Assert.Equal("UPDATE", program.Text("_label5"));
		}
	}

	[Fact]
	public void TimerDownloadsEveryNMinutesOfTheBox()
	{
		using (RunningProgram program = new RunningProgram())
		{
			program.Answer("OK");
			// The box holds minutes, so 0.01 × 60000 ms gives the 600 ms interval asserted next.
			program.Type("_tb8", "0.01");
			program.Press("_btndown");
			Assert.Equal(600, program.Control<Timer>("_timer1").Interval);
			// Nothing is pressed after this: the box appears once a tick of _timer1 downloads the
			// changed page.
			server.Page(Page.Replace("P10a1Bc", "P10a1Bd"));
			Assert.Equal(": NEOCP UPDATE", program.Answer("OK"));
			Assert.Equal("UPDATE", program.Text("_label5"));
		}
	}

	[Fact]
	public void SoundOnPlaysOnAChangeWithoutAnErrorBox()
	{
		using (RunningProgram program = new RunningProgram())
		{
			program.Answer("OK");
			// With the sound on, the next change also plays the sound, which is looked for in the
			// b4pdir that RunningProgram set; the null Box afterwards shows this raised no error.
			program.Press("_sonido");
			server.Page(Page.Replace("P10a1Bc", "P10a1Bd"));
			program.Press("_btndown");
			Assert.Equal(": NEOCP UPDATE", program.Answer("OK"));
			Assert.Null(program.Box());
		}
	}

	[Fact]
	public void MissingPageShowsTheErrorBoxAndYesGoesOn()
	{
		using (RunningProgram program = new RunningProgram())
		{
			program.Answer("OK");
			// Deleting the page makes the server answer 404. The error is reported against
			// _btndown_click, and after Yes the next press downloads normally.
			server.Page(null);
			program.Press("_btndown");
			Assert.StartsWith("Basic4ppc: An error occurred on sub _btndown_click.", program.Answer("Yes"));
			server.Page(Page.Replace("P10a1Bc", "P10a1Bd"));
			program.Press("_btndown");
			Assert.Equal(": NEOCP UPDATE", program.Answer("OK"));
		}
	}

	//the words _revisapalabra keeps, drops and rewrites, and the change that _procesar_click looks for
	[Fact]
	public void RulesOfTheListAndOfAChange()
	{
		// The page has no objects, and its one line shows "NO DATA AT THE MOMENT" in place of "at
		// the moment.".
		server.Page("(discovery date, rough current position and magnitude given):\nThere are no objects at the moment.\n<p><hr><p><center>Select your viewing point:</center>\n");
		using (RunningProgram program = new RunningProgram())
		{
			program.Answer("OK");
			Assert.Equal(Dashes + "There are no objects NO DATA AT THE MOMENT ", program.Text("_textbox31"));
			server.Page(Page);
			program.Press("_btndown");
			// Going from no objects to two counts as a change, so this alert has to be answered.
			program.Answer("OK");
			// Only the second object changes, so no box appears. Its line keeps the new year but
			// leaves out every word of the markup put in place of Suspected, ending in two spaces.
			server.Page(Page.Replace("K08W03F 2008", "K08W03F 2009").Replace("Suspected", "<b>[1 CHECKED <sup>2</sup> br>x"));
			program.Press("_btndown");
			Assert.Null(program.Box());
			Assert.EndsWith("K08W03F 2009 11 19.3 update Nov. 21.03 UT * one night  ", program.Text("_textbox31"));
		}
	}
}
