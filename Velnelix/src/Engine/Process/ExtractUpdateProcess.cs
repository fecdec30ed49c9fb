using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using Velnelix.Beans;
using Velnelix.DBs;
using Velnelix.Engine.Event;
using Velnelix.Util;

namespace Velnelix.Engine.Process
{
	/// <summary>
	/// The step of ExportUpdatesTask that exports the requested updates (TinyUpdate, whose Path
	/// is the descriptor in the repository) into the export folder, one subfolder an update named
	/// after its id: the files of its package folder are copied there, then its ExtractCommand, when
	/// the descriptor has one, is run in the subfolder to extract the installer for editing. Each
	/// update is recorded in ExportDB with its ExportStatus: PathTooLong when a file would pass the
	/// path limit, NotEnoughSpace when the folder's disk lacks the files' size and the space the
	/// descriptor says the extraction needs, CommandNotFound when the program of the command is not
	/// in the package, NotSupportedType when it is no program, ExtractFailed when it can't be run
	/// or ends with an error. The response holds the updates exported successfully.
	/// </summary>
	public class ExtractUpdateProcess : AbstractProcess
	{
		private const string PROCESS_NAME = "ExtractUpdateProcess";
		private const string GROUP_PROCESS_NAME = "ExportGroup";
		private const string Separator = "\\";

		/// <summary>
		/// The longest file path Windows takes (MAX_PATH without the closing null).
		/// </summary>
		public const int MAX_PATH = 259;

		/// <summary>
		/// How long the extraction of one update may run.
		/// </summary>
		private const int EXTRACT_TIMEOUT = 10 * 60 * 1000;

		private static readonly string[] PROGRAM_TYPES = { ".exe", ".com", ".bat", ".cmd" };

		private static Telrevex.Log.ILogger logger = Velnelix.Log.LogManager.Logger;

		private string exportDirectory;
		private int total;
		private int exported;
		private string current;
		private bool cancel;

		public ExtractUpdateProcess()
		{
		}

		/// <summary>
		/// The folder the updates are exported into.
		/// </summary>
		public string ExportDirectory
		{
			get { return this.exportDirectory; }
			set { this.exportDirectory = value; }
		}

		public override IEvent progress
		{
			get
			{
				ExportProcessEvent processEvent = new ExportProcessEvent();
				processEvent.ProcessName = PROCESS_NAME;
				processEvent.GroupProcessName = GROUP_PROCESS_NAME;
				processEvent.TotalUpdateNumber = this.total;
				processEvent.ExportedUpdateNumber = this.exported;
				processEvent.CurrentUpdateDescription = this.current;
				processEvent.Progress = (this.total == 0) ? 100 : this.exported * 100 / this.total;
				return processEvent;
			}
		}

		public override string processName
		{
			get
			{
				return PROCESS_NAME;
			}
		}

		public override string GroupProcessName
		{
			get
			{
				return GROUP_PROCESS_NAME;
			}
		}

		public override void PreProcess()
		{
			this.total = this.session.UpdateRequest.Count;
			this.exported = 0;
		}

		public override void Start()
		{
			foreach (TinyUpdate update in new ArrayList(this.session.UpdateRequest))
			{
				if (this.cancel)
				{
					logger.Information("The export has been cancelled");
					break;
				}
				this.current = update.Title;
				ExportStatus status = this.Export(update);

				ExportHistoryEntry entry = new ExportHistoryEntry();
				entry.ExportedTime = DateTime.Now;
				entry.Status = status;
				entry.FolderName = update.Id;
				entry.SourceLocation = Path.GetDirectoryName(update.Path);
				entry.TargetLocation = this.exportDirectory;
				ExportDB.Instance.Record(entry);

				logger.Information("The export of " + update.Id + " ended as " + status);
				if (status == ExportStatus.Successful)
				{
					this.session.UpdateResponse.Add(update);
				}
				this.exported++;
			}
		}

		public override void PostProcess()
		{
		}

		public override void Cancel()
		{
			this.cancel = true;
		}

