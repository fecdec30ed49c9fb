using System;
using System.Text;
using Telrevex.Log;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections;
using System.Management;
using System.Windows.Forms;
using System.Drawing;

namespace Telrevex.UNC_Authenticator
{
	/// <summary>
	/// UNCAuthenticator this class tries to establish a connection with a specific shared folder.
	/// This network share is where packages, repositories and specification files will be
	/// stored.
	/// </summary>
	public class UNCAuthenticator : IUncAuthenticator
	{
	
		private string MAPDRV = "mapdrv";
		
		private const string CONNECT_ARG = "/connect ";
		private const string STORE_ARG = "/store ";
		private const string USER_ARG = " /user ";
		private const string PASSWORD_ARG = " /pwd ";
		private const string UNC_ARG = " /unc ";
		private const string DISCONNECT_ARG = "/disconnect ";
		private const string SILENT_MODE_ARG = " /s";
		private const string TIMEOUT = " /timeout ";

		private const string DOUBLE_SLASH = "\\\\";

		private const string registryString = "software\\Evritra\\MND\\";

		public static string timeOut = "30";
		
		//This variable is used to keep track about
		//the status of the check box savePassword od the login dialog
		private static bool savePassword = true;

		private static bool thisMachine = false;
		private int maxAttempts = 3;
		private bool showDialog = true;
		private ArrayList subKeyList = new ArrayList();
		private ArrayList possibleList = new ArrayList();

		/// <summary>
		/// This constructor expects a number of parameters
		/// </summary>
		/// <param name="appName">the application name</param>
		/// <param name="shareName">the share name</param>
		public UNCAuthenticator(string appName, string shareName)
		{
			this.appName = appName;
			this.shareName = shareName;
			if(this.appName == null)
				throw new NullReferenceApplicationIDException("Application name can not be null");
			if(this.shareName == null || this.shareName.Equals(""))
				throw new ConnectionFailureException("Share name can not be null or empty");
		}

		/// <summary>
		/// the constructor for the manage connection factory 
		/// </summary>
		/// <param name="appName"></param>
		/// <param name="shareName"></param>
		/// <param name="userName"></param>
		/// <param name="password"></param>
		public UNCAuthenticator(string appName,string shareName,string userName,string password)
		{
			this.appName=appName;
			this.shareName=shareName;
			this.userName=userName;
			this.password=password;
			showDialog = false;
			if(this.appName == null)
				throw new NullReferenceApplicationIDException("Application name can not be null");
			if(this.shareName == null || this.shareName.Equals(""))
				throw new ConnectionFailureException("Share name can not be null or empty");
		}

		public bool RunFromImport
		{
			set
			{
				runFromImport = value;
			}
			get
			{
				return runFromImport;
			}
		}

		/// <summary>
		/// This property suggests if is an UNC or Remote folder
		/// </summary>
		public bool IsRemoteFolder
		{
			set
			{
				isRemoteFolder = value;
			}
			get
			{
				return isRemoteFolder;
			}
		}

		/// <summary>
		/// This method copy a registry key and its subkeys 
		/// </summary>
		/// <param name="parentKey">the parent key</param>
		/// <param name="keyNameToCopy">the key to copy</param>
		/// <param name="newKeyName">the new key</param>
		private void CopyKey(RegistryKey parentKey, string keyNameToCopy, string newKeyName)
		{

			if (newKeyName==null || newKeyName.Length==0)
			{
				return;
			}
			//you must use the CreateSubKey method if the "newKeyName" registry
			// key does not exist.
			RegistryKey destinationKey = parentKey.CreateSubKey(newKeyName);
			RegistryKey sourceKey = parentKey.OpenSubKey(keyNameToCopy);
			RecurseCopyKey(sourceKey, destinationKey);			
		}

