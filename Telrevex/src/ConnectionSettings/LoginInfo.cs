/*
 * Immutable result of the login prompt: the entered user name and password, whether saving the
 * password was checked, and whether the prompt was canceled.
 */
namespace Telrevex.ConnectionSettings {
	public class LoginInfo {
		private string username;
		private string password;
		private bool savepassword;
		private bool usercanceled;
		
		public LoginInfo(string user, string pass, bool save, bool cancel) {
			username = user;
			password = pass;
			savepassword = save;
			usercanceled = cancel;
		}
		
		public string UserName {
			get { return username; }
		}
		
		public string Password {
			get { return password; }
		}
		
		public bool SavePassword {
			get { return savepassword; }
		}
		
		public bool UserCanceled {
			get { return usercanceled; }
		}
	}
}