		/// <summary>
		/// Exports one update into "&lt;ExportDirectory&gt;\&lt;id&gt;\".
		/// </summary>
		private ExportStatus Export(TinyUpdate update)
		{
			string source = Path.GetDirectoryName(update.Path);
			string target = this.exportDirectory + Separator + update.Id;
			Update package;
			string[] files;
			try
			{
				package = new Update(update.Path);
				files = Directory.GetFiles(source);
			}
			catch (Exception e)
			{
				logger.Error("The package " + update.Id + " can not be read", e);
				return ExportStatus.ExtractFailed;
			}

			long size = 0;
			foreach (string file in files)
			{
				if ((target + Separator + Path.GetFileName(file)).Length > MAX_PATH)
				{
					return ExportStatus.PathTooLong;
				}
				size += new FileInfo(file).Length;
			}
			if (package.Package.DiskSpaceNeeded != null && package.Package.DiskSpaceNeeded.Space > 0)
			{
				size += package.Package.DiskSpaceNeeded.Space;
			}
			long freeSpace, ignore;
			if (NativeMethods.GetDiskFreeSpaceEx(this.exportDirectory, out freeSpace, out ignore, out ignore) && freeSpace < size)
			{
				return ExportStatus.NotEnoughSpace;
			}

			string command = (package.Package.ExtractCommand == null) ? null : package.Package.ExtractCommand.Command;
			string program = null;
			string arguments = null;
			if (!String.IsNullOrEmpty(command) && command.Trim().Length > 0)
			{
				SplitCommand(command.Trim(), out program, out arguments);
				if (!File.Exists(source + Separator + program))
				{
					return ExportStatus.CommandNotFound;
				}
				if (Array.IndexOf(PROGRAM_TYPES, Path.GetExtension(program).ToLowerInvariant()) < 0)
				{
					return ExportStatus.NotSupportedType;
				}
			}

			try
			{
				Directory.CreateDirectory(target);
				foreach (string file in files)
				{
					File.Copy(file, target + Separator + Path.GetFileName(file), true);
				}
			}
			catch (PathTooLongException)
			{
				return ExportStatus.PathTooLong;
			}
			catch (IOException e)
			{
				logger.Error("The files of " + update.Id + " can not be copied to " + target, e);
				return ExportStatus.NotEnoughSpace;
			}
			catch (Exception e)
			{
				logger.Error("The files of " + update.Id + " can not be copied to " + target, e);
				return ExportStatus.ExtractFailed;
			}

			if (program == null)
			{
				return ExportStatus.Successful;
			}
			return this.Extract(Path.GetFullPath(target + Separator + program), arguments, target);
		}

		/// <summary>
		/// Runs the extract command in the update's folder.
		/// </summary>
		private ExportStatus Extract(string program, string arguments, string folder)
		{
			logger.Information("Extracting: " + program + " " + arguments);
			try
			{
				System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(program, arguments);
				info.WorkingDirectory = Path.GetFullPath(folder);
				info.UseShellExecute = false;
				info.CreateNoWindow = true;
				using (System.Diagnostics.Process extract = System.Diagnostics.Process.Start(info))
				{
					if (!extract.WaitForExit(EXTRACT_TIMEOUT))
					{
						extract.Kill();
						return ExportStatus.ExtractFailed;
					}
					return (extract.ExitCode == 0) ? ExportStatus.Successful : ExportStatus.ExtractFailed;
				}
			}
			catch (Win32Exception e)
			{
				logger.Error("The extract command can not be run: " + program, e);
				return ExportStatus.ExtractFailed;
			}
		}

		/// <summary>
		/// The program of a command line, quoted or up to the first space, and its arguments:
		/// "pkg.exe /x" gives "pkg.exe" and "/x".
		/// </summary>
		private static void SplitCommand(string command, out string program, out string arguments)
		{
			int end;
			if (command.StartsWith("\""))
			{
				end = command.IndexOf('"', 1);
				end = (end < 0) ? command.Length : end;
				program = command.Substring(1, end - 1);
				end++;
			}
			else
			{
				end = command.IndexOf(' ');
				end = (end < 0) ? command.Length : end;
				program = command.Substring(0, end);
			}
			arguments = (end < command.Length) ? command.Substring(end).Trim() : "";
		}
	}
}
