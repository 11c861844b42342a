using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies logging configuration.<br/>
	///  Children: mode, threshold, to, uri<br/>
	/// </summary>
	internal class Log : ConfigurationElement
	{
		/// <summary>
		/// The keys to and uri map to the shared To and Uri types that Output also uses. Their
		/// meaning therefore depends on the parent.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "mode", typeof(Mode) },
			{ "threshold", typeof(Threshold) },
			{ "to", typeof(To) },
			{ "uri", typeof(Uri) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: mode, threshold, to, uri</para>
		/// </summary>
		public override string className => "log";

		/// <summary>
		/// <para></para>
		/// <para>Children: mode, threshold, to, uri</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: mode, threshold, to, uri</para>
		/// </summary>
		public Log(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the mode config element.<br/>
		///  ContentEnum: append overwrite (default: overwrite)<br/>
		///  append: Log records are appended to the end of the current log.<br/>
		///  overwrite: Log records replace the current log.<br/>
		///  DefaultValue: overwrite<br/>
		/// </summary>
		public Mode Mode => (Mode)GetNode("mode");

		/// <summary>
		///  Gets the threshold config element.<br/>
		///  ContentEnum: trace debug info warn error fatal none (default info)<br/>
		///  trace: trace and other messages.<br/>
		///  debug: debug, interoperability, security, and other messages.<br/>
		///  info: hints, warnings, user errors, runtime errors, and authoring errors.<br/>
		///  warn: warnings, user errors, runtime errors, and authoring errors.<br/>
		///  error: user errors, runtime errors, and authoring errors.<br/>
		///  fatal: runtime and authoring errors.<br/>
		///  none: no logging.<br/>
		///  DefaultValue: info<br/>
		/// </summary>
		public Threshold Threshold => (Threshold)GetNode("threshold");

		/// <summary>
		///  Gets the to config element.<br/>
		///  ContentEnum: memory file none (default: file)<br/>
		///  memory: The most recent log records are held in memory.<br/>
		///  file: All log records are to be written into a file.<br/>
		///  none: No log records are written.<br/>
		///  DefaultValue: file<br/>
		/// </summary>
		public To To => (To)GetNode("to");

		/// <summary>
		///  Gets the uri config element.<br/>
		///  Content: destination folder for a log file. When writing to a file, specifies a file system URL indicating the destination folder of the log file. If not specified, Designer generates a log file name and places it into a repository appropriate for the platform.<br/>
		/// </summary>
		public Uri Uri => (Uri)GetNode("uri");
	}
}
