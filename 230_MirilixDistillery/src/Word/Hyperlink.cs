using System;
using System.Text.RegularExpressions;

using Aspose.Words;
using Aspose.Words.Fields;

namespace Mirilix.Distillery.Word
{
	/// <summary>
	/// A HYPERLINK field read from its code run, the run right after its start:
	/// HYPERLINK "target" for an address, HYPERLINK \l "bookmark" for a place in the document.
	/// Setting the target rewrites the quoted text in that run.
	/// </summary>
	internal class Hyperlink
	{
		private static readonly Regex CodePattern = new Regex("^\\s*HYPERLINK\\s+(?<local>\\\\l\\s+)?\"(?<target>[^\"]*)\"", RegexOptions.IgnoreCase);

		private readonly Run _codeRun;
		private Match _match;

		public Hyperlink(FieldStart fieldStart)
		{
			if (fieldStart == null || fieldStart.FieldType != FieldType.FieldHyperlink)
				throw new ArgumentException("The field is no HYPERLINK field.", nameof(fieldStart));

			_codeRun = fieldStart.NextSibling as Run;
			_match = _codeRun == null ? Match.Empty : CodePattern.Match(_codeRun.Text);
			if (!_match.Success)
				throw new ArgumentException("The HYPERLINK field's code has no quoted target.", nameof(fieldStart));
		}

		public bool IsLocal
		{
			get { return _match.Groups["local"].Success; }
		}

		public string Target
		{
			get { return _match.Groups["target"].Value; }
			set
			{
				Group target = _match.Groups["target"];
				_codeRun.Text = _codeRun.Text.Substring(0, target.Index) + value + _codeRun.Text.Substring(target.Index + target.Length);
				_match = CodePattern.Match(_codeRun.Text);
			}
		}
	}
}
