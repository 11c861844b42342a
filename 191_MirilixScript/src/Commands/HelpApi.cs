using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;

using Mirilix.Types;

namespace Mirilix.Script.Commands
{
  /// <summary>
  /// A ListView Item that is a ScriptCmd
  /// </summary>
  public class HelpSCmd : ListViewItem
  {
    /// <summary>
    /// Markup inside description strings. DescriptionFormatted strips these markers; the "\\r"
    /// constant is the two literal characters backslash and r, not a carriage return.
    /// </summary>
    internal const String HYPERLINK_SEPARATOR = "%%";
    internal const String NEWLINE_SEPARATOR = "\\r";
    private String m_sCommandName;
    private String m_sDescription;
    private ScriptCmdTypeEnum m_eCmdType;
    private SCmdReturnType m_eReturnType;
    private List<HelpSCmdParam> m_oParameters;
    private List<HelpSCmdParamGroup> m_oParameterGroups;
    private List<HelpSCmdExample> m_oExamples;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pCommandName">The Command Name</param>
    /// <param name="pDescription">The Command Description</param>
    public HelpSCmd(String pCommandName, ScriptCmdTypeEnum pCmdType, String pDescription)
      : this(pCommandName, pCmdType, pDescription, SCmdReturnType.None)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pCommandName">The Command Name</param>
    /// <param name="pDescription">The Command Description</param>
    /// <param name="pReturnType">The Command Return Type</param>
    public HelpSCmd(String pCommandName, ScriptCmdTypeEnum pCmdType, String pDescription, SCmdReturnType pReturnType)
    {
      // The ListView shows the command name as the item text.
      this.Text = pCommandName;

      m_sCommandName = pCommandName;
      m_sDescription = pDescription;
      m_eCmdType = pCmdType;
      m_eReturnType = pReturnType;
      m_oParameters = new List<HelpSCmdParam>();
      m_oParameterGroups = new List<HelpSCmdParamGroup>();
      m_oExamples = new List<HelpSCmdExample>();
    }

    /// <summary>
    /// Gets the command name.
    /// </summary>
    public String CommandName
    {
      get { return m_sCommandName; }
    }

    /// <summary>
    /// Gets the command description.
    /// </summary>
    public String Description
    {
      get { return m_sDescription; }
    }

    /// <summary>
    /// Gets the formatted command description.
    /// </summary>
    public String DescriptionFormatted
    {
      // Removes the hyperlink and literal "\r" markers. Real CR/LF characters are kept, and a null
      // description throws here.
      get { return m_sDescription.Replace(HYPERLINK_SEPARATOR, String.Empty).Replace(NEWLINE_SEPARATOR, String.Empty); }
    }

    /// <summary>
    /// Gets the HelpSCmdParam list
    /// </summary>
    internal List<HelpSCmdParam> Parameters
    {
      get { return m_oParameters; }
    }

    /// <summary>
    /// Gets the HelpSCmdExample list
    /// </summary>
    internal List<HelpSCmdExample> Examples
    {
      get { return m_oExamples; }
    }

    /// <summary>
    /// Adds a non-optional parameter to this command.
    /// </summary>
    /// <param name="pParamName">The name of the parameter</param>
    /// <param name="pParamType">The type of the parameter</param>
    /// <param name="pDescription">The description of the parameter</param>
    public void AddParam(String pParamName, SCmdParamType pParamType, String pDescription)
    {
      // The index recorded for a parameter is its position at the time it is added, which
      // GetSignature(int) compares against to highlight it.
      m_oParameters.Add(new HelpSCmdParam(m_oParameters.Count, pParamName, pParamType, false, false, null, pDescription));
    }

    /// <summary>
    /// Add a parameter to this command.
    /// </summary>
    /// <param name="pParamName">The name of the parameter</param>
    /// <param name="pParamType">The type of the parameter</param>
    /// <param name="pOptional">Whether this parameter is required or optional</param>
    /// <param name="pDescription">The description of the parameter</param>
    public void AddParam(String pParamName, SCmdParamType pParamType, Boolean pOptional, String pDescription)
    {
      m_oParameters.Add(new HelpSCmdParam(m_oParameters.Count, pParamName, pParamType, pOptional, false, null, pDescription));
    }
    
