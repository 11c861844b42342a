using System;
using System.Text.RegularExpressions;

namespace Mirilix.Framework.DMS
{
  public class StudioPathString : IStudioPathString
  {
    public static string Combine(string pFolder, string pFile)
    {
      // Null parts become empty, so Combine(null, null) gives "/".
      string set = pFolder ?? string.Empty;
      string text = pFile ?? string.Empty;
      // Every trailing slash of the folder and every leading slash of the file is removed, so
      // "a//" and "/b" give "a/b".
      string path = set.TrimEnd(new char[]
      {
        '/'
      });
      string path2 = text.TrimStart(new char[]
      {
        '/'
      });
      return string.Format("{0}/{1}", path, path2);
    }

    public static StudioPathString FromString(string pStudioPathString)
    {
      // Unlike Validate, this passes a null argument on to Regex.Match, which throws. A
      // non-matching string returns null.
      Match match = Regex.Match(pStudioPathString, "^studio://([^/]+)/([0-9]{3}\\-[0-9]{3}\\-[0-9]{3})(/.*)?$");
      bool flag = match.Success;
      StudioPathString result;
      if (flag)
      {
        result = new StudioPathString(match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value);
      }
      else
      {
        result = null;
      }
      return result;
    }

    public static bool Validate(string pStudioPathString)
    {
      return pStudioPathString != null && Regex.Match(pStudioPathString, "^studio://([^/]+)/([0-9]{3}\\-[0-9]{3}\\-[0-9]{3})(/.*)?$").Success;
    }

    /// <summary>
    /// The arguments are stored without checking them against the pattern.
    /// </summary>
    public StudioPathString(string pServer, string pPublicProjectID, string pProjectPath)
    {
      this.Server = pServer;
      this.ProjectPartialPath = pProjectPath;
      this.ProjectID = pPublicProjectID;
    }

    public string ProjectPartialPath
    {
      get
      {
        return this.m_sProjectPartialPath;
      }
      private set
      {
        this.m_sProjectPartialPath = value;
      }
    }

    public string ProjectID
    {
      get
      {
        return this.m_sProjectID;
      }
      private set
      {
        this.m_sProjectID = value;
      }
    }

    public string Server
    {
      get
      {
        return this.m_sServer;
      }
      private set
      {
        this.m_sServer = value;
      }
    }

    public override string ToString()
    {
      string text = StudioPathString.Combine(this.Server, this.ProjectID);
      text = StudioPathString.Combine(text, this.ProjectPartialPath);
      return string.Format("studio://{0}", text);
    }

    private string m_sProjectPartialPath;

    private string m_sProjectID;

    private string m_sServer;
  }
}
