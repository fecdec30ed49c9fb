/*
 * Builds a credentials prompt in code, relabels it with caller-supplied strings, sizes the labels
 * to their text and stacks the controls vertically. GetLoginInfo marshals onto the owner form's UI
 * thread, constructs the dialog there and shows it modally. It returns the typed user name, the
 * password, the save-password choice and a cancel flag. The cancel flag starts true and only the
 * OK button clears it, so closing the window any other way reports a cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Telrevex.Log;

namespace Telrevex.UNC_Authenticator
{
	public class LoginDialog
	{
		private ILogger logger;


        #region 控件变量

        private Form login;
        private Button cancel;
        private Label password;
        private Label heading;
        private TextBox usernamefield;
        private Button ok;
        private CheckBox savepassword;
        private TextBox passwordfield;
        private Label username;
        #endregion

		private bool usercanceled;
        private Form owner;

        private LoginDialog(Form owner, Icon icon, String title, String heading,  
			String user, String password, String savepassword, String ok, String cancel, ILogger logger)
		{
			this.logger = logger;
			logger.Information("Creating Login Dialog");
			InitializeComponent();
            AdjustComponent(owner, icon, title, heading, user, password, savepassword, ok, cancel);		
		}

		/// <summary>
		/// The positions and texts set here are only a starting point; AdjustComponent replaces the
		/// texts, and ArrangeItems recomputes the sizes and positions.
		/// </summary>
		private void InitializeComponent()
		{
			login = new Form();
			username = new Label();
			passwordfield = new TextBox();
			savepassword = new CheckBox();
			ok = new Button();
			usernamefield = new TextBox();
			heading = new Label();
			password = new Label();
			cancel = new Button();

			login.SuspendLayout();

			// 
			// username
			// 
			username.BackColor = Color.Transparent;
			username.Font = SystemInformation.MenuFont;
			username.ForeColor = SystemColors.MenuText;
			username.Location = new Point(11, 96);
			username.Name = "username";
			username.Size = new Size(80, 23);
			username.TabIndex = 1;
			username.Text = "User name";
			// 
			// passwordfield
			// 
			passwordfield.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			passwordfield.BackColor = SystemColors.Window;
			passwordfield.Font = SystemInformation.MenuFont;
			passwordfield.ForeColor = SystemColors.MenuText;
			passwordfield.Location = new Point(103, 134);
			passwordfield.Name = "passwordfield";
			passwordfield.PasswordChar = '*';
			passwordfield.Size = new Size(182, 20);
			passwordfield.TabIndex = 4;
			passwordfield.Text = "";
			// 
			// savepassword
			// 
			savepassword.FlatStyle = FlatStyle.System;
			savepassword.Font = SystemInformation.MenuFont;
			savepassword.ForeColor = SystemColors.MenuText;
			savepassword.Location = new Point(15, 165);
			savepassword.Name = "savepassword";
			savepassword.TabIndex = 6;
			savepassword.Text = "Save password";
			// 
			// ok
			// 
			ok.DialogResult = DialogResult.OK;
			ok.FlatStyle = FlatStyle.System;
			ok.Font = SystemInformation.MenuFont;
			ok.ForeColor = SystemColors.MenuText;
			ok.Location = new Point(115, 209);
			ok.Name = "ok";
			ok.TabIndex = 7;
			ok.Text = "OK";
			ok.Click += new EventHandler(ok_Click);
			// 
			// usernamefield
			// 
			usernamefield.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			usernamefield.BackColor = SystemColors.Window;
			usernamefield.Font = SystemInformation.MenuFont;
			usernamefield.ForeColor = SystemColors.MenuText;
			usernamefield.Location = new Point(103, 96);
			usernamefield.Name = "usernamefield";
			usernamefield.Size = new Size(182, 20);
			usernamefield.TabIndex = 3;
			usernamefield.Text = "";
			// 
			// heading
			// 
			heading.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			heading.BackColor = Color.Transparent;
			heading.Font = SystemInformation.MenuFont;
			heading.ForeColor = SystemColors.MenuText;
			heading.Location = new Point(10, 10);
			heading.Name = "heading";
			heading.Size = new Size(275, 74);
			heading.TabIndex = 5;
			heading.Text = "A user name and password are required in order to connect. Use the fields below " +
				"to provide the necessary information to complete the login.";
			// 
			// password
			// 
			password.BackColor = Color.Transparent;
			password.Font = SystemInformation.MenuFont;
			password.ForeColor = SystemColors.MenuText;
			password.Location = new Point(13, 134);
			password.Name = "password";
			password.Size = new Size(80, 23);
			password.TabIndex = 2;
			password.Text = "Password";
			// 
			// cancel
			// 
			cancel.DialogResult = DialogResult.Cancel;
			cancel.FlatStyle = FlatStyle.System;
			cancel.Font = SystemInformation.MenuFont;
			cancel.ForeColor = SystemColors.MenuText;
			cancel.Location = new Point(205, 209);
			cancel.Name = "cancel";
			cancel.TabIndex = 8;
			cancel.Text = "Cancel";
			cancel.Click += new EventHandler(cancel_Click);
			// 
			// login
			// 
			login.AcceptButton = ok;
			login.AutoScaleBaseSize = new Size(5, 13);
			login.BackColor = SystemColors.Window;
			login.CancelButton = cancel;
			login.ClientSize = new Size(294, 248);
			login.Controls.Add(cancel);
			login.Controls.Add(ok);
			login.Controls.Add(savepassword);
			login.Controls.Add(heading);
			login.Controls.Add(passwordfield);
			login.Controls.Add(usernamefield);
			login.Controls.Add(password);
			login.Controls.Add(username);
			login.FormBorderStyle = FormBorderStyle.FixedDialog;
			login.MaximizeBox = false;
			login.MinimizeBox = false;
			login.Name = "LoginDialog";
			login.ShowInTaskbar = false;
			login.StartPosition = FormStartPosition.CenterScreen;
			login.Text = "Proxy Login";
			
			login.ResumeLayout(false);

		}

        private void AdjustComponent(Form owner, Icon icon, String title, String heading,
			String user, String password, String savepassword, String ok, String cancel)
		{
            this.owner = owner;
			login.Icon = icon;
			login.Text = title;
			this.heading.Text = heading;
			username.Text = user;
			this.password.Text = password;
			this.savepassword.Text = savepassword;
			this.ok.Text = ok;
			this.cancel.Text = cancel;

			// The form's width grows with the system menu font: a 9-point font gives 190 + 90 =
			// 280 pixels.
			login.Width = 190 + (int) (10 * SystemInformation.MenuFont.Size);
			
			username.Size = GetLineSize(username);
			usernamefield.Height = (int) (SystemInformation.MenuFont.Size);
			
			this.password.Size = GetLineSize(this.password);
			passwordfield.Height = (int) (SystemInformation.MenuFont.Size);

			this.savepassword.Size = GetLineSize(this.savepassword);

			this.ok.Size = GetLineSize(this.ok);
			this.cancel.Size = GetLineSize(this.cancel);

			ArrangeItems();
		}

		private void ArrangeItems()
		{
			logger.Information("Arranging Login Dialog Components");
			int y = 10;
			// The input fields start 10 pixels to the right of the wider label. For example,
			// labels 90 and 80 pixels wide put both fields at x = 100, each login.Width minus 115
			// wide.
			int w = 10 + (username.Width > password.Width ? username.Width : password.Width);

			y += ArrangeItem(heading, y, 10);

			username.Location = new Point(10, y);
			usernamefield.Location = new Point(w, y);
			usernamefield.Width = login.Width - w - 15;
			y += username.Height;
			password.Location = new Point(10, y);
			passwordfield.Location = new Point(w, y);
			passwordfield.Width = login.Width - w - 15;
			y += password.Height;

			y += ArrangeItem(savepassword, y, 20);
		
			// Centers the button pair. With a 290-pixel form and two 80-pixel buttons, OK goes to
			// 145 - 40 - 40 - 10 = 55 and Cancel to 55 + 80 + 10 = 145.
			w = (login.Width / 2) - (ok.Width/2) - (cancel.Width/2) - 10;
			ok.Location = new Point(w, y);
			cancel.Location = new Point(w += (ok.Width + 10), y);

			login.Height = y + 20 + ok.Height + SystemInformation.CaptionHeight;
		
		}

		/// <summary>
		/// Keeps the control's width and returns the height of its text wrapped to that width, plus
		/// 10 pixels.
		/// </summary>
		private Size GetOptimumSize(Control c)
		{
			Graphics G = c.CreateGraphics();
			SizeF s = G.MeasureString(c.Text, c.Font, c.Width);
			G.Dispose();
			return new Size(c.Width, (int) Math.Ceiling(s.Height) + 10);
		}

		/// <summary>
		/// Measures the text on one line, wrapping only past the working area width minus 200, and
		/// pads the result by 30 pixels in width and 10 in height.
		/// </summary>
		private Size GetLineSize(Control c)
		{
			Graphics G = c.CreateGraphics();
			SizeF s = G.MeasureString(c.Text, c.Font, SystemInformation.WorkingArea.Width-200);
			G.Dispose();

			int w = (int) Math.Ceiling(s.Width) + 30;
			int h = (int) Math.Ceiling(s.Height) + 10;

			return new Size(w, h);
		}

		/// <summary>
		/// Fits the control's height to its wrapped text, moves it to row y and returns that height
		/// plus the gap, giving the start of the next row.
		/// </summary>
		private int ArrangeItem(Control c, int y, int gap)
		{
			Size S = GetOptimumSize(c);
			c.Size = new Size(c.Size.Width, S.Height);
			c.Location = new Point(c.Location.X, y);
			return (S.Height + gap);
		}

		private void ok_Click(object sender, EventArgs e)
		{
			usercanceled = false;
			login.Close();
		}
		
		private void cancel_Click(object sender, EventArgs e)
		{
			login.Close();
		}

		public LoginInfo ShowDialog()
		{
			usercanceled = true;
            // Invoke blocks until the modal dialog closes, so the field values read on the next
            // line are final.
            owner.Invoke(new MethodInvoker(showDialog));
			return new LoginInfo(usernamefield.Text, passwordfield.Text, savepassword.Checked, usercanceled);
		}

		public static LoginInfo GetLoginInfo(Form owner, Icon icon, String title, String heading, 
											 String user, String password, String savepassword,
											 String ok, String cancel, ILogger logger)
		{
			LoginInfo info = default(LoginInfo);
			owner.Invoke(new MethodInvoker(delegate
			{
				LoginDialog d = new LoginDialog(owner, icon, title, heading, user, password,
												savepassword, ok, cancel, logger);
				info = d.ShowDialog();
			}));
			return info;
		}

        public Form Owner
        {
            get
            {
                return owner;
            }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException(
                        "The owner can not be null");
                }
                owner = value;
            }
        }

        /// <summary>
        /// 在所属窗口的UI线程里弹出窗口
        /// </summary>
        private void showDialog()
        {
            login.ShowDialog(owner);
        }
	}
}
