using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace ComicBrowser.Tests
{
	// Every fixture starts from the shipped settings file, with no dialog seen.
	[Apartment(System.Threading.ApartmentState.STA)]
	public abstract class Fixture
	{
		/// <summary>
		/// Leftover quit messages are drained first, then the settings file is restored, then the
		/// dialog answers of the last test are dropped.
		/// </summary>
		[SetUp]
		public void Reset()
		{
			// a quit elsewhere (Application.Exit) leaves WM_QUIT in this thread's queue: take it out
			Application.DoEvents();
			Viewer.ResetConfig();
			Dialog.Clear();
		}
	}

	// The private members of the program's classes, reached as its own handlers reach them.
	static class Reflect
	{
		/// <summary>
		/// Instance and static, public and non-public, so the program's private handlers and fields
		/// can be reached.
		/// </summary>
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static object Call(object target, string name, params object[] args)
		{
			// The exception thrown inside the program is rethrown as itself, so a test sees it as
			// the program raised it. A wrong name leaves GetMethod returning null.
			try { return target.GetType().GetMethod(name, All).Invoke(target, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		/// <summary>
		/// Handlers are called with a null sender.
		/// </summary>
		public static void Click(object form, string handler) { Call(form, handler, null, EventArgs.Empty); }

		public static void Key(FormView view, Keys key) { Call(view, "FormView_KeyDown", view, new KeyEventArgs(key)); }

		/// <summary>
		/// One click at (0,0). The delta only matters for the wheel handler.
		/// </summary>
		public static void Mouse(FormView view, string handler, MouseButtons button, int delta = 0) { Call(view, handler, view, new MouseEventArgs(button, 1, 0, 0, delta)); }

		public static T Control<T>(Form form, string text) where T : Control
		{
			// Only the form's direct controls are searched, and the first match wins. A null text
			// matches any control of the type.
			foreach (Control control in form.Controls)
				if (control is T && (text == null || control.Text == text)) return (T)control;
			return null;
		}

		public static T Get<T>(object target, string name) { return (T)target.GetType().GetField(name, All).GetValue(target); }

		public static void Set(object target, string name, object value) { target.GetType().GetField(name, All).SetValue(target, value); }
	}

	// Answers the modal dialogs in turn (a MessageBox or one of the program's forms) and records their texts;
	// with DialogResult.None the action closes the dialog, as a user's click does.
	static class Dialog
	{
		public static readonly List<string> Seen = new List<string>();
		/// <summary>
		/// Answers are used in the order given, one for each new modal form.
		/// </summary>
		static readonly Queue<KeyValuePair<DialogResult, Action<Form>>> answers = new Queue<KeyValuePair<DialogResult, Action<Form>>>();
		/// <summary>
		/// A form already answered may still be open for a tick or two. It is kept here so it is
		/// not answered twice.
		/// </summary>
		static readonly List<Form> answered = new List<Form>();
		static Timer timer;

		public static void Answer(DialogResult result, Action<Form> act = null)
		{
			answers.Enqueue(new KeyValuePair<DialogResult, Action<Form>>(result, act));
			if (timer != null) return;
			timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				foreach (Form form in Application.OpenForms)
				{
					// One dialog is answered per tick (100 ms), only while an answer is waiting.
					if (!form.Modal || answered.Contains(form) || answers.Count == 0) continue;
					answered.Add(form);
					KeyValuePair<DialogResult, Action<Form>> answer = answers.Dequeue();
					// A MessageBox form keeps its text in msgbox_text. For other forms the title
					// is recorded.
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					Seen.Add(text != null ? (string)text.GetValue(form) : form.Text);
					if (answer.Value != null) answer.Value(form);
					// Setting DialogResult on a modal form closes it. With None the action alone
					// must close it.
					if (answer.Key != DialogResult.None) form.DialogResult = answer.Key;
					return;
				}
			};
			timer.Start();
		}

		public static void Clear()
		{
			Seen.Clear();
			answers.Clear();
			answered.Clear();
			// a timer ticks on the thread that made it: each test makes its own
			if (timer != null) timer.Dispose();
			timer = null;
		}
	}

	static class Pages
	{
		public static string Folder()
		{
			// Each call makes a new folder, named by a GUID.
			string folder = Path.Combine(Path.GetTempPath(), "cbtest", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static string Write(string folder, string name, int width, int height, Color color)
		{
			string path = Path.Combine(folder, name);
			// The name may hold subfolders.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(color);
				bitmap.Save(path, ImageFormat.Png);
			}
			return path;
		}

		// a page drawn by the test, alone in a new folder: the path of that page
		public static string Drawn(int width, int height, Color back, Action<Graphics> draw)
		{
			string path = Path.Combine(Folder(), "001.png");
			using (Bitmap page = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(page))
				{
					g.Clear(back);
					draw(g);
				}
				page.Save(path);
			}
			return path;
		}

		// three portrait pages in a folder, written out of order, and a file that is no image
		public static string Book()
		{
			string folder = Folder();
			Write(folder, "003.png", 40, 60, Color.Blue);
			Write(folder, "001.png", 40, 60, Color.Red);
			Write(folder, "002.png", 40, 60, Color.Lime);
			File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a page");
			return folder;
		}
	}

	// FormView as FormView_Activated starts it: the filter, then Open and LoadImage.
	static class Viewer
	{
		public static string ConfigFile { get { return Path.Combine(TestContext.CurrentContext.TestDirectory, "ComicBrowser.exe.config"); } }

		public static FormView Open(string file, Action<FormView> before = null)
		{
			FormView view = new FormView();
			if (before != null) before(view);
			// The filter must be set before Open, as FormView_Activated does.
			Reflect.Set(view, "filter", view.GetFilterString());
			Assert.IsTrue((bool)Reflect.Call(view, "Open", file, -1));
			return view;
		}

		public static void Close(FormView view)
		{
			myImageList list = Reflect.Get<myImageList>(view, "imagelist");
			// The read thread is stopped before the form goes, so it does not run on into the next
			// test.
			if (list != null) list.SetThreadStop();
			view.Dispose();
		}

		public static Bitmap Shown(FormView view) { return (Bitmap)Reflect.Get<PictureBox>(view, "pictureView").Image; }

		public static string Label(FormView view) { return Reflect.Get<string>(view, "stringInformation"); }

		// the settings file as the next start reads it
		public static void Restart()
		{
			// The copy goes over the file the ConfigurationManager of this AppDomain reads.
			File.Copy(ConfigFile, AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, true);
			ConfigurationManager.RefreshSection("appSettings");
			// Mono's client configuration keeps the file it read: drop it
			object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			FieldInfo read = system.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic);
			if (read != null) read.SetValue(system, null);
		}

		public static void ResetConfig()
		{
			// Every test starts from the same shipped settings, whatever the last one wrote.
			File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "Tests.dll.config.orig"), ConfigFile, true);
			Restart();
		}
	}
}
