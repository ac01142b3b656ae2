using System;

namespace Integration.RemoteConfig.OptionsMonitor
{
	/// <summary>
	/// Marks a class as remote options, read from the remote config as the given type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class RemoteOptionsAttribute : Attribute
	{
		public RemoteOptionsAttribute(Type optionsType)
		{
		}
	}

	/// <summary>
	/// The remote key a property is read from, when it differs from the property name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RemoteConfigAttribute : Attribute
	{
		public RemoteConfigAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	/// <summary>
	/// Carries the options object that a new load replaced.
	/// </summary>
	public class OptionsUpdateArgs : EventArgs
	{
		public OptionsUpdateArgs(object oldValue)
		{
		}
	}
}
