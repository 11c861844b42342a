// Stand-in for Navisworks' plug-in model (Autodesk.Navisworks.Api.Plugins): the attributes the host
// reads off an add-in class, and the base classes it calls. Only the members the project's add-ins
// use; the host is not here, so a test plays its part and calls the add-in's overrides.
using System;

namespace Autodesk.Navisworks.Api.Plugins
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PluginAttribute : Attribute
	{
		public PluginAttribute(string name, string developerId) { Name = name; DeveloperId = developerId; }
		public string Name { get; }
		public string DeveloperId { get; }
		public string DisplayName { get; set; }
		public string ToolTip { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class StringsAttribute : Attribute
	{
		public StringsAttribute(string fileName) { FileName = fileName; }
		public string FileName { get; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class RibbonLayoutAttribute : Attribute
	{
		public RibbonLayoutAttribute(string fileName) { FileName = fileName; }
		public string FileName { get; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RibbonTabAttribute : Attribute
	{
		public RibbonTabAttribute(string id) { Id = id; }
		public string Id { get; }
		public string DisplayName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class CommandAttribute : Attribute
	{
		public CommandAttribute(string id) { Id = id; }
		public string Id { get; }
		public string DisplayName { get; set; }
		public string ToolTip { get; set; }
	}

	public class CommandState
	{
		public CommandState() { }
		public CommandState(bool isEnabled) { IsEnabled = isEnabled; }
		public bool IsEnabled { get; set; }
		public bool IsVisible { get; set; } = true;
		public bool IsChecked { get; set; }
	}

	public abstract class Plugin
	{
		public string Name => (Attribute.GetCustomAttribute(GetType(), typeof(PluginAttribute)) as PluginAttribute)?.Name;
		protected virtual void OnUnloading() { }
	}

	public abstract class AddInPlugin : Plugin
	{
		public abstract int Execute(params string[] parameters);
	}

	public abstract class CommandHandlerPlugin : Plugin
	{
		public abstract int ExecuteCommand(string name, params string[] parameters);
		public virtual CommandState CanExecuteCommand(string name) => new CommandState(true);
		public virtual bool CanExecuteRibbonTab(string name) => true;
		public virtual bool TryShowCommandHelp(string name) => false;
	}

	public abstract class DockPanePlugin : Plugin
	{
		public bool Visible { get; set; }
	}

	/// <summary>A plug-in the host knows of; it is created on the first LoadPlugin.</summary>
	public class PluginRecord
	{
		private readonly Func<Plugin> create;
		public PluginRecord(string name, Func<Plugin> create) { Name = name; this.create = create; }
		public string Name { get; }
		public Plugin LoadedPlugin { get; private set; }
		public Plugin LoadPlugin() => LoadedPlugin ?? (LoadedPlugin = create());
	}
}
