/*
 * Exercises the controller against the real desktop: a duplicate registration is refused, keys are
 * released by RemoveAll and by Dispose, and a synthesized key press reaches HotKeyPressed.
 */
using System.Diagnostics;
using System.Windows.Forms;
using HotKeyController;
using Xunit;
namespace HotKeyForm.Tests
{
	public class HotKeyControllerTests
	{
		private HotKey CtrlO = new HotKey("Ctrl+O", Keys.O, HotKey.HotKeyModifiers.MOD_CONTROL);
		private HotKey CtrlShiftO = new HotKey("Ctrl+Shift+O", Keys.O, HotKey.HotKeyModifiers.MOD_CONTROL | HotKey.HotKeyModifiers.MOD_SHIFT);

		[Fact]
		public void AddRefusesARegisteredCombinationUntilRemoveAll()
		{
			using(var form = new HotKeyController.HotKeyController())
			{
				form.HotKeys.Add(CtrlO);
				form.HotKeys.Add(CtrlShiftO);
				// RegisterHotKey refuses a combination that is already registered, so the second
				// Add of Ctrl+O throws with that key attached.
				Assert.Equal("Ctrl+O", Assert.Throws<HotKeyException>(() => form.HotKeys.Add(CtrlO)).FailedKey.Name);
				form.HotKeys.RemoveAll();
				form.HotKeys.Add(CtrlO);
			}
		}

		[Fact]
		public void DisposeUnregistersTheKeysLeft()
		{
			var first = new HotKeyController.HotKeyController();
			first.HotKeys.Add(CtrlO);
			// If Dispose did not unregister the key, the next form's Add of the same combination
			// would throw.
			first.Dispose();
			using(var form = new HotKeyController.HotKeyController())
				form.HotKeys.Add(CtrlO);
		}

		[Fact]
		public void APressRaisesHotKeyPressedUntilRemoveAll()
		{
			using(var form = new HotKeyController.HotKeyController())
			{
				form.HotKeys.Add(CtrlShiftO);
				form.HotKeys.Add(CtrlO);
				string pressed = null;
				// Appending rather than assigning makes a duplicate delivery show up in the
				// assertion, and Ctrl+Shift+O must not fire for a plain Ctrl+O.
				form.HotKeyPressed += (sender, e) => pressed += e.PressedHotKey.Name;
				Press();
				Assert.Equal("Ctrl+O", pressed);
				pressed = null;
				form.HotKeys.RemoveAll();
				Press();
				Assert.Null(pressed);
			}
		}

		//Presses Ctrl+O on the display, then lets the form take messages for two seconds
		private static void Press()
		{
			Process.Start("xdotool", "key ctrl+o").WaitForExit();
			var watch = Stopwatch.StartNew();
			// Pumping messages is what delivers WM_HOTKEY to WndProc; without it the handler would
			// not run before the assertion.
			while(watch.ElapsedMilliseconds < 2000)
				Application.DoEvents();
		}
	}
}