    /// <summary>
    /// Add a parameter to this command.
    /// </summary>
    /// <param name="pParamName">The name of the parameter</param>
    /// <param name="pParamType">The type of the parameter</param>
    /// <param name="pOptional">Whether this parameter is required or optional</param>
    /// <param name="pDefault">The default value of the parameter</param>
    /// <param name="pDescription">The description of the parameter</param>
    public void AddParam(String pParamName, SCmdParamType pParamType, Boolean pOptional, String pDefault, String pDescription)
    {
      m_oParameters.Add(new HelpSCmdParam(m_oParameters.Count, pParamName, pParamType, pOptional, false, pDefault, pDescription));
    }

    /// <summary>
    /// Add a parameter to this command.
    /// </summary>
    /// <param name="pParamName">The name of the parameter</param>
    /// <param name="pParamType">The type of the parameter</param>
    /// <param name="pOptional">Whether this parameter is required or optional</param>
    /// <param name="pContinuous">Whether the parameter is a continuous parameter list</param>
    /// <param name="pDescription">The description of the parameter</param>
    public void AddParam(String pParamName, SCmdParamType pParamType, Boolean pOptional, Boolean pContinuous, String pDescription)
    {
      m_oParameters.Add(new HelpSCmdParam(m_oParameters.Count, pParamName, pParamType, pOptional, pContinuous, null, pDescription));
    }

    /// <summary>
    /// Add a parameter group to this command.
    /// </summary>
    /// <param name="pStartIndex">The startIndex of the parameter list</param>
    /// <param name="pEndIndex">The endIndex of the parameter list</param>
    public void AddGroup(int pStartIndex, int pEndIndex)
    {
      // BuildAPI skips generating an overload for an optional parameter whose index i satisfies
      // IndexStart <= i < IndexEnd, so the end index is exclusive.
      m_oParameterGroups.Add(new HelpSCmdParamGroup(pStartIndex, pEndIndex));
    }

    /// <summary>
    /// Add an example to this command.
    /// </summary>
    /// <param name="pExampleType">The type of example</param>
    /// <param name="pExample">The example string</param>
    public void AddExample(SCmdExampleType pExampleType, String pExample)
    {
      m_oExamples.Add(new HelpSCmdExample(pExampleType, pExample));
    }

    /// <summary>
    /// Gets the command signature with the full parameter list.
    /// </summary>
    internal String GetSignature()
    {
      System.Text.StringBuilder args = new System.Text.StringBuilder();
      args.Append(m_sCommandName);
      args.Append('(');
      // The column counter starts after "Name(", so the first line wraps earlier than later lines.
      int lineCount = args.Length;

      for (int i = 0; i < m_oParameters.Count - 1; ++i)
      {
        String paramSig = m_oParameters[i].GetSignature(-1);
        // Wraps before a parameter when the line would reach 88 columns. The +1 accounts for the
        // trailing comma.
        if (lineCount + paramSig.Length + 1 >= 88) // including comma
        {
          args.Append("\r\n");
          lineCount = 0;
        }

        lineCount += paramSig.Length;
        args.Append(paramSig);
        args.Append(',');
      }

      // The last parameter is emitted separately so that no comma follows it.
      if (m_oParameters.Count > 0)
      {
        // Add the last argument, which is guaranteed to have no optional attached to it
        String paramSig = m_oParameters[m_oParameters.Count - 1].GetSignature(-1);
        if (lineCount + paramSig.Length + 1 >= 88) // including comma not necessary for last variable
        {
          args.Append("\r\n");
          lineCount = 0;
        }
        args.Append(paramSig);
      }

      args.Append(')');
      args.Append("\r\n\r\n");
      args.Append(this.DescriptionFormatted);

      if (m_oExamples.Count > 0)
      {
        args.Append("\r\n");
        args.Append("\r\n");
        args.Append("Example:");
        for (int i = 0; i < m_oExamples.Count; ++i)
        {
          args.Append("\r\n");
          args.Append(m_oExamples[i].Example);
        }
      }

      return args.ToString();
    }

