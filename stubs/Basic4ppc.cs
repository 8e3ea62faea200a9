// Stand-in for the Basic4ppc desktop runtime that src/b4p.cs is compiled against:
// the controls, streams and helpers that b4p.cs calls, on Windows Forms.
// Written from the calls in b4p.cs; it is not Basic4ppc's own runtime.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Dbasic
{
	public interface IStream
	{
		void Close();
	}

	public class CStreamWriter : StreamWriter, IStream
	{
		public CStreamWriter(string path, bool append, Encoding encoding) : base(path, append, encoding)
		{
		}
	}

	public class CStreamReader : StreamReader, IStream
	{
		public CStreamReader(string path, Encoding encoding) : base(path, encoding)
		{
		}
	}

	public class CCompareNumbers : IComparer
	{
		public int Compare(object x, object y)
		{
			return Convert.ToDouble(x, b4p.cul).CompareTo(Convert.ToDouble(y, b4p.cul));
		}
	}

	public class Other
	{
		public Other(b4p b4p)
		{
		}

		public void Sound(string file)
		{
			System.Media.SoundPlayer player = new System.Media.SoundPlayer(file);
			//loads here, so that a missing file fails in the sub that plays it
			player.Load();
			player.Play();
		}
	}
}

namespace Dbasic.EnhancedControls
{
	public interface IEnhancedControl
	{
		void AddRunTimeEvent(string eventName, string subName);
	}

	public class CEnhancedObject
	{
		//object to the name that b4p.cs gave it
		public Hashtable htShemotAzamim = new Hashtable();
		private b4p b4p;

		public CEnhancedObject(b4p b4p)
		{
			this.b4p = b4p;
		}

		public void AddRunTimeEvent(object control, string name, string eventName, string subName)
		{
			b4p.del0 sub = (b4p.del0)b4p.htSubs[subName];
			EventHandler handler = delegate(object sender, EventArgs e) { sub(); };
			EventInfo info = control.GetType().GetEvent(eventName);
			info.AddEventHandler(control, Delegate.CreateDelegate(info.EventHandlerType, handler.Target, handler.Method));
		}

		//joins the event to the sub <name>_<subEnd> when the program has it
		public void AddEvent(IEnhancedControl control, string name, string eventName, string subEnd)
		{
			if (b4p.htSubs.Contains(name + "_" + subEnd))
				control.AddRunTimeEvent(eventName, name + "_" + subEnd);
		}
	}

	public class CEnhancedForm : Form, IEnhancedControl
	{
		public string name;
		public b4p b4p;
		public Graphics graphics;

		public CEnhancedForm(b4p b4p)
		{
			this.b4p = b4p;
			ClientSize = new Size(b4p.screenX, b4p.screenY);
			BackgroundImage = new Bitmap(b4p.screenX, b4p.screenY);
			graphics = Graphics.FromImage(BackgroundImage);
			FormClosed += delegate(object sender, FormClosedEventArgs e)
			{
				if (this == b4p.mainForm)
					b4p.CloseProgram();
			};
		}

		public void show()
		{
			if (b4p.mainForm == null)
				b4p.mainForm = this;
			b4p.shownForm = this;
			Show();
		}

		public void AddEvents()
		{
			b4p.CEnhancedObject.AddEvent(this, name, "Shown", "show");
		}

		public void AddRunTimeEvent(string eventName, string subName)
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}
	}

	public class CEnhancedLabel : Label
	{
		public string name;

		public CEnhancedLabel(b4p b4p)
		{
		}
	}

	public class CEnhancedButton : Button, IEnhancedControl
	{
		public string name;
		private b4p b4p;

		public CEnhancedButton(b4p b4p)
		{
			this.b4p = b4p;
		}

		public void AddEvents()
		{
			b4p.CEnhancedObject.AddEvent(this, name, "Click", "click");
		}

		public void AddRunTimeEvent(string eventName, string subName)
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}
	}

	public class CEnhancedTextBox : TextBox, IEnhancedControl
	{
		public string name;
		private b4p b4p;

		public CEnhancedTextBox(b4p b4p)
		{
			this.b4p = b4p;
		}

		public bool multiline
		{
			set { Multiline = value; }
		}

		public void AddEvents()
		{
			b4p.CEnhancedObject.AddEvent(this, name, "GotFocus", "gotfocus");
			b4p.CEnhancedObject.AddEvent(this, name, "LostFocus", "lostfocus");
		}

		public void AddRunTimeEvent(string eventName, string subName)
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}
	}

	public class CEnhancedTimer : Timer, IEnhancedControl
	{
		public string name;
		private b4p b4p;

		public CEnhancedTimer(b4p b4p)
		{
			this.b4p = b4p;
		}

		public void AddEvents()
		{
			b4p.CEnhancedObject.AddEvent(this, name, "Tick", "tick");
		}

		public void AddRunTimeEvent(string eventName, string subName)
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}
	}
}
