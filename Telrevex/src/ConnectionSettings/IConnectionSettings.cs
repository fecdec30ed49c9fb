/*
 * Declares the connection type choices and a lookup that returns connection settings for a given
 * URL.
 */
using System;

namespace Telrevex.ConnectionSettings
{

	public enum CONNECTION_TYPE{DIRECT,PROXY,SOCK}

	public interface IConnectionSettings
	{
    ConnectionSettingsBean GetConnectionForURL(String url);
	}
}