    /// <summary>
    /// Gets the command signature with the non-optional parameter plus the selected parameter.
    /// </summary>
    internal String GetSignature(int pParamIndex)
    {
      System.Text.StringBuilder args = new System.Text.StringBuilder();
      args.Append(m_sCommandName);
      args.Append('(');
      // Unlike the overload above, this starts at column 0 and ignores the "Name(" prefix, so
      // wrapping can differ slightly.
      int lineCount = 0;
      for (int i = 0; i < m_oParameters.Count - 1; ++i)
      {
        String paramSig = m_oParameters[i].GetSignature(pParamIndex);
        if (lineCount + paramSig.Length + 1 >= 88) // including comma!!
        {
          args.Append("\r\n");
          lineCount = 0;
        }

        lineCount += paramSig.Length;
        args.Append(paramSig);
        args.Append(',');
      }

      if (m_oParameters.Count > 0)
      {
        // Add the last argument, which is guaranteed to have no optional attached to it
        String paramSig = m_oParameters[m_oParameters.Count - 1].GetSignature(pParamIndex);
        // No +1 here because the last parameter has no comma after it.
        if (lineCount + paramSig.Length  >= 88) // including comma not necessary for last variable
        {
          args.Append("\r\n");
          lineCount = 0;
        }
        args.Append(paramSig);
      }

      args.Append(')');
      args.Append("\r\n");
      // Indexes past the end still show the last parameter when that parameter is continuous.
      // Otherwise the command description and examples are shown.
      if (pParamIndex < m_oParameters.Count)
        args.Append(m_oParameters[pParamIndex].GetSignatureDescription());
      else if (m_oParameters.Count > 0 && m_oParameters[m_oParameters.Count - 1].IsContinuous)
        args.Append(m_oParameters[m_oParameters.Count - 1].GetSignatureDescription());
      else
      {
        args.Append(this.DescriptionFormatted);
        if (m_oExamples.Count > 0)
        {
          args.Append("\r\n");
          args.Append("\r\n");
          args.Append("Example:");
          for (int i = 0; i < m_oExamples.Count; ++i)
          {
            args.Append("\r\n");
            args.Append(m_oExamples[i].Example);
          }
        }
      }

      return args.ToString();
    }

