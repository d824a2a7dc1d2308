/*
 * Holds loaded configuration text and its version, both set after construction.
 */
using System;

public class ConfigsContentLoadedEventArgs : EventArgs
{
	public ConfigsContentLoadedEventArgs()
	{
	}

	public string Version { get; set; }
	public string ConfigurationContent { get; set; }
}
