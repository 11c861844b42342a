/*
 * Holds the help metadata for one script command (name, description, command type, return type,
 * ordered parameters, parameter groups and examples) as a list view row whose text is the command
 * name. Parameters, groups and examples are collected through the Add methods after construction,
 * and the Declaration methods then read them. The two string forms build a signature wrapped near
 * 88 characters, followed by the command, parameter or continuous-parameter help. The out form
 * emits C# wrapper method source plus a matching XML-doc illustration, with one overload per
 * allowed trailing-parameter cut.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;


namespace DradeZa.Script.Commands
{
	public class HelpSCmd : ListViewItem
	{
		string _CommandName;
		string _Description;
		ScriptCmdTypeEnum _CmdType;
		SCmdReturnType _ReturnType;
		List<HelpSCmdParam> _Parameters;
		/// <summary>
		/// Ranges of parameter indexes, start inclusive and end exclusive, whose continuous members
		/// get no separate overload in Declaration(out, out).
		/// </summary>
		List<HelpSCmdParamGroup> _Groups;
		List<HelpSCmdExample> _Examples;

		public HelpSCmd(String pCommandName, ScriptCmdTypeEnum pCmdType, String pDescription)
			: this(pCommandName, pCmdType, pDescription, SCmdReturnType.None)
		{ }
		/// <summary>
		/// All three lists start empty, so the Declaration methods and Example work before any Add
		/// call.
		/// </summary>
		public HelpSCmd(String pCommandName, ScriptCmdTypeEnum pCmdType, String pDescription, SCmdReturnType pReturnType)
		{
			this.Text = pCommandName;
			_CommandName = pCommandName;
			_Description = pDescription;
			_CmdType = pCmdType;
			_ReturnType = pReturnType;
			_Parameters = new List<HelpSCmdParam>();
			_Groups = new List<HelpSCmdParamGroup>();
			_Examples = new List<HelpSCmdExample>();
		}
		public string CommandName
		{
			get
			{
				return _CommandName;
			}
		}

		public string Description
		{
			get
			{
				return _Description;
			}
		}
		/// <summary>
		/// Removes every "%%" and every two-character backslash-r sequence; real carriage returns
		/// are kept.
		/// </summary>
		public string DescriptionFormatted
		{
			get
			{
				return _Description.Replace("%%", string.Empty).Replace("\\r", string.Empty);
			}
		}

		internal List<HelpSCmdParam> Parameters
		{
			get
			{
				return _Parameters;
			}
		}

		internal List<HelpSCmdExample> Examples
		{
			get
			{
				return _Examples;
			}
		}

		internal ScriptCmdTypeEnum CmdType
		{
			get
			{
				return _CmdType;
			}
		}

		/// <summary>
		/// Each overload passes the current count as the index, so parameters are numbered 0, 1, 2
		/// in the order they are added. This one is required, not continuous and has no default.
		/// </summary>
		public void AddParam(String pParamName, SCmdParamType pParamType, String pDescription)
		{
			_Parameters.Add(new HelpSCmdParam(_Parameters.Count, pParamName, pParamType, false, false, null, pDescription));
		}
		public void AddParam(String pParamName, SCmdParamType pParamType, Boolean pOptional, String pDescription)
		{
			_Parameters.Add(new HelpSCmdParam(_Parameters.Count, pParamName, pParamType, pOptional, false, null, pDescription));
		}
		public void AddParam(String pParamName, SCmdParamType pParamType, Boolean pOptional, String pDefault, String pDescription)
		{
			_Parameters.Add(new HelpSCmdParam(_Parameters.Count, pParamName, pParamType, pOptional, false, pDefault, pDescription));
		}
		public void AddParam(String pParamName, SCmdParamType pParamType, Boolean pOptional, Boolean pContinuous, String pDescription)
		{
			_Parameters.Add(new HelpSCmdParam(_Parameters.Count, pParamName, pParamType, pOptional, pContinuous, null, pDescription));
		}
		/// <summary>
		/// Takes indexes as given with no check against the parameter count.
		/// </summary>
		public void AddGroup(int pStartIndex, int pEndIndex)
		{
			_Groups.Add(new HelpSCmdParamGroup(pStartIndex, pEndIndex));
		}
		public void AddExample(SCmdExampleType pExampleType, String pExample)
		{
			_Examples.Add(new HelpSCmdExample(pExampleType, pExample));
		}

		/// <summary>
		/// All but the last parameter are written with a trailing comma, and the last is handled
		/// after the loop so it gets none.
		/// </summary>
		internal string Declaration()
		{
			StringBuilder declaration = new StringBuilder();
			declaration.Append(_CommandName);
			declaration.Append('(');
			int len = declaration.Length;
			for (int i = 0; i < _Parameters.Count - 1; i++)
			{
				HelpSCmdParam p = _Parameters[i];
				string pValue = p.ToString(-1);
				// Starts a new line once the running width plus the value and its comma would
				// reach 88; len then counts only the current line.
				if (len + pValue.Length + 1 >= 88)
				{
					declaration.Append("\r\n");
					len = 0;
				}
				len += pValue.Length;
				declaration.Append(pValue);
				declaration.Append(',');
			}
			// With no parameters the result is just "Name()" followed by the description.
			if (_Parameters.Count > 0)
			{
				HelpSCmdParam p = _Parameters[_Parameters.Count - 1];
				string pValue = p.ToString(-1);
				if (len + pValue.Length + 1 >= 88)
				{
					declaration.Append("\r\n");
					len = 0;
				}
				declaration.Append(pValue);
			}
			declaration.Append(')');
			declaration.Append("\r\n\r\n");
			declaration.Append(this.DescriptionFormatted);
			if (_Examples.Count > 0)
			{
				declaration.Append("\r\n");
				declaration.Append("\r\n");
				declaration.Append("Example:");
				for (int i = 0; i < _Examples.Count; i++)
				{
					declaration.Append("\r\n");
					declaration.Append(_Examples[i].Example);
				}
			}
			return declaration.ToString();
		}
		/// <summary>
		/// Same layout, but each parameter renders with the chosen index. The text after the
		/// signature depends on that index.
		/// </summary>
		internal string Declaration(int pParamIndex)
		{
			StringBuilder declaration = new StringBuilder();
			declaration.Append(_CommandName);
			declaration.Append('(');
			int len = 0;
			for (int i = 0; i < _Parameters.Count - 1; i++)
			{
				HelpSCmdParam p = _Parameters[i];
				string pValue = p.ToString(pParamIndex);
				if (len + pValue.Length + 1 >= 88)
				{
					declaration.Append("\r\n");
					len = 0;
				}
				len += pValue.Length;
				declaration.Append(pValue);
				declaration.Append(',');
			}
			if (_Parameters.Count > 0)
			{
				HelpSCmdParam p = _Parameters[_Parameters.Count - 1];
				string pValue = p.ToString(pParamIndex);
				if (len + pValue.Length >= 88)
				{
					declaration.Append("\r\n");
					len = 0;
				}
				declaration.Append(pValue);
			}
			declaration.Append(')');
			declaration.Append("\r\n");
			// An index past the end shows the last parameter's help if that parameter is
			// continuous, so extra variable arguments still get help. Otherwise the command
			// description and examples are shown.
			if (pParamIndex < _Parameters.Count)
			{
				declaration.Append(_Parameters[pParamIndex].ParamDescription);
			}
			else
			{
				if (_Parameters.Count > 0 && _Parameters[_Parameters.Count - 1].Continuous)
					declaration.Append(_Parameters[_Parameters.Count - 1].ParamDescription);
				else
				{
					declaration.Append(this.DescriptionFormatted);
					if (_Examples.Count > 0)
					{
						declaration.Append("\r\n");
						declaration.Append("\r\n");
						declaration.Append("Example:");
						for (int i = 0; i < _Examples.Count; i++)
						{
							declaration.Append("\r\n");
							declaration.Append(_Examples[i].Example);
						}
					}
				}
			}
			return declaration.ToString();
		}

		/// <summary>
		/// Walks i from the last parameter index down to -1, where i = -1 means a zero-argument
		/// overload. Each pass emits an overload taking parameters 0..i. Walking continues only
		/// while parameter i is continuous. Example: A (plain) then B (continuous) gives Name(A,
		/// B), then Name(A), then stops.
		/// </summary>
		internal void Declaration(out string script, out string illustration)
		{

			StringBuilder scriptSB = new StringBuilder();
			StringBuilder illustrationSB = new StringBuilder();
			for (int i = this._Parameters.Count - 1; i >= -1; i--)
			{
				bool continuous = i >= 0 ? this._Parameters[i].Continuous : false;
				if (continuous)
				{
					bool skip = false;
					// A continuous parameter inside a group emits nothing, and the loop moves to
					// the shorter cut without reaching the break check.
					foreach (HelpSCmdParamGroup group in this._Groups)
						if (i >= group.IndexStart && i < group.IndexEnd)
						{
							skip = true;
							break;
						}
					if (skip) continue;
				}
				
				illustrationSB.AppendLine("        /// <summary>");
				string desc = this.DescriptionFormatted.Replace("<", "&lt;").Replace(">", "&gt;");
				foreach (string dl in desc.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
					illustrationSB.AppendLine(String.Format("        /// {0}", dl));
				illustrationSB.AppendLine("        /// </summary>");
				// A description with one line is written inline in the param tag, and a longer one
				// as a multi-line block.
				for (int pi = 0; pi <= i; pi++)
				{
					string pd = _Parameters[pi].ParamDescription.Replace("<", "&lt;").Replace(">", "&gt;");
					string[] pdl = pd.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
					if (pdl.Length == 1)
						illustrationSB.AppendLine(String.Format("        /// <param name=\"{0}\">{1}</param>", _Parameters[pi].ParamName, pdl[0]));
					else
					{
						illustrationSB.AppendLine(String.Format("        /// <param name=\"{0}\">", _Parameters[pi].ParamName));
						foreach (string pdli in pdl)
							illustrationSB.AppendLine(String.Format("        /// {0}", pdli));
						illustrationSB.AppendLine("        /// </param>");
					}
				}
				// Return types not listed here, including None, produce a void method with no
				// return statement.
				string _return = "void";
				switch (this._ReturnType)
				{
					case SCmdReturnType.Bool:
						_return = "bool"; break;
					case SCmdReturnType.NumberFloat:
						_return = "float"; break;
					case SCmdReturnType.NumberInt:
						_return = "int"; break;
					case SCmdReturnType.String:
						_return = "string"; break;
					case SCmdReturnType.StringList:
						_return = "List<string>"; break;
				}
				StringBuilder pds = new StringBuilder();
				pds.Append(String.Format("{0} ", _return));
				pds.Append(_CommandName);
				pds.Append("(");
				// Remembers the last continuous parameter among 0..i. Its array length sets the
				// argument count below.
				string pdsVariableArgs = null;
				for (int pi = 0; pi <= i; pi++)
				{
					string pdi = _Parameters[pi].ToString(-1);
					pds.Append(pdi);
					if (_Parameters[pi].Continuous)
						pdsVariableArgs = _Parameters[pi].ParamName;
					if (pi < i)
						pds.Append(", ");
				}
				pds.Append(")");
				string method = pds.ToString();
				scriptSB.Append("        public ");
				scriptSB.Append(method);
				scriptSB.AppendLine(string.Empty);
				scriptSB.AppendLine("        {");
				illustrationSB.Append("        ");
				illustrationSB.Append(method);
				illustrationSB.Append(';');
				illustrationSB.AppendLine(string.Empty);
				// The zero-argument overload passes the literal null instead of building an args
				// array.
				string commandArgs = "null";
				if (i >= 0)
				{
					commandArgs = "args";
					// With a continuous parameter the count is i fixed slots plus its array
					// length. Example: i = 1 with B continuous and 3 items gives 1 + 3 = 4, and
					// B's items fill args[1] to args[3].
					if (!string.IsNullOrEmpty(pdsVariableArgs))
						scriptSB.AppendLine(String.Format("            int argCount = {0} + (({1} != null) ? {1}.Length : 0);", i.ToString(), pdsVariableArgs));
					else
						scriptSB.AppendLine(String.Format("            int argCount = {0};", (i + 1).ToString()));
					scriptSB.AppendLine("            string[] args = new string[argCount];");
					for (int pi = 0; pi <= i; pi++)
					{
						if (_Parameters[pi].Continuous)
						{
							scriptSB.AppendLine(String.Format("            if ({0} != null)", _Parameters[pi].ParamName));
							scriptSB.AppendLine(String.Format("                for (int i = 0; i < {0}.Length; ++i)", _Parameters[pi].ParamName));
							scriptSB.AppendLine(String.Format("                    args[{0} + i] = ConvertType({1}[i]);", pi.ToString(), _Parameters[pi].ParamName));
						}
						else
							scriptSB.AppendLine(String.Format("            args[{0}] = ConvertType({1});", pi.ToString(), _Parameters[pi].ParamName));
					}
				}
				scriptSB.AppendLine("            string[] retVals;");
				scriptSB.AppendLine("            int errorCode;");
				scriptSB.AppendLine("            string error;");
				// The emitted body relies on ExecuteCommand, ConvertType and NFI being members of
				// the class that receives this source. A negative error code becomes a thrown
				// Exception.
				scriptSB.AppendLine(String.Format("            ExecuteCommand(\"{0}\", {1}, out retVals, out errorCode, out error);", _CommandName, commandArgs));
				scriptSB.AppendLine("            if (errorCode < 0)");
				scriptSB.AppendLine("                throw new Exception(error);");
				// Bool, number and String results read only retVals[0], while StringList wraps the
				// whole array.
				switch (this._ReturnType)
				{
					case SCmdReturnType.Bool:
						scriptSB.AppendLine("            return bool.Parse(retVals[0]);"); break;
					case SCmdReturnType.NumberFloat:
						scriptSB.AppendLine("            return float.Parse(retVals[0], NFI);"); break;
					case SCmdReturnType.NumberInt:
						scriptSB.AppendLine("            return int.Parse(retVals[0]);"); break;
					case SCmdReturnType.String:
						scriptSB.AppendLine("            return retVals[0];"); break;
					case SCmdReturnType.StringList:
						scriptSB.AppendLine("            return new List<string>(retVals);"); break;
				}
				scriptSB.AppendLine("        }");
				scriptSB.AppendLine(string.Empty);
				illustrationSB.AppendLine(string.Empty);
				// A non-continuous parameter i ends generation, so only continuous trailing
				// parameters yield shorter overloads.
				if (!continuous)
					break;
			}
			script = scriptSB.ToString();
			illustration = illustrationSB.ToString();
		}

		/// <summary>
		/// Negative indexes return an empty string. Indexes past the end fall back to the last
		/// parameter's example only when that parameter is continuous, matching Declaration(int).
		/// </summary>
		internal string Example(int pParamIndex)
		{
			if (pParamIndex >= 0 && pParamIndex < _Parameters.Count)
				return _Parameters[pParamIndex].Example;
			else if (_Parameters.Count > 0 && pParamIndex >= _Parameters.Count && _Parameters[_Parameters.Count - 1].Continuous)
				return _Parameters[_Parameters.Count - 1].Example;
			else
				return string.Empty;
		}
	}
}