    /// <summary>
    /// Build API for this command.
    /// </summary>
    internal void BuildAPI(out String pMethod, out String pInterface)
    {
      System.Text.StringBuilder sbMethod = new System.Text.StringBuilder();
      System.Text.StringBuilder sbInterface = new System.Text.StringBuilder();

      // Walks from the full parameter list down to zero parameters (i == -1). Each pass emits one
      // overload that takes parameters 0..i, and the loop stops after the first overload whose
      // last parameter is required.
      for (int i = m_oParameters.Count - 1; i >= -1; --i)
      {
        // i == -1 means the parameterless overload. It is treated as required so the loop ends
        // there.
        Boolean bOptional = i < 0 ? false : m_oParameters[i].IsOptional;
        if (bOptional)
        {
          Boolean bCollapsed = false;
          foreach (HelpSCmdParamGroup paramGroup in m_oParameterGroups)
          {
            if (i >= paramGroup.IndexStart && i < paramGroup.IndexEnd)
            {
              bCollapsed = true;
              break;
            }
          }
          // Grouped optional parameters produce no separate overload, so they can only be supplied
          // together with the rest of their group.
          if (bCollapsed)
            continue;
        }

        sbInterface.AppendLine("        /// <summary>");
        // Angle brackets are escaped because the text goes into an XML doc comment.
        String[] descLines = this.DescriptionFormatted.Replace("<", "&lt;").Replace(">", "&gt;").Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        if (descLines != null)
        {
          foreach (String descLine in descLines)
            sbInterface.AppendLine(String.Format("        /// {0}", descLine));
        }
        sbInterface.AppendLine("        /// </summary>");
        for (int j = 0; j <= i; ++j)
        {
          String[] paramDescLines = m_oParameters[j].Description.Replace("<", "&lt;").Replace(">", "&gt;").Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
          if (paramDescLines != null)
          {
            if (paramDescLines.Length == 1)
              sbInterface.AppendLine(String.Format("        /// <param name=\"{0}\">{1}</param>", m_oParameters[j].Name, paramDescLines[0]));
            else
            {
              sbInterface.AppendLine(String.Format("        /// <param name=\"{0}\">", m_oParameters[j].Name));
              foreach (String descLine in paramDescLines)
                sbInterface.AppendLine(String.Format("        /// {0}", descLine));
              sbInterface.AppendLine("        /// </param>");
            }
          }
        }

        // Return types not listed, including None, generate a void method.
        String returnType = "void";
        switch (m_eReturnType)
        {
          case SCmdReturnType.Bool:
            returnType = "bool";
            break;
          case SCmdReturnType.NumberFloat:
            returnType = "float";
            break;
          case SCmdReturnType.NumberInt:
            returnType = "int";
            break;
          case SCmdReturnType.String:
            returnType = "string";
            break;
          case SCmdReturnType.StringList:
            returnType = "List<string>";
            break;
        }

        System.Text.StringBuilder sbCallSignature = new System.Text.StringBuilder();
        sbCallSignature.Append(String.Format("{0} ", returnType));
        sbCallSignature.Append(m_sCommandName);
        sbCallSignature.Append("(");
        // Records the name of a continuous parameter so that argCount can size the array for the
        // params values.
        String continuousParam = null;
        for (int j = 0; j <= i; ++j)
        {
          String paramString = m_oParameters[j].BuildAPI();
          sbCallSignature.Append(paramString);
          if (m_oParameters[j].IsContinuous)
          {
            continuousParam = m_oParameters[j].Name;
          }

          if (j < i)
            sbCallSignature.Append(", ");
        }
        sbCallSignature.Append(")");

        String callSignature = sbCallSignature.ToString();
        sbMethod.Append("        public ");
        sbMethod.Append(callSignature);
        sbMethod.AppendLine(String.Empty);
        sbMethod.AppendLine("        {");

        sbInterface.Append("        ");
        sbInterface.Append(callSignature);
        sbInterface.Append(';');
        sbInterface.AppendLine(String.Empty);

        String paramList = "null";
        if (i >= 0)
        {
          paramList = "args";
          if (!String.IsNullOrEmpty(continuousParam))
            sbMethod.AppendLine(String.Format("            int argCount = {0} + (({1} != null) ? {1}.Length : 0);", i.ToString(), continuousParam));
          else
            sbMethod.AppendLine(String.Format("            int argCount = {0};", (i + 1).ToString()));
          sbMethod.AppendLine("            string[] args = new string[argCount];");
          for (int j = 0; j <= i; ++j)
          {
            if (m_oParameters[j].IsContinuous)
            {
              sbMethod.AppendLine(String.Format("            if ({0} != null)", m_oParameters[j].Name));
              sbMethod.AppendLine(String.Format("                for (int i = 0; i < {0}.Length; ++i)", m_oParameters[j].Name));
              // The values are placed starting at slot j, which assumes the continuous parameter
              // is the last one.
              sbMethod.AppendLine(String.Format("                    args[{0} + i] = ConvertType({1}[i]);", j.ToString(), m_oParameters[j].Name));
            }
            else
              sbMethod.AppendLine(String.Format("            args[{0}] = ConvertType({1});", j.ToString(), m_oParameters[j].Name));
          }
        }

        sbMethod.AppendLine("            string[] retVals;");
        sbMethod.AppendLine("            int errorCode;");
        sbMethod.AppendLine("            string error;");
        sbMethod.AppendLine(String.Format("            ExecuteCommand(\"{0}\", {1}, out retVals, out errorCode, out error);", m_sCommandName, paramList));
        // A negative error code from ExecuteCommand becomes an exception carrying the error text.
        sbMethod.AppendLine("            if (errorCode < 0)");
        sbMethod.AppendLine("                throw new Exception(error);");

        switch (m_eReturnType)
        {
          case SCmdReturnType.Bool:
            sbMethod.AppendLine("            return bool.Parse(retVals[0]);");
            break;
          case SCmdReturnType.NumberFloat:
            sbMethod.AppendLine("            return float.Parse(retVals[0], NFI);");
            break;
          case SCmdReturnType.NumberInt:
            sbMethod.AppendLine("            return int.Parse(retVals[0]);");
            break;
          case SCmdReturnType.String:
            sbMethod.AppendLine("            return retVals[0];");
            break;
          case SCmdReturnType.StringList:
            sbMethod.AppendLine("            return new List<string>(retVals);");
            break;
        }
        sbMethod.AppendLine("        }");
        sbMethod.AppendLine(String.Empty);
        sbInterface.AppendLine(String.Empty);

        // After a required parameter, shorter overloads would omit a required argument, so
        // generation stops.
        if (!bOptional)
          break;
      }

      pMethod = sbMethod.ToString();
      pInterface = sbInterface.ToString();
    }

