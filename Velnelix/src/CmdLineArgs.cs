/*
 * Reads command-line arguments into a single mode string, which callers read back upper-cased
 * through Mode. The constructor walks the array once, pairing each slash-prefixed entry with the
 * entry after it.
 */
using System;
using System.Globalization;

namespace Velnelix
{
	public class CmdLineArgs
	{
		
		private const string StartMode = "mode";
		public const string GuiMode = "GUI";
		public const string SchedulerMode = "SCHEDULER";
		
		private string currentMode = "";
		
		
		public CmdLineArgs( string[] args )
		{
			initializeValues();
			parse( args );
		}
		
		public string Mode
		{
			get
			{
				// Upper-casing lets callers compare against GuiMode or SchedulerMode; with null or
				// empty arguments this returns an empty string.
				return currentMode.ToUpper( CultureInfo.InvariantCulture );
			}
			set
			{
                // Value is read-only
			}
		}
		
		
		private void initializeValues()
		{
		}
		
		
		private void parse( string[] args )
		{
			if( args == null ) { return; }
			for( int i = 0; i < args.Length; i++ )
			{
				string option = getOption( args[i] );
				// An option in the last position has no value and is not paired; for example,
				// ["/mode"] leaves Mode as "MODE".
				if( option != null && args.Length > i+1 )
				{
					setOption( option, args[i+1] );
					// Skips the consumed value so it is never parsed as an option; for example,
					// ["/mode", "gui"] gives Mode "GUI".
					i++;
				}
			}
		}
		
		
		private string getOption( string arg )
		{
			// A bare "/" is not treated as an option.
			if( arg != null && arg.StartsWith(@"/") && arg.Length>1  )
			{
				string option = arg.Substring(1);
				// Any slash option, not only "/mode", overwrites currentMode with its own name.
				currentMode = option.ToLower( CultureInfo.InvariantCulture );
				return option.ToLower( CultureInfo.InvariantCulture );
			}
			else
			{
				return null;
			}
		}
		
		
		private void setOption( string option, string val )
		{
			// Option is lower case, as is the mode key.
			if( option == StartMode )
				currentMode = val;
		}
		
	}
}
