/*
 * Builds a modal user name and password prompt in code, sizes and places its controls from
 * measured text, and returns the input as a LoginInfo. GetLoginInfo runs on the owner form's
 * thread through Invoke, builds the dialog and shows it modally. The constructor creates the
 * default controls and then overwrites their texts and sizes. The OK and Cancel handlers record
 * whether the prompt was canceled before the fields are read back. The static logger is shared by
 * all instances and must be set before any dialog is created, because the constructor logs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Telrevex.Log;

namespace Telrevex.ConnectionSettings {
	
	public class LoginDialog {
		
		private static ILogger logger;
		
		private Form owner;
		private Form login;
		private Button cancel;
		private Label password;
		private Label heading;
		private TextBox usernamefield;
		private Button ok;
		private CheckBox savepassword;
		private TextBox passwordfield;
		private Label username;
		/// <summary>
		/// Set to true before showing, so closing the window any way other than OK reads as a
		/// cancel.
		/// </summary>
		private bool usercanceled;
		
		private LoginDialog(Form owner, Icon icon, string title, string heading, string user, string password, string savepassword, string ok, string cancel) {
			logger.Information("Creating Login Dialog");
			InitializeComponent();
			// Must run after InitializeComponent, since it replaces the default texts and then
			// measures them to size and place each control.
			AdjustComponent(owner, icon, title, heading, user, password, savepassword, ok, cancel);
		}
		
		public static ILogger Logger {
			get { return logger; }
			set { logger = value; }
		}

		private void InitializeComponent() {
			this.login = new Form();
			this.username = new Label();
			this.passwordfield = new TextBox();
			this.savepassword = new CheckBox();
			this.ok = new Button();
			this.usernamefield = new TextBox();
			this.heading = new Label();
			this.password = new Label();
			this.cancel = new Button();
			this.login.SuspendLayout();
			// 
			// username
			// 
			this.username.BackColor = System.Drawing.Color.Transparent;
			this.username.Font = SystemInformation.MenuFont;
			this.username.ForeColor = System.Drawing.SystemColors.MenuText;
			this.username.Location = new System.Drawing.Point(11, 96);
			this.username.Name = "username";
			this.username.Size = new System.Drawing.Size(80, 23);
			this.username.TabIndex = 1;
			this.username.Text = "User name";
			// 
			// passwordfield
			// 
			this.passwordfield.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.passwordfield.BackColor = System.Drawing.SystemColors.Window;
			this.passwordfield.Font = SystemInformation.MenuFont;
			this.passwordfield.ForeColor = System.Drawing.SystemColors.MenuText;
			this.passwordfield.Location = new System.Drawing.Point(103, 134);
			this.passwordfield.Name = "passwordfield";
			this.passwordfield.PasswordChar = '*';
			this.passwordfield.Size = new System.Drawing.Size(182, 20);
			this.passwordfield.TabIndex = 4;
			this.passwordfield.Text = "";
			// 
			// savepassword
			// 
			this.savepassword.FlatStyle = FlatStyle.System;
			this.savepassword.Font = SystemInformation.MenuFont;
			this.savepassword.ForeColor = System.Drawing.SystemColors.MenuText;
			this.savepassword.Location = new System.Drawing.Point(15, 165);
			this.savepassword.Name = "savepassword";
			this.savepassword.TabIndex = 6;
			this.savepassword.Text = "Save password";
			// 
			// ok
			// 
			this.ok.FlatStyle = FlatStyle.System;
			this.ok.DialogResult = DialogResult.OK;
			this.ok.Font = SystemInformation.MenuFont;
			this.ok.ForeColor = System.Drawing.SystemColors.MenuText;
			this.ok.Location = new System.Drawing.Point(115, 209);
			this.ok.Name = "ok";
			this.ok.TabIndex = 7;
			this.ok.Text = "OK";
			this.ok.Click +=new EventHandler(ok_Click);
			// 
			// usernamefield
			// 
			this.usernamefield.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.usernamefield.BackColor = System.Drawing.SystemColors.Window;
			this.usernamefield.Font = SystemInformation.MenuFont;
			this.usernamefield.ForeColor = System.Drawing.SystemColors.MenuText;
			this.usernamefield.Location = new System.Drawing.Point(103, 96);
			this.usernamefield.Name = "usernamefield";
			this.usernamefield.Size = new System.Drawing.Size(182, 20);
			this.usernamefield.TabIndex = 3;
			this.usernamefield.Text = "";
			// 
			// heading
			// 
			this.heading.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.heading.BackColor = System.Drawing.Color.Transparent;
			this.heading.Font = SystemInformation.MenuFont;
			this.heading.ForeColor = System.Drawing.SystemColors.MenuText;
			this.heading.Location = new System.Drawing.Point(10, 10);
			this.heading.Name = "heading";
			this.heading.Size = new System.Drawing.Size(275, 74);
			this.heading.TabIndex = 5;
			this.heading.Text = "A user name and password are required in order to connect. Use the fields below" +
				" to provide the necessary information to complete the login." ;
			// 
			// password
			// 
			this.password.BackColor = System.Drawing.Color.Transparent;
			this.password.Font = SystemInformation.MenuFont;
			this.password.ForeColor = System.Drawing.SystemColors.MenuText;
			this.password.Location = new System.Drawing.Point(13, 134);
			this.password.Name = "password";
			this.password.Size = new System.Drawing.Size(80, 23);
			this.password.TabIndex = 2;
			this.password.Text = "Password";
			// 
			// cancel
			// 
			this.cancel.DialogResult = DialogResult.Cancel;
			this.cancel.FlatStyle = FlatStyle.System;
			this.cancel.Font = SystemInformation.MenuFont;
			this.cancel.ForeColor = System.Drawing.SystemColors.MenuText;
			this.cancel.Location = new System.Drawing.Point(205, 209);
			this.cancel.Name = "cancel";
			this.cancel.TabIndex = 8;
			this.cancel.Text = "Cancel";
			this.cancel.Click +=new EventHandler(cancel_Click);
			// 
			// login
			// 
			this.login.AcceptButton = this.ok;
			this.login.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.login.BackColor = SystemColors.Window;
			this.login.CancelButton = this.cancel;
			this.login.ClientSize = new System.Drawing.Size(294, 248);
			this.login.Controls.Add(this.cancel);
			this.login.Controls.Add(this.ok);
			this.login.Controls.Add(this.savepassword);			
			this.login.Controls.Add(this.heading);
			this.login.Controls.Add(this.passwordfield);
			this.login.Controls.Add(this.usernamefield);
			this.login.Controls.Add(this.password);
			this.login.Controls.Add(this.username);
			this.login.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.login.MaximizeBox = false;
			this.login.MinimizeBox = false;
			this.login.Name = "LoginDialog";
			this.login.ShowInTaskbar = false;
			this.login.StartPosition = FormStartPosition.CenterScreen;
			this.login.Text = "Proxy Login";
			this.login.ResumeLayout(false);
		}
		
		private void AdjustComponent(Form owner, Icon icon, string title, string heading, string user, string password, string savepassword, string ok, string cancel) {
			
			this.owner = owner;
			
			login.Icon = icon; 
			login.Text = title; 
			this.heading.Text = heading; 
			this.username.Text = user; 
			this.password.Text = password;
			this.savepassword.Text = savepassword;
			this.ok.Text = ok; 
			this.cancel.Text = cancel;
			
			// Width grows with the menu font; for example, a 9 point font gives 190 + 90 = 280
			// pixels.
			login.Width = 190 + (int) (10 * SystemInformation.MenuFont.Size); 
			username.Size = GetLineSize(username); 
			usernamefield.Height = (int) SystemInformation.MenuFont.Size; 
			this.password.Size = GetLineSize(this.password);
			passwordfield.Height = (int) SystemInformation.MenuFont.Size;
			this.savepassword.Size = GetLineSize(this.savepassword);
			this.ok.Size = GetLineSize(this.ok);
			this.cancel.Size = GetLineSize(this.cancel);
			this.ArrangeItems();
			
		}
		
		private void ArrangeItems() {
			
			logger.Information("Arranging Login Dialog Components");
			
			int top = 10; 
			// The field column starts 10 pixels right of the wider of the two labels, so both
			// fields line up.
			int left = 10 + ((username.Width > password.Width)?
				username.Width:password.Width);
			top += ArrangeItem(heading, top, 10);
			username.Location = new Point(10, top);
			usernamefield.Location = new Point(left, top);
			usernamefield.Width = login.Width - left - 15;
			top += username.Height;
			password.Location = new Point(10, top);
			passwordfield.Location = new Point(left, top);
			passwordfield.Width = login.Width - left - 15;
			top += password.Height;
			top += ArrangeItem(savepassword, top, 20);
			// Centers the OK and Cancel pair. A 280 pixel form with two 75 pixel buttons gives 140
			// - 37 - 37 - 10 = 56, and Cancel then goes at 56 + 75 + 10 = 141.
			left = login.Width/2 - ok.Width/2 - cancel.Width/2 - 10;
			ok.Location = new Point(left, top);
			cancel.Location = new Point(left += ok.Width + 10, top);
			login.Height = top + 20 + ok.Height + SystemInformation.CaptionHeight;
		
		}
		
		/// <summary>
		/// Keeps the control's width, measures its text wrapped to that width and adds 10 pixels to
		/// the height.
		/// </summary>
		private Size GetOptimumSize(Control c) {
			Graphics g = c.CreateGraphics();
			SizeF fs = g.MeasureString(c.Text, c.Font, c.Width);
			g.Dispose();
			return new Size(c.Width,(int) System.Math.Ceiling((double)fs.Height) + 10);
		}
		
		private Size GetLineSize(Control c) {
			Graphics g = c.CreateGraphics();
			SizeF fs = g.MeasureString(c.Text, c.Font, SystemInformation.WorkingArea.Width - 200);
			g.Dispose();
			int width = (int) System.Math.Ceiling(fs.Width) + 30;
			int height = (int)System.Math.Ceiling(fs.Height) + 10;
			return new Size(width,height);			
		}
		
		private int ArrangeItem(Control c, int y, int gap) {
			Size size = GetOptimumSize(c); 
			c.Size = new Size(c.Size.Width, size.Height); 
			c.Location = new Point(c.Location.X, y); 
			return size.Height + gap;
		}
		
		private void ok_Click(Object sender, EventArgs e) {
			login.Close(); 
			usercanceled = false;
		}

		private void cancel_Click(Object sender, EventArgs e) {
			login.Close();
			usercanceled = true;
		}
		
		public LoginInfo ShowDialog() {
			usercanceled = true;
			// Runs the modal dialog on the owner's thread and returns only after the form closes,
			// so the fields read next hold the final input.
			owner.Invoke(new MethodInvoker(showDialog));
			return new LoginInfo(usernamefield.Text, passwordfield.Text, savepassword.Checked, usercanceled);
		}

		public static LoginInfo GetLoginInfo(Form form, Icon icon, string title, string heading, string user, string password, string savepassword, string ok, string cancel) {
			LoginInfo info = default(LoginInfo);
			form.Invoke(new MethodInvoker(delegate {
				LoginDialog pl = new LoginDialog(form, icon, title, heading, user, password, savepassword, ok, cancel);
				info = pl.ShowDialog();
			}));
			return info;
		}
		
		private void showDialog() {
			login.ShowDialog(owner);
		}
	}
}
