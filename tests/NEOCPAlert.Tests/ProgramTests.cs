/*
 * Checks the window the program opens, its buttons and labels, the Basic4ppc error box, and
 * closing the program. Each test runs a RunningProgram against the shared NeocpServer, which the
 * constructor first gives DownloadTests.Page, so the start-up download finds the usual two
 * objects.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

//the window and the Basic4ppc runtime
[Collection("program")]
public class ProgramTests
{
	private NeocpServer server;

	public ProgramTests(NeocpServer server)
	{
		this.server = server;
		server.Page(DownloadTests.Page);
	}

	[Fact]
	public void StartOpensTheWindowWithItsControlsAndTimer()
	{
		using (RunningProgram program = new RunningProgram())
		{
			Assert.Equal(": NEOCP UPDATE", program.Answer("OK"));
			Assert.Equal("NEOCP Alert Beta", program.form.Text);
			// The stub form takes this size from b4p.screenX and screenY.
			Assert.Equal(new Size(798, 548), program.form.ClientSize);
			Assert.Equal(new[] { "NO CHANGES", "SOUND OFF", "Update every", "minutes", "20", "CLEAR NOTICE", "SOUND", "UPDATE" },
				new[] { "_label5", "_label6", "_label7", "_label8", "_tb8", "_bt7", "_sonido", "_btndown" }.Select(program.Text));
			Timer timer = program.Control<Timer>("_timer1");
			// The 20 minutes of _tb8 times 60000 ms.
			Assert.Equal(1200000, timer.Interval);
			Assert.True(timer.Enabled);
		}
	}

	[Fact]
	public void SoundPressesTurnTheLabelOnAndOff()
	{
		using (RunningProgram program = new RunningProgram())
		{
			program.Answer("OK");
			program.Press("_sonido");
			Assert.Equal("SOUND ON", program.Text("_label6"));
			program.Press("_sonido");
			Assert.Equal("SOUND OFF", program.Text("_label6"));
		}
	}

	[Fact]
	public void ClearNoticeSetsTheLabelBackToNoChanges()
	{
		using (RunningProgram program = new RunningProgram())
		{
			program.Answer("OK");
			// Typing into the label stands in for an alert having set it.
			program.Type("_label5", "UPDATE");
			program.Press("_bt7");
			Assert.Equal("NO CHANGES", program.Text("_label5"));
		}
	}

	[Fact]
	public void ErrorBoxYesGoesOnWithTheTimerRunning()
	{
		using (RunningProgram program = new RunningProgram())
		{
			program.Answer("OK");
			// An empty minutes box makes _ajustetiempo fail. While its error box is open the timer
			// stays disabled, and Yes enables it again.
			program.Type("_tb8", "");
			program.Press("_btndown");
			Assert.False(program.Control<Timer>("_timer1").Enabled);
			Assert.StartsWith("Basic4ppc: An error occurred on sub _ajustetiempo.", program.Answer("Yes"));
			Assert.True(program.Control<Timer>("_timer1").Enabled);
			program.Press("_sonido");
			Assert.Equal("SOUND ON", program.Text("_label6"));
		}
	}

	[Fact]
	public void ErrorBoxNoAtStartEndsTheProgram()
	{
		// With no page, the start-up download fails before any alert. Answering No ends the thread
		// running Main and sets quitFlag.
		server.Page(null);
		using (RunningProgram program = new RunningProgram())
		{
			Assert.StartsWith("Basic4ppc: An error occurred on sub _btndown_click.", program.Answer("No"));
			Assert.True(program.Ended());
			Assert.True(program.b4p.quitFlag);
		}
	}

	[Fact]
	public void CloseRunsCloseProgramAndEnds()
	{
		using (RunningProgram program = new RunningProgram())
		{
			program.Answer("OK");
			// Closes the form on its own thread. The stub form's FormClosed handler calls
			// CloseProgram because this is the main form, and the controls table is found empty
			// afterwards.
			program.form.BeginInvoke((System.Action)program.form.Close);
			Assert.True(program.Ended());
			Assert.True(program.b4p.quitFlag);
			Assert.Empty(program.b4p.htControls);
		}
	}
}
