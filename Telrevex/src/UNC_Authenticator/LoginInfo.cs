/*
 * Read-only holder for credentials entered at a login prompt, plus flags for saving the password
 * and for a cancelled prompt; the constructor fixes all four values.
 */
using System;

namespace Telrevex.UNC_Authenticator
{
	/// <summary>
	/// Summary description for LoginInfo.
	/// </summary>
	public class LoginInfo
	{
		private String username;
		private String password;
		private bool savepassword;
		private bool usercanceled;

		public LoginInfo(String user, String pass, bool save, bool cancel)
		{
			username=user;
			password=pass;
			savepassword=save;
			usercanceled=cancel;
		}

		public String UserName
		{
			get{return username;}
		}

		public String Password
		{
			get{return password;}
		}

		public bool SavePassword
		{
			get{return savepassword;}
		}

		public bool UserCanceled
		{
			get{return usercanceled;}
		}
	}
}
