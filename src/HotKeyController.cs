/*
 * Registers system-wide key combinations against a form's window and turns the resulting WM_HOTKEY
 * messages into a managed event. HotKeyCollection gives each added HotKey a fresh integer id,
 * registers it through user32 under the form's handle, and stores it in a table by that id.
 * HotKeyController owns one collection, looks up the pressed key by the id carried in the message,
 * and unregisters every key when disposed.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace HotKeyController
{
	public class HotKey
	{
		[Flags]
		public enum HotKeyModifiers
		{
			/// <summary>
			/// These values go straight to RegisterHotKey as its modifier flags, so they combine
			/// bitwise; for example, MOD_CONTROL | MOD_SHIFT is 6.
			/// </summary>
			MOD_ALT = 1,
			MOD_CONTROL = 2,
			MOD_SHIFT = 4,
			MOD_WIN = 8
		}

		public string Name;
		public Keys Key;
		public HotKeyModifiers Modifiers;

		public HotKey(string name, Keys key, HotKeyModifiers modifiers)
		{
			Name = name;
			Key = key;
			Modifiers = modifiers;
		}
	}

	public class HotKeyException : Exception
	{
		public HotKey FailedKey;

		public HotKeyException(string message, HotKey failedKey) : base(message)
		{
			FailedKey = failedKey;
		}
	}

	public delegate void HotKeyPressedEventHandler(object sender, HotKeyPressedEventArgs e);

	public class HotKeyPressedEventArgs : EventArgs
	{
		public HotKey PressedHotKey;

		public HotKeyPressedEventArgs(HotKey pressedHotKey)
		{
			PressedHotKey = pressedHotKey;
		}
	}

	public class HotKeyCollection
	{
		[DllImport("user32.dll")]
		private static extern bool RegisterHotKey(IntPtr hWnd, int id, HotKey.HotKeyModifiers fsModifiers, Keys vk);
		[DllImport("user32.dll")]
		private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		private Form form;
		private Hashtable keys = new Hashtable();
		/// <summary>
		/// This counter is incremented before every registration attempt, so ids start at 1 and are
		/// never reused, and a refused Add still uses one up.
		/// </summary>
		private int lastId;

		public HotKeyCollection(Form form)
		{
			this.form = form;
		}

		public HotKey this[int id]
		{
			get { return (HotKey)keys[id]; }
		}

		public void Add(HotKey key)
		{
			if(!RegisterHotKey(form.Handle, ++lastId, key.Modifiers, key.Key))
				throw new HotKeyException(key.Name + " is registered already", key);
			keys[lastId] = key;
		}

		public void RemoveAll()
		{
			HotKey failed = null;
			// The loop keeps going after a failure so every id is tried, but only the last key
			// that fails is reported, after the table has been emptied.
			foreach(DictionaryEntry entry in keys)
				if(!UnregisterHotKey(form.Handle, (int)entry.Key))
					failed = (HotKey)entry.Value;
			keys.Clear();
			if(failed != null)
				throw new HotKeyException(failed.Name + " is not registered", failed);
		}
	}

	public class HotKeyController : Form
	{
		private const int WM_HOTKEY = 0x0312;

		public event HotKeyPressedEventHandler HotKeyPressed;
		public HotKeyCollection HotKeys;

		public HotKeyController()
		{
			HotKeys = new HotKeyCollection(this);
		}

		protected override void WndProc(ref Message m)
		{
			//wParam is the id the key was registered under
			if(m.Msg == WM_HOTKEY && HotKeyPressed != null)
				HotKeyPressed(this, new HotKeyPressedEventArgs(HotKeys[(int)m.WParam]));
			base.WndProc(ref m);
		}

		protected override void Dispose(bool disposing)
		{
			// Unregistering happens before base disposal, so form.Handle still refers to the
			// window the keys were registered with.
			if(disposing)
				HotKeys.RemoveAll();
			base.Dispose(disposing);
		}
	}
}