		/// <summary>
		/// This method recursively copy a registry key
		/// </summary>
		/// <param name="sourceKey">the source key</param>
		/// <param name="destinationKey">the destiny key</param>
		private void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey)
		{
			string[] valueNames = sourceKey.GetValueNames();
			string[] subKeyNames = sourceKey.GetSubKeyNames();
			//Copy the registry values
			foreach (string valueName in valueNames)
			{
				object objValue = sourceKey.GetValue (valueName);
				destinationKey.SetValue (valueName, objValue);
			}

			foreach (string subKeyName in subKeyNames)
			{
				RegistryKey subSourceKey = sourceKey.OpenSubKey(subKeyName);
				RegistryKey subDestinationKey=destinationKey.CreateSubKey(subKeyName);
				RecurseCopyKey(subSourceKey,subDestinationKey);
			}
		}

		private void GetSubKeys(RegistryKey SubKey)
		{
			subKeyList.AddRange(SubKey.GetSubKeyNames());
			for (int i=0;i<subKeyList.Count;i++)
			{
				DisplaySubKey((string)subKeyList[i],shareName);
			}

		}

		private void DisplaySubKey(string subKey,string compare)
		{
			RegistryKey myKey = Registry.LocalMachine;
			myKey = myKey.OpenSubKey(registryString+subKey);

			string[] valueNames = myKey.GetValueNames();
			string aux;
			foreach (string valueName in valueNames)
			{
				aux = myKey.GetValue (valueName) as string; 
				if(aux != null && aux.ToUpper() == compare.ToUpper())
				{
					possibleList.Add(subKey);
					return;
				}	
			}
			return;

		}