    internal String GetDefault(int pParamIndex)
    {
      // Indexes beyond the list resolve to the last parameter's default only when that parameter
      // is continuous; any other index gives an empty string.
      if (pParamIndex >= 0 && pParamIndex < m_oParameters.Count)
        return m_oParameters[pParamIndex].GetDefault();
      else if (m_oParameters.Count > 0 && pParamIndex >= m_oParameters.Count && m_oParameters[m_oParameters.Count - 1].IsContinuous)
        return m_oParameters[m_oParameters.Count - 1].GetDefault();

      return String.Empty;
    }

    internal ScriptCmdTypeEnum CmdType
    {
      get { return m_eCmdType; }
    }
  }

  #region HelpSCmdExample
  /// <summary>
  /// Data structure for ScriptCmd Examples.
  /// </summary>
  internal class HelpSCmdExample
  {
    SCmdExampleType m_eExampleType;
    String m_sExample;
    
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="pExampleType">The type of example</param>
    /// <param name="pExample">The example string</param>
    public HelpSCmdExample(SCmdExampleType pExampleType, String pExample)
    {
      m_eExampleType = pExampleType;
      m_sExample = pExample;
    }

    /// <summary>
    /// Gets the example type.
    /// </summary>
    public SCmdExampleType ExampleType
    {
      get { return m_eExampleType; }
    }

    /// <summary>
    /// Gets the example.
    /// </summary>
    public String Example
    {
      get { return m_sExample; }
    }

    /// <summary>
    /// Out Example string.
    /// </summary>
    public override String ToString()
    {
      return m_sExample;
    }
  }

  /// <summary>
  /// Data structure for ScriptCmd Parameters.
  /// </summary>
  internal class HelpSCmdParam
  {
    int m_iIndex;
    String m_sName;
    String m_sDefault;
    String m_sDescription;
    SCmdParamType m_eParamType;
    Boolean m_bOptional;
    Boolean m_bContinuous;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="pName">The name of the parameter</param>
    /// <param name="pParamType">The type of the parameter</param>
    /// <param name="pOptional">Whether this parameter is optional</param>
    /// <param name="pContinuous">Whether this parameter is really a continuous parameter list</param>
    /// <param name="pDefault">The default value of the parameter</param>
    /// <param name="pDescription">The description of the parameter</param>
    internal HelpSCmdParam(int pIndex, String pName, SCmdParamType pParamType, Boolean pOptional, Boolean pContinuous, String pDefault, String pDescription)
    {
      m_iIndex = pIndex;
      m_sName = pName;
      m_sDefault = pDefault;
      m_sDescription = pDescription;
      m_eParamType = pParamType;
      m_bOptional = pOptional;
      m_bContinuous = pContinuous;
    }

    /// <summary>
    /// Gets the name of this parameter.
    /// </summary>
    internal String Name
    {
      get { return m_sName; }
    }

    /// <summary>
    /// Gets the description of this parameter.
    /// </summary>
    internal String Description
    {
      get { return m_sDescription; }
    }

    /// <summary>
    /// Gets the type of this parameter.
    /// </summary>
    internal SCmdParamType ParamType
    {
      get { return m_eParamType; }
    }

    /// <summary>
    /// Gets whether this parameter is infinitely long.
    /// </summary>
    internal Boolean IsContinuous
    {
      get { return m_bContinuous; }
    }

    /// <summary>
    /// Gets whether this parameter is an optional parameter.
    /// </summary>
    internal Boolean IsOptional
    {
      get { return m_bOptional; }
    }

    /// <summary>
    /// Gets the command signature of this parameter.
    /// </summary>
    internal String GetSignature(int pIndex)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();

