using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dbasic;
using Dbasic.EnhancedControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//the NEOCP stand-in on a free port, serving a folder of the tests' own; the program reaches it as its proxy
public class NeocpServer : IDisposable
{
	/// <summary>
	/// A GUID in the name keeps this fixture's pages apart from any other run's.
	/// </summary>
	private string folder = Path.Combine(Path.GetTempPath(), "neocp-" + Guid.NewGuid().ToString("N"));
	private Process process;

	public NeocpServer()
	{
		Directory.CreateDirectory(Path.Combine(folder, "iau", "NEO"));
		// Port 0 lets the system choose a free port; it is released again so server.py can bind
		// it.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		string root = AppDomain.CurrentDomain.BaseDirectory;
		// This walks up from the test output folder until a parent holds stubs/neocp/server.py.
		while (!File.Exists(Path.Combine(root, "stubs", "neocp", "server.py")))
			root = Path.GetDirectoryName(root);
		process = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(root, "stubs", "neocp", "server.py") + "\" " + port + " \"" + folder + "\"") { UseShellExecute = false });
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		// This blocks until the server accepts a connection, at most 200 × 50 ms = 10 s.
		RunningProgram.Wait(() =>
		{
			try
			{
				new TcpClient("127.0.0.1", port).Close();
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		});
	}

	//null takes the page away (404)
	public void Page(string text)
	{
		string page = Path.Combine(folder, "iau", "NEO", "ToConfirm.html");
		if (text == null)
			File.Delete(page);
		else
			File.WriteAllText(page, text);
	}

	public void Dispose()
	{
		process.Kill();
		Directory.Delete(folder, true);
	}
}

[CollectionDefinition("program")]
public class ProgramCollection : ICollectionFixture<NeocpServer>
{
}

//the program as Main starts it, on an STA thread of its own
public class RunningProgram : IDisposable
{
	public b4p b4p;
	public CEnhancedForm form;
	private Thread thread;

	public RunningProgram()
	{
		// Main is non-public and static, so reflection calls it with an empty argument array.
		thread = new Thread(() => typeof(b4p).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] }));
		// Windows Forms and its message boxes need an STA thread.
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		form = Wait(() => Forms().OfType<CEnhancedForm>().FirstOrDefault());
		b4p = form.b4p;
		//the test host is not beside NEOCPAlert.exe and its sonido.wav
		b4p.b4pdir = AppDomain.CurrentDomain.BaseDirectory;
	}

	public static T Wait<T>(Func<T> found)
	{
		// A default result (null, false, 0) means "not yet". After 200 tries, about 10 s, this
		// throws TimeoutException.
		for (int i = 0; i < 200; i++)
		{
			T result = found();
			if (!Equals(result, default(T)))
				return result;
			Thread.Sleep(50);
		}
		throw new TimeoutException();
	}

	private static Form[] Forms()
	{
		try
		{
			// OpenForms can change while the program's thread opens or closes a form, and
			// enumeration then throws; an empty array means "try again".
			return Application.OpenForms.Cast<Form>().ToArray();
		}
		catch (InvalidOperationException)
		{
			return new Form[0];
		}
	}

	public T Control<T>(string name)
	{
		return (T)b4p.htControls[name];
	}

	public string Text(string name)
	{
		// Controls belong to the program's thread, so every read and write goes through Invoke.
		return (string)form.Invoke((Func<string>)(() => Control<Control>(name).Text));
	}

	public void Type(string name, string text)
	{
		form.Invoke((Action)(() => Control<Control>(name).Text = text));
	}

	//returns when the click is done or waits on a message box
	public void Press(string button)
	{
		// BeginInvoke keeps a click that opens a modal box from blocking the test. The empty
		// Invoke returns once the click ends or the box's message loop runs it.
		form.BeginInvoke((Action)(() => Control<Button>(button).PerformClick()));
		form.Invoke((Action)(() => { }));
	}

	public Form Box()
	{
		// The box type is matched by name, and its text is read from a private field.
		return Forms().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
	}

	//answers the message box that shows, and returns its caption and text
	public string Answer(string button)
	{
		Form box = Wait(Box);
		string said = box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
		box.Invoke((Action)(() => box.Controls.OfType<Button>().First(b => b.Text == button).PerformClick()));
		// This waits until the program has left this box, or has quit.
		Wait(() => b4p.quitFlag || !InBox());
		return said;
	}

	//true while the program's thread waits in a message box, false once it waits for input again or has ended
	private bool InBox()
	{
		// The stack of the program's thread, taken while it runs this call, shows whether it is
		// nested inside MessageBox.Show.
		IAsyncResult result = form.BeginInvoke((Func<bool>)(() => new StackTrace().ToString().Contains("MessageBox.Show")));
		// If the thread has ended, the queued call never runs, so the loop also stops on a dead
		// thread.
		while (!result.IsCompleted && thread.IsAlive)
			Thread.Sleep(10);
		return result.IsCompleted && (bool)form.EndInvoke(result);
	}

	public bool Ended()
	{
		return thread.Join(10000);
	}

	public void Dispose()
	{
		if (!thread.IsAlive)
			return;
		// Leftover boxes are answered with their first button, so the queued Close can run.
		while (Box() != null)
			Answer(Box().Controls.OfType<Button>().First().Text);
		form.BeginInvoke((Action)form.Close);
		Ended();
	}
}