		private void GetNetWorkSharePath()
		{
			if(shareName == null || shareName.Length < 2)
				return;

			if(shareName.StartsWith(DOUBLE_SLASH))
				return;

			//this code is used for network drives only
			//there is no UNC path for them
			string dirveName = shareName.Substring(0,2);
			string rest = shareName.Substring(2,shareName.Length - 2);

			rest = rest.Trim();
			string name = null;
			int type = -1;
			try
			{
				ConnectionOptions options = new ConnectionOptions();
				ManagementScope scope = new ManagementScope("\\\\localhost", options);		
				ObjectQuery query = new ObjectQuery("select Caption, DriveType from Win32_LogicalDisk");			
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);			
				ManagementObjectCollection disks = searcher.Get();

				//iterate through every drive on a local computer
				foreach (ManagementObject disk in disks) 
				{
					name = disk["Caption"].ToString();
					type = int.Parse(disk["DriveType"].ToString());
					logger.Information("Drive Name: " + name + ", drive type: " + type);
					
					//check if this drive is a network map
					if(type == 4 && name.ToUpper()==dirveName.ToUpper())
					{
						shareName = Telrevex.Util.UNCUtilities.GetVolumeUNC(dirveName);
						if(rest.StartsWith("\\"))
						{
							shareName += rest;
						}
						else
						{
							shareName += @"\" + rest;
						}
						logger.Information("The orginal mapped drive is: " + dirveName + ", the new share path is: " + shareName);
						break;
					}
				}
			}
			catch(Exception e)
			{
				logger.Error("Can not resolve mapped drive to UNC path",e);
			}
			return;
		}

		/// <summary>
		/// This is the main method of this class which try to connect with the specific
		/// network shared folder, querying the mapdrv.exe software about the repository
		/// creation. If the creation is failed try to resolve the problem querying the
		/// registry entry where the key name is the same as the network shared folder
		/// path.
		/// The creation is also failed when the login dialog is shown and user fails 
		/// to login several times. The failure is returned in any case when the network
		/// shared folder is not available or does not exist.
		/// </summary>
		public void Connect()
		{
			if(shareName == null || shareName.Equals(""))
			{
				logger.Information("Share name set to null or empty");
				throw new ConnectionFailureException("Share name can not be null or empty");
			}

			if(runFromImport)
					GetNetWorkSharePath();

			this.DriveToUncFormat();

			if(thisMachine == true)
				return;
			
			int logResult = 0;

			int returnVal = 1; //set the return value to nonSuccessfull machine

			int eReturnVal = 0;
			//clear the arraylists
			possibleList.Clear();
			subKeyList.Clear();

			RegistryKey myReg = Registry.LocalMachine;

			myReg = myReg.OpenSubKey(registryString,true);

			//this code is used for ZMI only
			if (runFromImport == true)
			{
				//get all the commands stored in the registry
				if(myReg != null)
					GetSubKeys(myReg);

				//if there are not possible commands
				//the packages were generated in a computer
				//other than this, set to show the dialog
				if(possibleList.Count == 0)
					showDialog = true;
				const string CONNECT_ARG2 = "/connect "; 
				const string SILENT_MODE_ARG2 = " /s"; 
				int cmdResult = 1;
				bool success = false;
				for(int j = 0;j < possibleList.Count; j++ )
				{
					success = false;
					cmdResult = ExecuteCommand(MAPDRV, CONNECT_ARG2 + possibleList[j].ToString() + SILENT_MODE_ARG2);
					if(cmdResult == 0)
					{
						if(myReg != null)
							this.CopyKey(myReg,possibleList[j].ToString(),appName);
						success = true;
						showDialog = false;
						break;
					}
				}
				//if none possible key worked
				//sharepath may have changed or sio does not work
				//try again with the old-fashion style
				if(!success)
				{
					//set to show the dialog box
					showDialog = true;
				}
			}
			//#########################################################
			//this code is the original for the SIO and GenericRequestor
			//#########################################################
			if(!showDialog)
			{
				if(userName == null || password == null || userName.Equals("") || password.Equals(""))
				{
					logResult = this._Connect();
					if(logResult != 0)
					{
						throw new ConnectionFailureException("Unable to acces local repository");
					}
				}
				else
				{
					this.StoreCredentials(userName,password);
					logResult = this._Connect();
					if(logResult != 0)
					{
						throw new ConnectionFailureException("Unable to acces local repository");
					}
				}
			}
			else
			{
				int i = 0;
				while(returnVal != 0 && i <= maxAttempts)
				{
					returnVal = this._Connect();

					//save a temporal registry key with the last name und USERPROFILE
					eReturnVal = 0;
					eReturnVal = returnVal;
					if(returnVal == 0 && myReg != null)
						this.CopyKey(myReg,appName,"TMFDTEMPKEY");
				
					if(returnVal != 0 && i < maxAttempts)
					{				
						owner.Invoke(new MethodInvoker(this.LoadDialog)); //load the dialog

						if(!loginDialog.UserCanceled)
						{
							this.StoreCredentials(loginDialog.UserName,loginDialog.Password);
						}
						else
						{
							logger.Warning("Unable to acces local repository");
							throw new ConnectionFailureException("Unable to access local repository");
						}
					}
					i++;
				}//while

				//if the dialog is shown -> store the status of the checkbox savePassword
				if(loginDialog != null && loginDialog.SavePassword == false) 
					savePassword = false;

				if(i == maxAttempts +1 && eReturnVal != 0)
				{
					logger.Warning("Max Attemps reached");
					throw new ConnectionFailureException("Unable to access local repository");
				}	
			}			
		}
		
		/// <summary>
		/// This method replace the Drive name with the device native path
		/// </summary>
		private void DriveToUncFormat()
		{
			isRemoteFolder = false;

			string volumeLetter = "";		

			//check to be the local directory
			if(System.IO.Directory.Exists(shareName))
			{
				thisMachine = true;
				return;
			}


			//non-existing directory
			if(shareName.StartsWith(DOUBLE_SLASH) == false)
			{
				logger.Warning("This local folder doesn't exist");
				throw new ConnectionFailureException("This local folder doesn't exist");
			}
		
			//already UNC if start with \\
			if(shareName.StartsWith(DOUBLE_SLASH))
			{	
				thisMachine = false;			
				logger.Information("Connecting to local repository at -> " + shareName);		
				isRemoteFolder = true;
				return;
			}

			//Get the volume letter
			volumeLetter = shareName.Substring(0,2);

			logger.Information("Extracting UNC if available for -> " + volumeLetter);

			//Retrieve the native path from the system
			string nativePath = Telrevex.Util.UNCUtilities.GetVolumeUNC(volumeLetter);
		
			if(nativePath.Length != 0)
			{
				logger.Information("Volume letter solved to -> " + nativePath);
				//Replace the Volume letter with the native form
				shareName = nativePath + shareName.Substring(2);
				logger.Information("Connecting to local repository at -> " + shareName);
				isRemoteFolder = true;
				return;
			}

			//The Admin share native path will not work if more than 10 connections are issued simultaneously
			//So, We will assume that the user could need to developed applications and we will use the forth option
			//We will check if the mapped drive exists and in that case we can assume that there's a package 
			//and it doesn't exist a valid connection through a network share. Once that happenned, we will offer the possibility
			//to access throught the admin share again
			volumeLetter = string.Format("{0}$", shareName.Substring(0,1));

			string newUNC = string.Format(@"{0}{1}\{2}" ,DOUBLE_SLASH, Environment.MachineName, volumeLetter, shareName.Substring(2));

			isRemoteFolder = true;
		}		

		public int Disconnect()
		{
			//Since we are not storing credentials in the local machine
			//we can assume that the process mapPath.exe will ask for credentials
			//we will need to disconnect to wipe out the credentials
			if(thisMachine && !shareName.StartsWith(DOUBLE_SLASH))
				return 0;
			else
				return this.ExecuteCommand(MAPDRV, DISCONNECT_ARG + appName);
		}

		/// <summary>
		/// Connects to the given share, as the repository downloader asks.
		/// </summary>
		void IUncAuthenticator.Connect(string share)
		{
			this.shareName = share;
			this.Connect();
		}

		void IUncAuthenticator.Disconnect()
		{
			this.Disconnect();
		}

		public int StoreCredentials(string username, string pssword)
		{
			int val = 0;
			string shareName2 = "";
			if(shareName.EndsWith("\\"))
			{
				val = shareName.Length;
				shareName2 = shareName.Substring(0, val - 1);
			}
			else
			{
				shareName2 = shareName;
			}
			string shareName3 = QuoteArgument(shareName2);
			return this.ExecuteCommand(MAPDRV, STORE_ARG + appName + UNC_ARG + shareName3 + USER_ARG + QuoteArgument(username) + PASSWORD_ARG + QuoteArgument(pssword) + TIMEOUT + timeOut + SILENT_MODE_ARG);
		}

		/// <summary>
		/// Wraps a value in quotes so that it is passed as a single command line argument
		/// </summary>
		/// <param name="value">the value to quote</param>
		/// <returns>the quoted value</returns>
		private static string QuoteArgument(string value)
		{
			if(value == null)
				value = "";
			StringBuilder builder = new StringBuilder("\"");
			int backslashes = 0;
			foreach(char ch in value)
			{
				if(ch == '\\')
				{
					backslashes++;
					continue;
				}
				if(ch == '"')
					builder.Append('\\', backslashes * 2 + 1);
				else
					builder.Append('\\', backslashes);
				backslashes = 0;
				builder.Append(ch);
			}
			builder.Append('\\', backslashes * 2);
			builder.Append('"');
			return builder.ToString();
		}

		/// <summary>
		/// refreshes the network share with the user credentials stored
		/// </summary>
		/// <returns>the exit code of the connect command, 0 when the share has been refreshed</returns>
		public int _Connect()
		{
			int val = 0;
			if(isRemoteFolder)
			{
				//Connect to the remote path (UNC or USER+PASSWORD method)
				val = this.ExecuteCommand(MAPDRV,CONNECT_ARG + appName + " /s /timeout " + timeOut + SILENT_MODE_ARG);
			}	
			return val;
		}

		/// <summary>
		/// Do any cleanup needed
		/// </summary>
		public void Shutdown()
		{
			//Check if the checkbox savePassword has been set
			//to false to wipe out the temporal-stored credentials
			//if the app is run_from_foundation, these parameters are not set
			if(!savePassword && showDialog)
				this.StoreCredentials("","");
		}
		
		/// <summary>
		/// This method executes a command and returns its exit code
		/// </summary>
		/// <param name="cmd">the command</param>
		/// <param name="args">the args</param>
		private int ExecuteCommand(string cmd, string args)
		{			

			int ExitCode = 1;
			try
			{
				ProcessStartInfo info =  new ProcessStartInfo();
				Process process = new Process();

				info.FileName = cmd;
				info.Arguments = args;
				info.CreateNoWindow = true;
				info.UseShellExecute = false;

				process.StartInfo = info;
				process.Start();
				process.WaitForExit();

				ExitCode = process.ExitCode;

				process.Close();
			}
			catch (Exception ex)
			{
				logger.Error(string.Format("Error ocurred executing {0} command ", cmd), ex);
			}

			return ExitCode;
		}

		/// <summary>
		/// sets the command executor
		/// </summary>
		public IWindowsServiceCommandExecutor CommandExecutor
		{
			set
			{
				commandExecutor = value;
			}
		}

		/// <summary>
		/// sets the Maximal number of attempts to show the dialog
		/// </summary>
		public int MaxFail
		{
			set{maxAttempts = value;}
		}

		/// <summary>
		/// sets the icon of the login dialog
		/// </summary>
		public Icon DialogIcon
		{
			set{icon = value;}
		}

		/// <summary>
		///  sets the title of the login dialog
		/// </summary>
		public string DialogTitle
		{
			set{dialogTitle=value;}
		}

		/// <summary>
		///  sets the heading of the login dialog
		/// </summary>
		public string DialogHeading
		{
			set{dialogHeading=value ;}
		}

		/// <summary>
		///  sets the user name of the login dialog
		/// </summary>
		public string DialogUser
		{
			set{dialogUser=value;}
		}

		/// <summary>
		///  sets the password of the login dialog
		/// </summary>
		public string DialogPassword
		{
			set{dialogPassword=value;}
		}

		/// <summary>
		///  sets the savePassword notice of the login dialog
		/// </summary>
		public string DialogSavePassword
		{
			set{dialogSavePassword=value;}
		}

		/// <summary>
		///  sets the Ok label of the login dialog
		/// </summary>
		public string DialogOk
		{
			set{dialogOk=value;}
		}
		/// <summary>
		///  sets the Cancel label of thelogin dialog
		/// </summary>
		public string DialogCancel
		{
			set{dialogCancel=value;}
		}

		public ILogger Logger
		{
			set{this.logger=value;}
			get{return logger;}
		}

		private void LoadDialog()
		{
			loginDialog = LoginDialog.GetLoginInfo(owner,this.icon,dialogTitle,dialogHeading,
				dialogUser,dialogPassword,dialogSavePassword,dialogOk,dialogCancel,logger);
		}

		public bool ShowDialog	{	set{showDialog = value;}	}

		public string InstallDirectory 	{set{MAPDRV = value + MAPDRV;}}

		public Form Owner
		{
			set{owner = value;}
			get{return owner;}
		}

		private ILogger logger;

		private string appName;
		private string shareName;	
		private IWindowsServiceCommandExecutor commandExecutor;
		private bool isRemoteFolder;
		private string userName;//this are only needed for managed connection factory
		private string password;
		private bool runFromImport = false;
		private System.Windows.Forms.Form owner ;
		private System.Drawing.Icon icon;
		private string dialogTitle;
		private string dialogHeading;
		private string dialogUser;
		private string dialogPassword;
		private string dialogSavePassword;
		private	string dialogOk;
		private string dialogCancel;
		private LoginInfo loginDialog;
	}
}//end of Telrevex.UNC_Authenticator namespace
