/*
 * Writes formatted log records to one file. The constructor creates or empties the file and
 * reopens it for writing with read sharing. Records ordered below CurrentLevel are dropped; each
 * kept record is formatted by toStringRecord and written under a static lock. Any error opening or
 * writing the file sets fileError, and every later write is then skipped without notice. Dispose
 * closes the streams once, and the finalizer only marks the logger disposed.
 */
using System;
using System.IO;
using System.Text;

namespace Telrevex.Util.Log
{
	/// <summary>
	/// Summary description for TelrevexLogger.
	/// </summary>
	public class TelrevexLogger : IDisposable, ILogger
	{
		/// <summary>
		/// Static, so writes from all logger instances are serialized on one lock object.
		/// </summary>
		private static string strLock = "";
		private FileStream fileStream;
		private StreamWriter writer;
		private string file;
		/// <summary>
		/// Set by logFileError and never cleared; once it is true, writeToFile does nothing.
		/// </summary>
		private bool fileError;
		private bool alreadyDisposed;
		private Level currentLevel = Level.Info;
		/// <summary>
		/// In every formatted record this text is replaced by newLogString, ignoring case.
		/// </summary>
		private readonly string oldLogString = "Tmfd";
		private readonly string newLogString = "Velnelix";

		public TelrevexLogger(string file)
		{
			if(file == null)
			{
				throw new NullReferenceException("The log file name is null");
			}

			this.file=file;
			try
			{
				// FileMode.Create empties an existing log, so each logger starts with an empty
				// file; openFile then reopens it.
				FileStream fs=new FileStream(file, FileMode.Create);
				fs.Close();
			}
			catch(Exception ex)
			{
				this.logFileError("The log file could not be opened", ex);
			}
			openFile();
		}

		~TelrevexLogger()
		{
			// Passes false so finalization leaves the streams alone, since they may already have
			// been finalized.
			this.Dispose(false);
		}


		protected virtual void Dispose(bool isDisposing) 
		{
			// The flag makes a second Dispose do nothing.
			if (alreadyDisposed) 
			{ 
				return; 
			} 
			else if (isDisposing) 
			{ 
				try 
				{ 
					if(writer!=null) 
					{ 
						writer.Close(); 
					} 
					if(fileStream!=null) 
					{ 
						fileStream.Close(); 
					} 
				} 
				catch(Exception ex) 
				{ 
					this.logFileError("Error closing the log file streams", ex); 
				} 
			} 
			alreadyDisposed=true; 
		} 

		#region ILogger Members

		public Level CurrentLevel
		{
			get
			{
				return this.currentLevel;
			}
			set
			{
				this.currentLevel = value;
			}
		}

		public void Log(Level level, String msg)
		{
			if(msg == null)
			{
				throw new NullReferenceException("The message must not be null");
			}

			// Lower levels are dropped before a LogRecord, and so its stack walk, is built.
			if(level >= currentLevel)
			{
				this.log(new LogRecord(level,msg));
			}
		}
		
		/// <summary>
		/// Writes the log head to log file
		/// </summary>
		/// <param name="loghead">the log header</param>
		public void LogHead(String loghead)
		{
			// Skips both the level filter and the lock.
			string text = "[" + loghead + "]\t" + DateTime.Now.ToLocalTime() + "\n";
			this.writeToFile(text);
		}

		public void Log(Level level, String msg, Exception innerEx)
		{
			if(msg == null)
			{
				throw new NullReferenceException("The message must not be null");
			}
			// Unlike the two-argument overload, this one rejects a null exception.
			if(innerEx == null)
			{
				throw new NullReferenceException("inner exception must not be null");
			}
			
			if(level >= currentLevel)
			{
				this.log(new LogRecord(level, msg, innerEx));
			}
		}

		public bool IsLoggeable(Level level)
		{
			return level >= currentLevel;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region ILogger Members


		/// <summary>
		/// callerLevel goes to LogRecord, which adds one and steps that many stack lines past the
		/// first TelrevexLogger.Log frame to name the originator.
		/// </summary>
		public void Log(Level level, String msg, int callerLevel)
		{
			if(msg == null)
			{
				throw new NullReferenceException("The message must not be null");
			}
			if(level >= currentLevel)
			{
				LogRecord record = new LogRecord(level,msg, callerLevel);
				this.log(record);
			}
		}

		public void Log(Level level, String msg, Exception innerEx, int callerLevel)
		{
			if(msg == null)
			{
				throw new NullReferenceException("The message must not be null");
			}
			if(innerEx == null)
			{
				throw new NullReferenceException("inner exception must not be null");
			}
			
			if(level >= currentLevel)
			{
				LogRecord record = new LogRecord(level, msg, innerEx, callerLevel);
				this.log(record);
			}
		}

		#endregion

		#region Private methods

		private string toStringRecord(LogRecord record)
		{
			StringBuilder strRecord = new StringBuilder();

			strRecord.Append(record.RecordLevel + "\t" +record.Date +" , " + record.Time +"\r\n");
			strRecord.Append("\t" + record.Originator +"\r\n");
			strRecord.Append("\tMessage: " + record.Message + "\r\n");
			if(record.RecordException != null)
			{
				strRecord.Append("\tException:\r\n");
				strRecord.Append("\t\tMessage: "+record.RecordException.Message+"\r\n");
				strRecord.Append("\t\tType: " +record.RecordException.GetType().ToString() +"\r\n");
				strRecord.Append("\t\t" + record.RecordException.StackTrace.ToString()+ "\r\n");
			}

			// The replacement runs over the whole record, the message and exception text included.
			return StringUtilities.IncaseSensitiveReplace(strRecord.ToString(), oldLogString, newLogString);
		}
		
		private void writeToFile(string record)
		{
			if(!fileError)
			{
				try
				{
					if(writer!= null)
					{
						writer.WriteLine(record);
						// Flushing after each record writes it to the file at once instead of when
						// the writer closes.
						writer.Flush();
					}
				}
				catch(Exception ex)
				{
					logFileError("There was an error writing to the log file",ex);
				}
			}
		}
		
		private void logFileError(string msg, Exception ex)
		{
			LogRecord lr = new LogRecord(Level.Severe, msg, ex);
			fileError = true;
		}
		/// <summary>
		/// It logs the log record in the file.
		/// </summary>
		/// <param name="record">a log record</param>
		private void log(LogRecord record)
		{
			// Formatting happens outside the lock; only the file write is serialized.
			string strRecord = this.toStringRecord(record);
			lock (strLock)
			{
				this.writeToFile(strRecord);
			}
		}
		
		/// <summary>
		/// It opens the log file 
		/// </summary>
		private void openFile()
		{
			try
			{
				// FileShare.Read lets other processes read the log while this writer holds it
				// open.
				fileStream = File.Open(file, FileMode.Open, FileAccess.Write, FileShare.Read);
				writer = new StreamWriter(fileStream, Encoding.Default);
			}
			catch(Exception ex)
			{
				this.logFileError("The log file could not be opened",ex);
			}
		}
		#endregion


	}
}