      // Pipe characters mark the parameter currently being typed, so it can be highlighted in the
      // signature tip.
      if (pIndex == m_iIndex)
        sb.Append('|');

      sb.Append(' ');
      switch (m_eParamType)
      {
        case SCmdParamType.NumberFloat:
        case SCmdParamType.NumberInt:
          sb.Append("Number");
          break;
        default:
          sb.Append(m_eParamType.ToString());
          break;
      }
      sb.Append(' ');
      sb.Append(m_sName);
      if (m_bOptional)
      {
        sb.Append(" [Opt");
        if (!String.IsNullOrEmpty(m_sDefault))
        {
          sb.Append(':');
          sb.Append(m_sDefault);
        }
        sb.Append(']');
      }

      if (m_bContinuous)
      {
        sb.Append(',');
        // When the cursor is past a continuous parameter, the "..." is highlighted because further
        // values belong to it.
        if (m_bContinuous && pIndex > m_iIndex)
          sb.Append('|');
        sb.Append(" ...");
      }

      if (pIndex == m_iIndex || (m_bContinuous && pIndex > m_iIndex))
        sb.Append('|');
      
      return sb.ToString();
    }

    /// <summary>
    /// Gets the command signature details of this parameter.
    /// </summary>
    internal String GetSignatureDescription()
    {
      // The "[TAB] for default." hint appears only when a default string is set.
      if (String.IsNullOrEmpty(m_sDefault))
        return "|" + m_sName + ": |" + m_sDescription;
      return "|" + m_sName + ": |" + m_sDescription + "\r\n[TAB] for default.";
    }

    internal String GetDefault()
    {
      return GetDefault(false);
    }

    internal String GetDefault(Boolean pIsCSharp)
    {
      switch (m_eParamType)
      {
        case SCmdParamType.String:
          // String defaults are always quoted, and an unset default yields "" in quotes.
          return "\"" + m_sDefault + "\"";
        case SCmdParamType.Bool:
          if (String.IsNullOrEmpty(m_sDefault))
            return "true";
          return m_sDefault;
        case SCmdParamType.NumberInt:
        case SCmdParamType.NumberFloat:
          if (String.IsNullOrEmpty(m_sDefault))
            return "0";
          return m_sDefault;
        case SCmdParamType.Color:
          String tmp = m_sDefault;
          if (String.IsNullOrEmpty(tmp))
            tmp = "Black";
          // The C# form prefixes the colour name with "Color.", for example "Color.Black".
          if (pIsCSharp)
            tmp = "Color." + tmp;
          return tmp;
      }
      return m_sDefault;
    }

    internal String BuildAPI()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      if (m_bContinuous)
        sb.Append("params ");
      switch (m_eParamType)
      {
        case SCmdParamType.String:
          sb.Append("string");
          break;
        case SCmdParamType.Bool:
          sb.Append("bool");
          break;
        case SCmdParamType.NumberFloat:
          sb.Append("float");
          break;
        case SCmdParamType.NumberInt:
          sb.Append("int");
          break;
        case SCmdParamType.Color:
          sb.Append("Color");
          break;
      }

      if (m_bContinuous)
        sb.Append("[]");

      sb.Append(' ');
      sb.Append(m_sName);
      return sb.ToString();
    }
  }

  /// <summary>
  /// Data structure for ScriptCmd Parameter Groups.
  /// </summary>
  public class HelpSCmdParamGroup
  {
    int m_iIndexStart;
    int m_iIndexEnd;
    
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="pIndexStart">The start index of the group</param>
    /// <param name="pIndexEnd">The end index of the group</param>
    public HelpSCmdParamGroup(int pIndexStart, int pIndexEnd)
    {
      m_iIndexStart = pIndexStart;
      m_iIndexEnd = pIndexEnd;
    }

    /// <summary>
    /// Gets the start index of this group.
    /// </summary>
    public int IndexStart
    {
      get { return m_iIndexStart; }
    }

    /// <summary>
    /// Gets the end index of this group.
    /// </summary>
    public int IndexEnd
    {
      get { return m_iIndexEnd; }
    }
  }

  #endregion HelpSCmdParam
}
