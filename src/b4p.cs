/*
 * Polls a web page on a timer and cuts out the block of lines between a start marker line and an
 * end marker line. When the first line of that block differs from the previous fetch, it shows an
 * alert and can play a sound. The constructor builds the form and its controls and sets the
 * globals; _app_start then runs the first download, and each timer tick repeats it through
 * _btndown_click. That method passes the page to _procesar_click, which calls _analizaletras for
 * each stored line, which calls _revisapalabra for each word; the words are rewritten, filtered
 * and appended to the large text box. These steps share state through fields rather than
 * parameters, and numbers are kept as strings that are parsed with the fixed en-US culture each
 * time they are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Dbasic.EnhancedControls;

namespace Dbasic
{
	/// <summary>
	/// Holds the whole program: the form and its controls, tables that map names to controls, subs
	/// and open streams, and the string-valued globals that the subs read and write.
	/// </summary>
	public class b4p
	{
		/// <summary>
		/// Each sub takes zero to three strings and returns a string; every sub in this class has
		/// the zero-argument shape and returns "".
		/// </summary>
		public delegate string del0();
		public delegate string del1(string a);
		public delegate string del2(string a, string b);
		public delegate string del3(string a, string b, string c);

		public System.Collections.CaseInsensitiveComparer caseNotCompare;
		public System.Collections.Comparer caseCompare;
		public CCompareNumbers numbersCompare;
		private Other Other;
		public string dateFormat;
		public string timeFormat;
		public string b4pdir;
		private string[] var_args;
		/// <summary>
		/// The fixed en-US culture makes every string-to-number conversion and back use '.' as the
		/// decimal point, whatever the machine's locale is.
		/// </summary>
		public static CultureInfo cul = new CultureInfo("en-US", false);
		public CEnhancedForm mainForm = null;
		public CEnhancedForm shownForm = null;
		public Color transColor = Color.Violet;
		public SolidBrush foreBrush = new System.Drawing.SolidBrush(Color.Violet);
		public CEnhancedObject CEnhancedObject = null;
		public bool quitFlag = false;
		/// <summary>
		/// Maps a sub name to a del0 delegate for that sub; initialize fills it, and a duplicate
		/// name would make Hashtable.Add throw.
		/// </summary>
		public Hashtable htSubs = new Hashtable();
		/// <summary>
		/// Maps a control name to its object; ShowError and CloseProgram walk this table to find
		/// timers, forms and disposables.
		/// </summary>
		public Hashtable htControls = new Hashtable();
		public ASCIIEncoding ae = new ASCIIEncoding();
		public string sender = "";
		/// <summary>
		/// Maps a stream key to an open stream. The file subs use the key "c1" and remove it after
		/// closing, so the next Add does not throw on a duplicate key.
		/// </summary>
		public Hashtable htStreams = new Hashtable();
		private string[] localVars = null;
		private Random rnd = new Random();
		public System.Collections.ArrayList alFormsDisplayOrder = null;
		public int screenY = 268;
		public int screenX = 238;
		public string icon = "";
		private CEnhancedForm _form1 = null;
		private CEnhancedLabel _label8 = null;
		private CEnhancedTextBox _tb8 = null;
		private CEnhancedLabel _label7 = null;
		private CEnhancedLabel _label6 = null;
		private CEnhancedButton _sonido = null;
		private CEnhancedButton _btndown = null;
		private CEnhancedButton _bt7 = null;
		private CEnhancedLabel _label5 = null;
		private CEnhancedTimer _timer1 = null;
		private CEnhancedTextBox _textbox3 = null;
		private CEnhancedTextBox _tb6 = null;
		private CEnhancedTextBox _tb4 = null;
		private CEnhancedTextBox _textbox31 = null;
		private HTTP.WebResponse _response = null;
		private HTTP.WebRequest _request = null;

		private object var_palabras = null;
		private object var_linearef = null;
		/// <summary>
		/// Both hold string arrays of page lines indexed from 1, where slot 0 is never written:
		/// var_neonuevo holds the lines from the current fetch and var_neoviejo holds those from
		/// the previous one.
		/// </summary>
		private object var_neonuevo = null;
		private object var_neoviejo = null;
		/// <summary>
		/// A string array with 1000 slots holding the words of one line; _analizaletras clears it
		/// and fills it, and _revisapalabra rewrites one slot.
		/// </summary>
		private object var_word = null;
		private string var_neopass = "";
		/// <summary>
		/// Counts the lines stored for the current fetch. _procesar_click increments it before each
		/// store, so the first line lands at index 1, and resets it to "0" when it finishes.
		/// </summary>
		private string var_cneos = "";
		private string var_encontradas = "";
		private string var_a = "";
		private string var_sonidoactivo = "";
		private string var_direcciones = "";
		/// <summary>
		/// Counts sound-button clicks and cycles from 1 to 2 and back to 0.
		/// </summary>
		private string var_contad = "";
		private string var_conta = "";
		private string var_pl = "";
		/// <summary>
		/// Set to "1" while the loop in _procesar_click is inside the marked block, and back to "0"
		/// when it reaches the end marker.
		/// </summary>
		private string var_comienzo = "";
		private string var_ttiempo = "";
		private string var_url = "";
		private string var_anletra = "";
		/// <summary>
		/// These hold numbers stored as strings. var_a is the index of the line that _analizaletras
		/// reads, and var_palabra is the index of the word that _revisapalabra works on.
		/// </summary>
		private string var_i = "";
		private string var_palabra = "";
		private string var_result = "";

		private string cPPC = "false";

		[STAThread]
		static void Main(string[] args)
		{
			new b4p(args);	
		}

		public b4p(string[] args)
		{
			try
			{
				var_args = args;
				CEnhancedObject = new CEnhancedObject(this);
				Other = new Other(this);
				dateFormat = "MM/dd/yyyy";
				timeFormat = "HH:mm";
				b4pdir = Application.StartupPath;
				cPPC = "false";
				alFormsDisplayOrder = new System.Collections.ArrayList();
				initialize();
				_globals();
				_app_start();
				if (shownForm != null) Application.Run(shownForm);
			}
			catch (Exception exc)
			{
				MessageBox.Show("Error loading program.\n" + exc.Message, "Basic4ppc",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Hand,
					System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
		}

		private void AddRuntimeEvent(string name, string eventName, string subName)
		{
			//if EnhController...
			if (htControls[name] is IEnhancedControl)
				((IEnhancedControl)htControls[name]).AddRunTimeEvent(eventName, subName);
			else
				CEnhancedObject.AddRunTimeEvent(htControls[name], name, eventName, subName);
		}

		public bool CompareEqual (string lSide, string rSide)
		{
			//compare if two strings are equal
			//there is one exception:
			//in vb there is automatic type cast from numbers into strings,
			//and we must take this to account while comparing.
			//so if we compare "" and 0 - it returns true
			if (lSide == "" && rSide == "0") return true;
			else if (lSide == "0" && rSide == "") return true;
			else		return (lSide == rSide);
		}

		/// <summary>
		/// Returns true when the program is quitting, either because quitFlag was already set (then
		/// no dialog is shown) or because the user answered No.
		/// </summary>
		public bool ShowError(Exception ex, string subName)
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

			if (quitFlag) return true;

			//find all opened timers
			ArrayList allOpenedTimers = new ArrayList();
			// Every enabled timer is stopped while the modal dialog is open so that its ticks
			// cannot raise more errors; only these timers are restarted after the user answers
			// Yes.
			foreach (DictionaryEntry item in htControls)
			{
				object controlObj = item.Value;
				if (controlObj is System.Windows.Forms.Timer && ((System.Windows.Forms.Timer)controlObj).Enabled)
				{
					((System.Windows.Forms.Timer)controlObj).Enabled = false;
					allOpenedTimers.Add(controlObj);
				}
			}

			if (MessageBox.Show("An error occurred on sub " + subName + ".\r\n\r\n" + ex.Message +
				"\r\nContinue?", "Basic4ppc",
				System.Windows.Forms.MessageBoxButtons.YesNo,
				System.Windows.Forms.MessageBoxIcon.Hand,
				System.Windows.Forms.MessageBoxDefaultButton.Button1) == DialogResult.No)
			{
				quitFlag = true;
				if (mainForm != null) mainForm.Close();
				return true;
			}

			foreach (System.Windows.Forms.Timer timer in allOpenedTimers)
				timer.Enabled = true;
			return false;
		}

		/// <summary>
		/// Closes the streams before the controls. Every form except mainForm is closed, timers are
		/// stopped, and anything disposable is disposed; a failing Dispose is ignored so that the
		/// loop reaches every control.
		/// </summary>
		public void CloseProgram()
		{
			quitFlag = true;
			shownForm = null;
			if (CEnhancedObject.htShemotAzamim != null)
				CEnhancedObject.htShemotAzamim.Clear();

            foreach (System.Collections.DictionaryEntry item in htStreams)
                ((IStream)item.Value).Close();
            htStreams.Clear();

			foreach (System.Collections.DictionaryEntry item in htControls)
			{

				object controlObj = item.Value;
				if (controlObj is Dbasic.EnhancedControls.CEnhancedForm && controlObj != mainForm)
				{
					((Form)controlObj).Close();
				}
				else if (controlObj is System.Windows.Forms.Timer)
				{
					((System.Windows.Forms.Timer)controlObj).Enabled = false;
				}
				try
				{
					if (controlObj != null && controlObj is System.IDisposable)
						((System.IDisposable)controlObj).Dispose();
				}
				catch{}
			}
			htControls.Clear();
			GC.Collect();
			Application.ExitThread();
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}


		/// <summary>
		/// Must run after initialize because it writes _tb8. Setting "20" here makes the first poll
		/// interval 20 minutes.
		/// </summary>
		private string _globals()
		{
			try
			{
				var_url = "http://cfa-www.harvard.edu/iau/NEO/ToConfirm.html";
				// The line arrays start with 50 slots and the word array with 1000 slots;
				// _procesar_click grows both line arrays when a page has more lines than that.
				var_palabras = new string[0];
				var_linearef = new string[10];

				var_neonuevo = new string[50];
				var_neoviejo = new string[50];
				var_word = new string[1000];
				var_i = "0";
				var_anletra = "";
				var_conta = "0";
				var_encontradas = "0";
				var_pl = "";
				var_direcciones = "0";
				var_comienzo = "0";
				var_cneos = "0";
				var_result = "";
				var_neopass = "0";
				var_a = "0";
				var_palabra = "0";
				var_contad = "0";
				var_sonidoactivo = "0";
				_tb8.Text = "20";
				var_ttiempo = _tb8.Text;
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_globals");
				return "";
			}
		}

		/// <summary>
		/// Toggles sound on odd clicks and off on even clicks. For example, first click: contad
		/// "0"→"1", sound "1", label ON; second click: contad "2", sound "0", label OFF, contad
		/// reset to "0".
		/// </summary>
		private string _sonido_click()
		{
			try
			{
				var_contad = (Convert.ToDouble(var_contad != "" ? var_contad : "0", cul) + 1).ToString(cul);

				if (CompareEqual(var_contad, "1"))
				{
					if (CompareEqual(var_sonidoactivo, "0"))
					{
						var_sonidoactivo = "1";
					}
					_label6.Text = "SOUND ON";
				
				}
				if (CompareEqual(var_contad, "2"))
				{
					if (CompareEqual(var_sonidoactivo, "1"))
					{
						var_sonidoactivo = "0";
					}
					_label6.Text = "SOUND OFF";
				
					var_contad = "0";
				}
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_sonido_click");
				return "";
			}
		}

		private string _form1_show()
		{
			try
			{
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_form1_show");
				return "";
			}
		}

		private string _procesar_click()
		{
			string a = "";
			string b = "";
			string c = "";
			string d = "";
			string e = "";
			string f = "";
			string g = "";
			string i = "";
			string j = "";
			try
			{
				_tb4.Text = var_result.Length.ToString(cul);
				// Splitting on '\n' alone leaves any '\r' on the end of each line, and that
				// affects the exact-match checks against the marker lines below.
				var_palabras = var_result.Split('\n');
				// Grows var_neoviejo to the line count and gives var_neonuevo a new array of the
				// same length. This keeps the store index var_cneos in range, because it can reach
				// at most the line count minus one.
				if (((Array)var_palabras).GetLength(0) > ((string[])var_neoviejo).Length)
				{
					string[] k = (string[])var_neoviejo;
					Array.Resize(ref k, ((Array)var_palabras).GetLength(0));
					var_neoviejo = k;
					var_neonuevo = new string[k.Length];
				}
				// Shows the line count minus one. The loop below runs from index 0 to that value,
				// so it visits every element of the split array.
				_tb6.Text = (((Array)var_palabras).GetLength(0) - 1).ToString(cul);
				var_i = "0";
				// The loop counter lives in the string var_i. Each step parses var_i, adds 1 and
				// writes the result back, and the condition is checked on the parsed double.
				for (double i_CSF = Convert.ToDouble(var_i, cul); (i_CSF <= ((Array)var_palabras).GetLength(0) - 1); i_CSF = Convert.ToDouble(var_i, cul) + 1, var_i = i_CSF.ToString(cul))
				{
					a = ((string[])var_palabras)[Convert.ToInt32(var_i != "" ? var_i : "0", cul)];
					if (!CompareEqual((a == null ? "" : a), ""))
					{
						f = ((string[])var_palabras)[Convert.ToInt32(var_i != "" ? var_i : "0", cul)];
						// Keeps the first character of every non-empty line in var_pl.
						var_pl = ((f == null ? "" : f)[0]).ToString(cul);
					}
					i = ((string[])var_palabras)[Convert.ToInt32(var_i != "" ? var_i : "0", cul)];
					if (CompareEqual((i == null ? "" : i), "(discovery date, rough current position and magnitude given):"))
					{
						var_comienzo = "1";
					}
					// The start marker line itself is skipped. Lines after it are stored until the
					// end marker line, which sets var_comienzo back to "0" before the store check,
					// so the end marker is not stored either.
					if (CompareEqual(var_comienzo, "1") && !(CompareEqual(((b = ((string[])var_palabras)[Convert.ToInt32(var_i != "" ? var_i : "0", cul)]) == null ? "" : b), "(discovery date, rough current position and magnitude given):")))
					{
						g = ((string[])var_palabras)[Convert.ToInt32(var_i != "" ? var_i : "0", cul)];
						if (CompareEqual((g == null ? "" : g), "<p><hr><p><center>Select your viewing point:</center>"))
						{
							var_comienzo = "0";
						}
						if (CompareEqual(var_comienzo, "1"))
						{
							var_cneos = (Convert.ToDouble(var_cneos != "" ? var_cneos : "0", cul) + 1).ToString(cul);
							((string[])var_neonuevo)[Convert.ToInt32(var_cneos != "" ? var_cneos : "0", cul)] = ((c = ((string[])var_palabras)[Convert.ToInt32(var_i != "" ? var_i : "0", cul)]) == null ? "" : c);
							// Only the first stored line is compared with the previous fetch. For
							// example, on the first run var_neoviejo[1] is still null and reads as
							// "", so a non-empty first line counts as a change.
							if (CompareEqual(var_cneos, "1"))
							{
								if (!CompareEqual((j = ((string[])var_neonuevo)[1]) != null ? j : "", ((d = ((string[])var_neoviejo)[1]) == null ? "" : d)))
								{
									// The timer is stopped while the modal message box is open, so
									// no new download starts until the user closes it.
									_timer1.Enabled = false;
									var_neopass = (Convert.ToDouble(var_neopass != "" ? var_neopass : "0", cul) + 1).ToString(cul);
									// var_neopass counts the changes detected. Requiring a value
									// above 1 keeps the label from showing UPDATE for the very
									// first detection after start-up.
									if (Convert.ToDouble(var_neopass != "" ? var_neopass : "0", cul) > 1)
									{
										_label5.Text = "UPDATE";
									}
									if (CompareEqual(var_sonidoactivo, "1"))
									{
										Other.Sound(System.IO.Path.Combine(b4pdir, "sonido.wav"));
									}
									MessageBox.Show("NEOCP UPDATE", "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
									_timer1.Enabled = true;
								}
							}
						}
					}

				}
				// Rebuilds the output box from scratch on each fetch. Each stored line is analysed
				// through the shared index var_a and then copied into var_neoviejo, which becomes
				// the baseline for the next comparison.
				_textbox31.Text = "";
				var_a = "1";
				for (double a_CSF = Convert.ToDouble(var_a, cul); (a_CSF <= Convert.ToDouble(var_cneos != "" ? var_cneos : "0", cul)); a_CSF = Convert.ToDouble(var_a, cul) + 1, var_a = a_CSF.ToString(cul))
				{

					_analizaletras();
					((string[])var_neoviejo)[Convert.ToInt32(var_a != "" ? var_a : "0", cul)] = ((e = ((string[])var_neonuevo)[Convert.ToInt32(var_a != "" ? var_a : "0", cul)]) == null ? "" : e);
				}
				// Resetting the counter makes the next fetch store its lines from index 1 again.
				var_cneos = "0";
				return "";
			}
			catch (Exception ee)
			{
				ShowError(ee, "_procesar_click");
				return "";
			}
		}

		private string _ajustetiempo()
		{
			try
			{
				// Converts minutes to milliseconds; for example, "20" gives 20 × 60 × 1000 =
				// 1200000. Text that is not a number throws here and is reported through
				// ShowError.
				var_ttiempo = (Convert.ToDouble(_tb8.Text, cul) * 60 * 1000).ToString(cul);
				_timer1.Interval = Convert.ToInt32(var_ttiempo != "" ? var_ttiempo : "0", cul);
				_timer1.Enabled = true;
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_ajustetiempo");
				return "";
			}
		}

		/// <summary>
		/// Splits line var_a of var_neonuevo into words on single spaces and passes each word to
		/// _revisapalabra through the shared index var_palabra. Two spaces in a row produce an
		/// empty word; for example, "ab  c" yields "ab", "" and "c".
		/// </summary>
		private string _analizaletras()
		{
			string a = "";
			string b = "";
			string c = "";
			string d = "";
			string e = "";
			string f = "";
			string g = "";
			string h = "";
			string i = "";
			string j = "";
			try
			{
				// Writes a dashed separator line before the words of each stored line.
				_textbox31.Text = _textbox31.Text + "----------------------------------------------------------------------------------------------------------------------------------------------------------------------------------" + System.Environment.NewLine;
				var_palabra = "0";
				e = ((string[])var_neonuevo)[Convert.ToInt32(var_a != "" ? var_a : "0", cul)];
				a = (e == null ? "" : e);
				f = a.Length.ToString(cul);
				d = "0";
				// Clears all 1000 word slots so that text left from the previous line cannot be
				// appended to.
				for (double d_CSF = Convert.ToDouble(d, cul); (d_CSF <= 999); d_CSF = d_CSF + 1, d = d_CSF.ToString(cul))
				{

					((string[])var_word)[Convert.ToInt32(d != "" ? d : "0", cul)] = "";
				}
				b = "0";
				for (double b_CSF = Convert.ToDouble(b, cul); (b_CSF <= Convert.ToDouble(f != "" ? f : "0", cul) - 1); b_CSF = b_CSF + 1, b = b_CSF.ToString(cul))
				{

					g = (a[Convert.ToInt32(b != "" ? b : "0", cul)]).ToString(cul);
					if (!CompareEqual(g, " "))
					{
						((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)] = ((j = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : j) + g;
					}
					else
					{
						// Every space goes through this branch. It hands the word built so far to
						// _revisapalabra and moves on to the next slot.
						if (!(CompareEqual(((i = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : i), " ") && CompareEqual(((c = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : c), "") && CompareEqual(((h = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : h), "\n")))
						{
							_revisapalabra();
							var_palabra = (Convert.ToDouble(var_palabra != "" ? var_palabra : "0", cul) + 1).ToString(cul);
						}
					}

				}
				// The last word has no space after it, so it is handed over here once the loop
				// ends.
				_revisapalabra();
				return "";
			}
			catch (Exception ee)
			{
				ShowError(ee, "_analizaletras");
				return "";
			}
		}

		/// <summary>
		/// Each tick does a full download; _btndown_click then resets the interval from _tb8.
		/// </summary>
		private string _timer1_tick()
		{
			try
			{
				_btndown_click();
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_timer1_tick");
				return "";
			}
		}

		private string _bt7_click()
		{
			try
			{
				_label5.Text = "NO CHANGES";

				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_bt7_click");
				return "";
			}
		}

		/// <summary>
		/// Overwrites the file with the contents of _textbox3, but only when mpcdata.txt already
		/// exists in the startup folder; otherwise nothing is written.
		/// </summary>
		private string _guardar_click()
		{
			try
			{
				if (System.IO.File.Exists(System.IO.Path.Combine(b4pdir, "mpcdata.txt")))
				{
					htStreams.Add("c1", new CStreamWriter(System.IO.Path.Combine(b4pdir, "mpcdata.txt"), false, System.Text.Encoding.ASCII));
					((System.IO.StreamWriter)(htStreams["c1"])).WriteLine(_textbox3.Text);
					if (htStreams.Contains("c1"))
					{
						((IStream)htStreams["c1"]).Close();		
						htStreams.Remove("c1");		
						GC.Collect();
					}
				}
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_guardar_click");
				return "";
			}
		}

		/// <summary>
		/// Works on var_word[var_palabra]. It cuts the word to at most 7 characters and uses its
		/// first three characters as a key to rewrite it, then appends it to the output box unless
		/// it matches the skip list.
		/// </summary>
		private string _revisapalabra()
		{
			string a = "";
			string b = "";
			string c = "";
			string d = "";
			string e = "";
			string f = "";
			string g = "";
			string h = "";
			string i = "";
			string j = "";
			string k = "";
			string l = "";
			string m = "";
			try
			{
				d = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)];
				i = ((d == null ? "" : d).Length).ToString(cul);
				// For example, a word of length 10 has characters 7–9 removed, leaving the first
				// 7, and i becomes "7".
				if (Convert.ToDouble(i != "" ? i : "0", cul) > 7)
				{
					((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)] = ((c = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : c).Remove(7, Convert.ToInt32(Convert.ToDouble(i != "" ? i : "0", cul) - 7));
					i = "7";
				}
				// Words of 3 characters or fewer get the key "OK", which matches no rule, so only
				// words of 4 to 7 characters can be rewritten. For example, "Updated" has the key
				// "Upd" and becomes "update".
				if (Convert.ToDouble(i != "" ? i : "0", cul) > 3)
				{
					l = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)];
					k = (l == null ? "" : l).Remove(3, Convert.ToInt32(Convert.ToDouble(i != "" ? i : "0", cul) - 3));
				}
				else
				{
					k = "OK";
				}
				if (CompareEqual(k, "nig"))
				{
					((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)] = "* one night";
				}
				if (CompareEqual(k, "Add"))
				{
					((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)] = "added";
				}
				if (CompareEqual(k, "Upd"))
				{
					((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)] = "update";
				}
				if (CompareEqual(k, "br>"))
				{
					((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)] = "";
				}
				if (CompareEqual(k, "t m"))
				{
					((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)] = "";
				}
				if (CompareEqual(k, "mom"))
				{
					((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)] = "NO DATA AT THE MOMENT";
				}
				// The skip test checks the word after any rewrite and the key taken before it. A
				// word cleared to "" by the "br>" or "t m" rule is not in the list, so it still
				// adds a single space.
				if (!(CompareEqual(((e = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : e), "at") || CompareEqual(((j = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : j), "the") || CompareEqual(((m = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : m), "<br><b>") || CompareEqual(((b = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : b), "<br><in") || CompareEqual(((a = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : a), "CHECKED") || CompareEqual(((h = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : h), " ") || CompareEqual(((g = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : g), "<b>[1") || CompareEqual(k, "<su") || CompareEqual(k, "</s") || CompareEqual(k, "typ") || CompareEqual(k, "nam") || CompareEqual(k, "VAL")))
				{
					_textbox31.Text = _textbox31.Text + ((f = ((string[])var_word)[Convert.ToInt32(var_palabra != "" ? var_palabra : "0", cul)]) == null ? "" : f) + " ";
				}
				return "";
			}
			catch (Exception e_)
			{
				ShowError(e_, "_revisapalabra");
				return "";
			}
		}

		private string _leer_click()
		{
			string a = "";
			string b = "";
			string c = "";
			string d = "";
			try
			{
				if (System.IO.File.Exists(System.IO.Path.Combine(b4pdir, "mpcdata.txt")))
				{
					htStreams.Add("c1", new CStreamReader(System.IO.Path.Combine(b4pdir, "mpcdata.txt"), System.Text.Encoding.ASCII));
					c = ((System.IO.StreamReader)(htStreams["c1"])).ReadLine();
					b = ((c == null ? "@eof@" : c));		
					while ((!CompareEqual(b, "@eof@")))
					{
						a = a + b;		
						_textbox3.Text = a;
						d = ((System.IO.StreamReader)(htStreams["c1"])).ReadLine();
						b = ((d == null ? "@eof@" : d));	
					}
					if (htStreams.Contains("c1"))
					{
						((IStream)htStreams["c1"]).Close();		
						htStreams.Remove("c1");		
						GC.Collect();
					}
				}
				_form1.show();
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_leer_click");
				return "";
			}
		}

		/// <summary>
		/// Shows the form, arms the timer from _tb8 and then does the first download straight away
		/// instead of waiting for the first tick.
		/// </summary>
		private string _app_start()
		{
			try
			{
				_form1.show();
				_ajustetiempo();
				_btndown_click();
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_app_start");
				return "";
			}
		}

		/// <summary>
		/// Any earlier request and response entries are removed before the new ones are added,
		/// because Hashtable.Add throws on a key that is already present. If any step throws, the
		/// rest is skipped, including the interval reset at the end.
		/// </summary>
		private string _btndown_click()
		{
			try
			{
				htControls.Remove("_request");
				_request = new HTTP.WebRequest(var_url);		
				htControls.Add("_request", _request);		
				// Maps each object back to its name, and the Contains check prevents a
				// duplicate-key throw.
				if(!CEnhancedObject.htShemotAzamim.Contains(_request))
					CEnhancedObject.htShemotAzamim.Add(_request, "_request");		
				_request.Method = "GET";		
				_request.TimeOut = 300000;		
				htControls.Remove("_response");
				_response = new HTTP.WebResponse();		
				htControls.Add("_response", _response);		
				if(!CEnhancedObject.htShemotAzamim.Contains(_response))
					CEnhancedObject.htShemotAzamim.Add(_response, "_response");		
				// The download is synchronous, so the UI thread waits until the page arrives or
				// the request times out.
				_response.Value = _request.GetResponse();
				var_result = _response.GetString();
				_response.Close();
				_textbox3.Text = var_result;
				// The page is processed before the timer is re-armed, so the next interval is
				// counted from the end of this pass.
				_procesar_click();
				_ajustetiempo();
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_btndown_click");
				return "";
			}
		}

		private string _analizador2()
		{
			try
			{
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "_analizador2");
				return "";
			}
		}

		/// <summary>
		/// Registers each sub under its name and builds the form. Each control is added to the form
		/// and to htControls under the same name as its name field, so every name must be unique.
		/// </summary>
		private void initialize()
		{
			htSubs.Add("_analizador2", new del0(_analizador2));
			htSubs.Add("_btndown_click", new del0(_btndown_click));
			htSubs.Add("_app_start", new del0(_app_start));
			htSubs.Add("_leer_click", new del0(_leer_click));
			htSubs.Add("_revisapalabra", new del0(_revisapalabra));
			htSubs.Add("_guardar_click", new del0(_guardar_click));
			htSubs.Add("_bt7_click", new del0(_bt7_click));
			htSubs.Add("_timer1_tick", new del0(_timer1_tick));
			htSubs.Add("_analizaletras", new del0(_analizaletras));
			htSubs.Add("_ajustetiempo", new del0(_ajustetiempo));
			htSubs.Add("_procesar_click", new del0(_procesar_click));
			htSubs.Add("_form1_show", new del0(_form1_show));
			htSubs.Add("_sonido_click", new del0(_sonido_click));
			htSubs.Add("_globals", new del0(_globals));

			// The screen size replaces the default values set in the field initialisers.
			this.screenX = 798;
			this.screenY = 548;
			this.icon = "Asteroids.ico";

			_form1 = new CEnhancedForm(this);
			_form1.name = "_form1";
			_form1.Text = "NEOCP Alert Beta";
			_form1.BackColor = Color.Gainsboro;
			// Paints the back colour over the form's own graphics surface before any control is
			// added.
			_form1.graphics.FillRectangle(new SolidBrush(_form1.BackColor), 0, 0, _form1.Width, _form1.Height);
			_form1.AddEvents();
			htControls.Add("_form1", _form1);

			_label8 = new CEnhancedLabel(this);
			_label8.name = "_label8";
			_label8.Left = 635;
			_label8.Top = 15;
			_label8.Width = 60;
			_label8.Height = 20;
			_label8.Text = "minutes";
			_label8.BackColor = Color.Gainsboro;
			_label8.ForeColor = Color.Black;
			_label8.Enabled = true;
			_label8.Visible = true;
			_label8.Font = new Font(_label8.Font.Name, 9, _label8.Font.Style);
			_form1.Controls.Add(_label8);
			htControls.Add("_label8", _label8);

			_tb8 = new CEnhancedTextBox(this);
			_tb8.name = "_tb8";
			_tb8.Left = 580;
			_tb8.Top = 15;
			_tb8.Width = 55;
			_tb8.Height = 22;
			_tb8.Text = "";
			_tb8.BackColor = Color.White;
			_tb8.ForeColor = Color.Black;
			_tb8.Enabled = true;
			_tb8.Visible = true;
			_tb8.Font = new Font(_tb8.Font.Name, 9, _tb8.Font.Style);
			_tb8.multiline = false;
			_tb8.AddEvents();
			_form1.Controls.Add(_tb8);
			htControls.Add("_tb8", _tb8);

			_label7 = new CEnhancedLabel(this);
			_label7.name = "_label7";
			_label7.Left = 580;
			_label7.Top = 0;
			_label7.Width = 95;
			_label7.Height = 20;
			_label7.Text = "Update every";
			_label7.BackColor = Color.Gainsboro;
			_label7.ForeColor = Color.Black;
			_label7.Enabled = true;
			_label7.Visible = true;
			_label7.Font = new Font(_label7.Font.Name, 9, _label7.Font.Style);
			_form1.Controls.Add(_label7);
			htControls.Add("_label7", _label7);

			_label6 = new CEnhancedLabel(this);
			_label6.name = "_label6";
			_label6.Left = 390;
			_label6.Top = 5;
			_label6.Width = 105;
			_label6.Height = 35;
			_label6.Text = "SOUND OFF";
			_label6.BackColor = Color.Gainsboro;
			_label6.ForeColor = Color.Black;
			_label6.Enabled = true;
			_label6.Visible = true;
			_label6.Font = new Font(_label6.Font.Name, 10, _label6.Font.Style);
			_form1.Controls.Add(_label6);
			htControls.Add("_label6", _label6);

			_sonido = new CEnhancedButton(this);
			_sonido.name = "_sonido";
			_sonido.Left = 495;
			_sonido.Top = 5;
			_sonido.Width = 80;
			_sonido.Height = 30;
			_sonido.Text = "SOUND";
			_sonido.BackColor = Color.FromArgb(-2830136);
			_sonido.ForeColor = Color.Black;
			_sonido.Enabled = true;
			_sonido.Visible = true;
			_sonido.Font = new Font(_sonido.Font.Name, 9, _sonido.Font.Style);
			_sonido.AddEvents();
			_form1.Controls.Add(_sonido);
			htControls.Add("_sonido", _sonido);

			_btndown = new CEnhancedButton(this);
			_btndown.name = "_btndown";
			_btndown.Left = 695;
			_btndown.Top = 5;
			_btndown.Width = 95;
			_btndown.Height = 30;
			_btndown.Text = "UPDATE";
			_btndown.BackColor = Color.FromArgb(-2830136);
			_btndown.ForeColor = Color.Black;
			_btndown.Enabled = true;
			_btndown.Visible = true;
			_btndown.Font = new Font(_btndown.Font.Name, 9, _btndown.Font.Style);
			_btndown.AddEvents();
			_form1.Controls.Add(_btndown);
			htControls.Add("_btndown", _btndown);

			_bt7 = new CEnhancedButton(this);
			_bt7.name = "_bt7";
			_bt7.Left = 240;
			_bt7.Top = 5;
			_bt7.Width = 110;
			_bt7.Height = 30;
			_bt7.Text = "CLEAR NOTICE";
			_bt7.BackColor = Color.FromArgb(-2830136);
			_bt7.ForeColor = Color.Black;
			_bt7.Enabled = true;
			_bt7.Visible = true;
			_bt7.Font = new Font(_bt7.Font.Name, 9, _bt7.Font.Style);
			_bt7.AddEvents();
			_form1.Controls.Add(_bt7);
			htControls.Add("_bt7", _bt7);

			_label5 = new CEnhancedLabel(this);
			_label5.name = "_label5";
			_label5.Left = 5;
			_label5.Top = 3;
			_label5.Width = 230;
			_label5.Height = 35;
			_label5.Text = "NO CHANGES";
			_label5.BackColor = Color.Gainsboro;
			_label5.ForeColor = Color.Black;
			_label5.Enabled = true;
			_label5.Visible = true;
			_label5.Font = new Font(_label5.Font.Name, 20, _label5.Font.Style);
			_form1.Controls.Add(_label5);
			htControls.Add("_label5", _label5);

			// The timer starts disabled with a placeholder interval; _ajustetiempo later sets the
			// real interval from _tb8 and enables it.
			_timer1 = new CEnhancedTimer(this);
			_timer1.name = "_timer1";
			_timer1.Enabled = false;
			_timer1.Interval = 500;
			_timer1.AddEvents();
			htControls.Add("_timer1", _timer1);

			_textbox3 = new CEnhancedTextBox(this);
			_textbox3.name = "_textbox3";
			_textbox3.Left = 10;
			_textbox3.Top = 945;
			_textbox3.Width = 100;
			_textbox3.Height = 20;
			_textbox3.Text = "";
			_textbox3.BackColor = Color.White;
			_textbox3.ForeColor = Color.Black;
			_textbox3.Enabled = true;
			_textbox3.Visible = true;
			_textbox3.Font = new Font(_textbox3.Font.Name, 9, _textbox3.Font.Style);
			_textbox3.multiline = true;
			_textbox3.AddEvents();
			_form1.Controls.Add(_textbox3);
			htControls.Add("_textbox3", _textbox3);

			_tb6 = new CEnhancedTextBox(this);
			_tb6.name = "_tb6";
			_tb6.Left = 285;
			_tb6.Top = 885;
			_tb6.Width = 85;
			_tb6.Height = 22;
			_tb6.Text = "";
			_tb6.BackColor = Color.White;
			_tb6.ForeColor = Color.Black;
			_tb6.Enabled = true;
			_tb6.Visible = true;
			_tb6.Font = new Font(_tb6.Font.Name, 9, _tb6.Font.Style);
			_tb6.multiline = false;
			_tb6.AddEvents();
			_form1.Controls.Add(_tb6);
			htControls.Add("_tb6", _tb6);

			_tb4 = new CEnhancedTextBox(this);
			_tb4.name = "_tb4";
			_tb4.Left = 165;
			_tb4.Top = 875;
			_tb4.Width = 85;
			_tb4.Height = 22;
			_tb4.Text = "";
			_tb4.BackColor = Color.White;
			_tb4.ForeColor = Color.Black;
			_tb4.Enabled = true;
			_tb4.Visible = true;
			_tb4.Font = new Font(_tb4.Font.Name, 9, _tb4.Font.Style);
			_tb4.multiline = false;
			_tb4.AddEvents();
			_form1.Controls.Add(_tb4);
			htControls.Add("_tb4", _tb4);

			// The large multiline box that receives the separator lines and filtered words written
			// by _analizaletras and _revisapalabra.
			_textbox31 = new CEnhancedTextBox(this);
			_textbox31.name = "_textbox31";
			_textbox31.Left = 5;
			_textbox31.Top = 40;
			_textbox31.Width = 785;
			_textbox31.Height = 500;
			_textbox31.Text = "";
			_textbox31.BackColor = Color.White;
			_textbox31.ForeColor = Color.Black;
			_textbox31.Enabled = true;
			_textbox31.Visible = true;
			_textbox31.Font = new Font(_textbox31.Font.Name, 9, _textbox31.Font.Style);
			_textbox31.multiline = true;
			_textbox31.AddEvents();
			_form1.Controls.Add(_textbox31);
			htControls.Add("_textbox31", _textbox31);
		}
	}
}
