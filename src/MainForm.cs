/*
 * A fixed-size dialog that inherits hot-key handling from HotKeyController and drives it with two
 * buttons: one registers Ctrl+O and Ctrl+Shift+O through HotKeys.Add, the other clears them with
 * HotKeys.RemoveAll. The constructor routes every registered key to one HotKeyPressed handler,
 * which shows the pressed key's name. Add and remove failures arrive as HotKeyException and are
 * shown with the failed key's name when one is given, otherwise with the exception message.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using HotKeyController;
namespace HotKeyForm
{
	public class MainForm : HotKeyController.HotKeyController
	{
		private System.Windows.Forms.Button AddHotKey;
		private System.Windows.Forms.Button RemoveHotKey;

		private System.ComponentModel.Container components = null;

		public MainForm()
		{
			InitializeComponent();
			// Subscribed after InitializeComponent; without this line, registered keys raise the
			// event but nothing on screen reacts.
			this.HotKeyPressed+=new HotKeyPressedEventHandler(MainForm_HotKeyPressed);
		}
		protected override void Dispose( bool disposing )
		{
			// components is never assigned here, so the null check is what keeps this from
			// throwing.
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.AddHotKey = new System.Windows.Forms.Button();
			this.RemoveHotKey = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// AddHotKey
			// 
			this.AddHotKey.Location = new System.Drawing.Point(24, 32);
			this.AddHotKey.Name = "AddHotKey";
			this.AddHotKey.Size = new System.Drawing.Size(112, 23);
			this.AddHotKey.TabIndex = 0;
			this.AddHotKey.Text = "AddHotKey";
			this.AddHotKey.Click += new System.EventHandler(this.AddHotKey_Click);
			// 
			// RemoveHotKey
			// 
			this.RemoveHotKey.Location = new System.Drawing.Point(176, 32);
			this.RemoveHotKey.Name = "RemoveHotKey";
			this.RemoveHotKey.Size = new System.Drawing.Size(120, 23);
			this.RemoveHotKey.TabIndex = 0;
			this.RemoveHotKey.Text = "RemoveHotKey";
			this.RemoveHotKey.Click += new System.EventHandler(this.RemoveHotKey_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(314, 79);
			this.Controls.Add(this.AddHotKey);
			this.Controls.Add(this.RemoveHotKey);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.Text = "Powered By Sample Maker www.samplemaker.example";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its message loop and dialogs.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			//Running the form
			Application.Run(new MainForm());
		}

		//All the event will use the same event handle function to process, the different action
		// has been defined in event arguments
		private void MainForm_HotKeyPressed(object sender, HotKeyPressedEventArgs e)
		{
			//Show the Hot key name that has been pressed
			if(e.PressedHotKey != null)
				MessageBox.Show("Hot key " + e.PressedHotKey.Name + " Pressed" , "A hot key pressed",
					MessageBoxButtons.OK ,MessageBoxIcon.Information);
		}

		private void AddHotKey_Click(object sender, System.EventArgs e)
		{
			//Add two hot key
			try
			{
				this.HotKeys.Add(new HotKey("Ctrl+O" ,Keys.O ,HotKey.HotKeyModifiers.MOD_CONTROL));
				// Same Keys.O as the previous line; only the OR-combined modifier flags tell the
				// two keys apart. If the first Add throws, this line and the success message are
				// skipped.
				this.HotKeys.Add(new HotKey("Ctrl+Shift+O" ,Keys.O ,HotKey.HotKeyModifiers.MOD_CONTROL | HotKey.HotKeyModifiers.MOD_SHIFT));
				MessageBox.Show("Registered two hot key are Ctrl+O Ctrl+Shift+O" , "Registered tow hot keys",
					MessageBoxButtons.OK ,MessageBoxIcon.Information);
			}
			catch(HotKeyException exp)
			{
				// FailedKey can be null, so the message falls back to exp.Message.
				string MessString="";
				//If you try to add a existing hot key , it will throw a exception and tell you this existing hot key
				if(exp.FailedKey != null)
					MessString = "The failed key is " + exp.FailedKey.Name;
				else
					MessString = exp.Message;
				MessageBox.Show(MessString , "HotKey Exception",
					MessageBoxButtons.OK ,MessageBoxIcon.Information);
			}
		}

		//Remove existing hot key
		private void RemoveHotKey_Click(object sender, System.EventArgs e)
		{
			// RemoveAll sits in the same try and catch pattern because it can also raise
			// HotKeyException.
			try
			{
				this.HotKeys.RemoveAll();
			}
			catch(HotKeyException exp)
			{
				string MessString="";
				if(exp.FailedKey != null)
					MessString = "The failed key is " + exp.FailedKey.Name;
				else
					MessString = exp.Message;
				MessageBox.Show(MessString , "HotKey Exception",
					MessageBoxButtons.OK ,MessageBoxIcon.Information);
			}

		}
	}
}
