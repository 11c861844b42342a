using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Script.Commands
{
	/// <summary>
	/// The help data for a script command.
	/// </summary>
	public class HelpSCmd : ListViewItem
	{
		/// <summary>
		/// Command name.
		/// </summary>
		private string _Name;

		/// <summary>
		/// Command description.
		/// </summary>
		private string _Description;

		/// <summary>
		/// Command type.
		/// </summary>
		private ScriptCmdTypeEnum _CmdType;

		/// <summary>
		/// Command return type.
		/// </summary>
		private SCmdReturnType _ReturnType;

		/// <summary>
		/// Command params.
		/// </summary>
		private List<HelpSCmdParam> _Params;

		/// <summary>
		/// Command param groups.
		/// </summary>
		private List<HelpSCmdParamGroup> _Groups;

		/// <summary>
		/// Command examples.
		/// </summary>
		private List<HelpSCmdExample> _Examples;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pCommandName">Command name.</param>
		/// <param name="pCmdType">Command type.</param>
		/// <param name="pDescription">Command description.</param>
		public HelpSCmd(string pCommandName, ScriptCmdTypeEnum pCmdType, string pDescription)
			: this(pCommandName, pCmdType, pDescription, SCmdReturnType.None)
		{ }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pCommandName">Command name.</param>
		/// <param name="pCmdType">Command type.</param>
		/// <param name="pDescription">Command description.</param>
		/// <param name="pReturnType">Command return type.</param>
		public HelpSCmd(string pCommandName, ScriptCmdTypeEnum pCmdType, string pDescription, SCmdReturnType pReturnType)
		{
			// ListViewItem.Text is set so the item shows the command name when it is placed in a
			// list view.
			this.Text = pCommandName;
			_Name = pCommandName;
			_Description = pDescription;
			_CmdType = pCmdType;
			_ReturnType = pReturnType;
			_Params = new List<HelpSCmdParam>();
			_Groups = new List<HelpSCmdParamGroup>();
			_Examples = new List<HelpSCmdExample>();
		}
		
		/// <summary>
		/// Gets the command name.
		/// </summary>
		public string CommandName
		{
			get { return _Name; }
		}

		/// <summary>
		/// Gets the raw command description.
		/// </summary>
		public string Description
		{
			get { return _Description; }
		}

		/// <summary>
		/// Gets the formatted command description.
		/// </summary>
		public string DescriptionFormatted
		{
			get
			{
				string format = _Description;
				// Takes out the "%%" markers and literal backslash-r sequences that are stored in
				// the raw description text.
				format = format.Replace("%%", string.Empty);
				format = format.Replace("\\r", string.Empty);
				return format;
			}
		}

		/// <summary>
		/// Gets the command params.
		/// </summary>
		/// <returns>List of params.</returns>
		internal List<HelpSCmdParam> GetParams()
		{
			return _Params;
		}

		/// <summary>
		/// Gets the command examples.
		/// </summary>
		/// <returns>List of examples.</returns>
		internal List<HelpSCmdExample> GetExamples()
		{
			return _Examples;
		}

		/// <summary>
		/// Adds a command param.
		/// </summary>
		/// <param name="pParamName">Param name.</param>
		/// <param name="pParamType">Param type.</param>
		/// <param name="pDescription">Param description.</param>
		public void AddParam(string pParamName, SCmdParamType pParamType, string pDescription)
		{
			// Each param's index is the list count at the time it is added, so params must be
			// added in call order.
			_Params.Add(new HelpSCmdParam(_Params.Count, pParamName, pParamType, false, false, null, pDescription));
		}

		/// <summary>
		/// Adds a command param.
		/// </summary>
		/// <param name="pParamName">Param name.</param>
		/// <param name="pParamType">Param type.</param>
		/// <param name="pOptional">Is param optional.</param>
		/// <param name="pDescription">Param description.</param>
		public void AddParam(string pParamName, SCmdParamType pParamType, bool pOptional, string pDescription)
		{
			_Params.Add(new HelpSCmdParam(_Params.Count, pParamName, pParamType, pOptional, false, null, pDescription));
		}

		/// <summary>
		/// Adds a command param.
		/// </summary>
		/// <param name="pParamName">Param name.</param>
		/// <param name="pParamType">Param type.</param>
		/// <param name="pOptional">Is param optional.</param>
		/// <param name="pDefault">Param default value.</param>
		/// <param name="pDescription">Param description.</param>
		public void AddParam(string pParamName, SCmdParamType pParamType, bool pOptional, string pDefault, string pDescription)
		{
			_Params.Add(new HelpSCmdParam(_Params.Count, pParamName, pParamType, pOptional, false, pDefault, pDescription));
		}

		/// <summary>
		/// Adds a command param.
		/// </summary>
		/// <param name="pParamName">Param name.</param>
		/// <param name="pParamType">Param type.</param>
		/// <param name="pOptional">Is param optional.</param>
		/// <param name="pContinuous">Is the param ending and does it accept a variable number of arguments.</param>
		/// <param name="pDescription">Param description.</param>
		public void AddParam(string pParamName, SCmdParamType pParamType, bool pOptional, bool pContinuous, string pDescription)
		{
			_Params.Add(new HelpSCmdParam(_Params.Count, pParamName, pParamType, pOptional, pContinuous, null, pDescription));
		}

		/// <summary>
		/// Add a parameter group.
		/// </summary>
		/// <param name="pStartIndex">Start index.</param>
		/// <param name="pEndIndex">End Index.</param>
		public void AddGroup(int pStartIndex, int pEndIndex)
		{
			_Groups.Add(new HelpSCmdParamGroup(pStartIndex, pEndIndex));
		}

		/// <summary>
		/// Adds a command example.
		/// </summary>
		/// <param name="pExampleType">Example type.</param>
		/// <param name="pExample">Example.</param>
		public void AddExample(SCmdExampleType pExampleType, string pExample)
		{
			_Examples.Add(new HelpSCmdExample(pExampleType, pExample));
		}

		/// <summary>
		/// Gets the help tip.
		/// </summary>
		/// <returns>Help tip text.</returns>
		internal string GetHelpTip()
		{
			StringBuilder helpTip = new StringBuilder();
			helpTip.Append(_Name);
			helpTip.Append('(');

			// The first line starts counted at the length of the name plus '(', unlike the
			// overload below, which starts at 0.
			int length = helpTip.Length;
			// All params but the last get a trailing comma, so the last one is handled after the
			// loop.
			for (int i = 0; i < _Params.Count - 1; i++)
			{
				HelpSCmdParam param = _Params[i];
				// Passing -1 asks each param for its tip with none selected.
				string paramHelp = param.GetHelpTip(-1);
				// Wraps before any param that would take the line to 88 characters or more; the +1
				// allows for the comma that follows it.
				if (length + paramHelp.Length + 1 >= 88)
				{
					helpTip.Append("\r\n");
					length = 0;
				}
				length += paramHelp.Length;
				helpTip.Append(paramHelp);
				helpTip.Append(',');
			}
			if (_Params.Count > 0)
			{
				HelpSCmdParam param = _Params[_Params.Count - 1];
				string paramHelp = param.GetHelpTip(-1);
				// The last param gets no comma, yet the +1 is still counted here, while the
				// indexed overload leaves it out.
				if (length + paramHelp.Length + 1 >= 88)
				{
					helpTip.Append("\r\n");
					length = 0;
				}
				helpTip.Append(paramHelp);
			}

			helpTip.Append(')');
			helpTip.Append("\r\n\r\n");

			helpTip.Append(this.DescriptionFormatted);
			if (_Examples.Count > 0)
			{
				helpTip.Append("\r\n");
				helpTip.Append("\r\n");
				helpTip.Append("Example:");
				for (int x = 0; x < _Examples.Count; x++)
				{
					helpTip.Append("\r\n");
					helpTip.Append(_Examples[x].Example);
				}
			}

			return helpTip.ToString();
		}

		/// <summary>
		/// Gets the help tip.
		/// </summary>
		/// <param name="pIndex">Index of param to select.</param>
		/// <returns>Help tip text.</returns>
		internal string GetHelpTip(int pIndex)
		{
			StringBuilder helpTip = new StringBuilder();
			helpTip.Append(_Name);
			helpTip.Append('(');

			int length = 0;
			for (int i = 0; i < _Params.Count - 1; i++)
			{
				HelpSCmdParam param = _Params[i];
				string paramHelp = param.GetHelpTip(pIndex);
				if (length + paramHelp.Length + 1 >= 88)
				{
					helpTip.Append("\r\n");
					length = 0;
				}
				length += paramHelp.Length;
				helpTip.Append(paramHelp);
				helpTip.Append(',');
			}
			if (_Params.Count > 0)
			{
				HelpSCmdParam param = _Params[_Params.Count - 1];
				string paramHelp = param.GetHelpTip(pIndex);
				if (length + paramHelp.Length >= 88)
				{
					helpTip.Append("\r\n");
					length = 0;
				}
				helpTip.Append(paramHelp);
			}

			helpTip.Append(')');
			helpTip.Append("\r\n");

			// An index past the last param still shows the last param's text if that param is
			// continuous; otherwise the full description and examples are shown.
			if (pIndex < _Params.Count)
				helpTip.Append(_Params[pIndex].GetDescription());
			else if (_Params.Count > 0 && _Params[_Params.Count - 1].GetIsContinuous())
				helpTip.Append(_Params[_Params.Count - 1].GetDescription());
			else
			{
				helpTip.Append(this.DescriptionFormatted);
				if (_Examples.Count > 0)
				{
					helpTip.Append("\r\n");
					helpTip.Append("\r\n");
					helpTip.Append("Example:");
					for (int x = 0; x < _Examples.Count; x++)
					{
						helpTip.Append("\r\n");
						helpTip.Append(_Examples[x].Example);
					}
				}
			}

			return helpTip.ToString();
		}

		/// <summary>
		/// Gets the code for this command.
		/// </summary>
		/// <param name="pOut1">Code output string for COntest interface..</param>
		/// <param name="pOut2">Code output string for AutomationProvider.</param>
		internal void GetCode(out string pOut1, out string pOut2)
		{
			StringBuilder owner = new StringBuilder();
			StringBuilder codeAPI = new StringBuilder();

			// Walks from the last param down to -1 so each pass emits one overload that takes
			// params 0..i, longest overload first; -1 is the overload with no params.
			for (int i = _Params.Count - 1; i >= -1; i--)
			{
				// Only a continuous param keeps the loop going; the first non-continuous param (or
				// -1) emits its overload and then stops the loop.
				bool continuous = i >= 0 ? _Params[i].GetIsContinuous() : false;
				if (continuous)
				{
					// A continuous param that falls inside a group, with IndexStart inclusive and
					// IndexEnd exclusive, gets no overload of its own, so the shorter overloads
					// are skipped until the group's start.
					bool skip = false;
					foreach (HelpSCmdParamGroup group in _Groups)
						if (i >= group.IndexStart && i < group.IndexEnd)
						{
							skip = true;
							break;
						}
					if (skip)
						continue;
				}

				// Add comments
				codeAPI.AppendLine("        /// <summary>");
				{
					// The description goes into an XML doc comment, so angle brackets are escaped;
					// an ampersand is left as written.
					string desc = this.DescriptionFormatted;
					desc = desc.Replace("<", "&lt;");
					desc = desc.Replace(">", "&gt;");
					// Splitting on both '\r' and '\n' with empty entries removed gives one doc
					// line per text line, whichever line ending the text uses.
					string[] strings = desc.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string text in strings)
						codeAPI.AppendLine(string.Format("        /// {0}", text));
				}
				codeAPI.AppendLine("        /// </summary>");
				for (int x = 0; x <= i; x++)
				{
					string desc = _Params[x].GetDescription().Replace("<", "&lt;").Replace(">", "&gt;");
					string[] strings = desc.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
					// A one-line description stays inline in the param tag; a longer one is
					// written across several lines between the opening and closing tags.
					if (strings.Length == 1)
					{
						codeAPI.AppendLine(string.Format("        /// <param name=\"{0}\">{1}</param>", _Params[x].GetParamName(), strings[0]));
					}
					else
					{
						codeAPI.AppendLine(string.Format("        /// <param name=\"{0}\">", _Params[x].GetParamName()));
						foreach (string text in strings)
							codeAPI.AppendLine(string.Format("        /// {0}", text));
						codeAPI.AppendLine("        /// </param>");
					}
				}

				// A return type not listed below, including None, gives a void prototype and no
				// return statement in the wrapper.
				string returnVal = "void";
				switch (_ReturnType)
				{
					case SCmdReturnType.Bool:
						returnVal = "bool";
						break;
					case SCmdReturnType.NumberFloat:
						returnVal = "float";
						break;
					case SCmdReturnType.NumberInt:
						returnVal = "int";
						break;
					case SCmdReturnType.String:
						returnVal = "string";
						break;
					case SCmdReturnType.StringList:
						returnVal = "List<string>";
						break;
				}

				StringBuilder proto = new StringBuilder();
				proto.Append(string.Format("{0} ", returnVal));
				proto.Append(_Name);
				proto.Append("(");

				// Holds the name of the last continuous param up to i, which becomes the
				// variable-length array in the generated argCount line.
				string params_name = null;
				for (int x = 0; x <= i; x++)
				{
					string paramCode = _Params[x].GetParamTypeAsString();
					proto.Append(paramCode);

					if (_Params[x].GetIsContinuous())
						params_name = _Params[x].GetParamName();

					// A separator is written after every param but the last one in this overload;
					// for i = 2 the list reads "a, b, c".
					if (x < i)
						proto.Append(", ");
				}
				proto.Append(")");
				// The same prototype text is used twice: as the public method in the owner and as
				// the declaration ending in ';' in the API interface.
				string proto2 = proto.ToString();

				owner.Append("        public ");
				owner.Append(proto2);
				owner.AppendLine(string.Empty);
				owner.AppendLine("        {");
				codeAPI.Append("        ");
				codeAPI.Append(proto2);
				codeAPI.Append(';');
				codeAPI.AppendLine(string.Empty);

				// The zero-param overload passes a literal null instead of building an args array.
				string paramArgs = "null";
				if (i >= 0)
				{
					paramArgs = "args";
					if (!string.IsNullOrEmpty(params_name))
					{
						// The continuous param takes the place of its own slot, so the count is i
						// fixed args plus the array length; for i = 2 and 3 items, argCount is 5.
						// A null array counts as 0.
						owner.AppendLine(string.Format("            int argCount = {0} + (({1} != null) ? {1}.Length : 0);", (i).ToString(), params_name));
					}
					else
					{
						// Without a continuous param there is one arg per param, 0..i.
						owner.AppendLine(string.Format("            int argCount = {0};", (i + 1).ToString()));
					}
					owner.AppendLine("            string[] args = new string[argCount];");

					for (int x = 0; x <= i; x++)
						if (_Params[x].GetIsContinuous())
						{
							owner.AppendLine(string.Format("            if ({0} != null)", _Params[x].GetParamName()));
							owner.AppendLine(string.Format("                for (int i = 0; i < {0}.Length; ++i)", _Params[x].GetParamName()));
							// The array items are written starting at the continuous param's own
							// index x.
							owner.AppendLine(string.Format("                    args[{0} + i] = ConvertType({1}[i]);", x.ToString(), _Params[x].GetParamName()));
						}
						else
						{
							owner.AppendLine(string.Format("            args[{0}] = ConvertType({1});", x.ToString(), _Params[x].GetParamName()));
						}
				}

				owner.AppendLine("            string[] retVals;");
				owner.AppendLine("            int errorCode;");
				owner.AppendLine("            string error;");
				owner.AppendLine(string.Format("            ExecuteCommand(\"{0}\", {1}, out retVals, out errorCode, out error);", _Name, paramArgs));
				// A negative error code throws an exception in the wrapper, so the return parsing
				// below only runs after success.
				owner.AppendLine("            if (errorCode < 0)");
				owner.AppendLine("                throw new Exception(error);");
				switch (_ReturnType)
				{
					case SCmdReturnType.Bool:
						owner.AppendLine("            return bool.Parse(retVals[0]);");
						break;
					case SCmdReturnType.NumberFloat:
						// Only the float result is parsed with NFI; the bool and int results use
						// plain Parse.
						owner.AppendLine("            return float.Parse(retVals[0], NFI);");
						break;
					case SCmdReturnType.NumberInt:
						owner.AppendLine("            return int.Parse(retVals[0]);");
						break;
					case SCmdReturnType.String:
						owner.AppendLine("            return retVals[0];");
						break;
					case SCmdReturnType.StringList:
						owner.AppendLine("            return new List<string>(retVals);");
						break;
				}
				owner.AppendLine("        }");
				owner.AppendLine(string.Empty);

				codeAPI.AppendLine(string.Empty);

				// Stops once the overload for a non-continuous param is done; shorter overloads
				// are only built while the trailing params are continuous.
				if (!continuous)
					break;
			}

			pOut1 = owner.ToString();
			pOut2 = codeAPI.ToString();
		}

		/// <summary>
		/// Gets the name for the specified param.
		/// </summary>
		/// <param name="pIndex">Index.</param>
		/// <returns>Param name.</returns>
		internal string GetParamName(int pIndex)
		{
			if (pIndex >= 0 && pIndex < _Params.Count)
				return _Params[pIndex].GetParamName();

			// An index past the end maps to the last param only when that param is continuous;
			// otherwise, and for negative indexes, an empty string is returned.
			if (_Params.Count > 0 && pIndex >= _Params.Count && _Params[_Params.Count - 1].GetIsContinuous())
				return _Params[_Params.Count - 1].GetParamName();

			return string.Empty;
		}

		/// <summary>
		/// Gets the command type.
		/// </summary>
		/// <returns>Command type.</returns>
		internal ScriptCmdTypeEnum GetCmdType()
		{
			return _CmdType;
		}
	}
}
