/*
 * Receives remote views, sequences, markup resources and markups through separate Apply methods,
 * and SaveDocumentTo takes a file path and a string user set.
 */
using DradeZa.Remote;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
	public interface IDocumentBuilder
    {
		void ApplyView(StudioRemoteView value);

		void ApplySequence(StudioRemoteSequences value);

		void ApplyMarkupResource(StudioRemoteMarkupResource value);

		void ApplyMarkup(StudioRemoteMarkup value);

		void SaveDocumentTo(string pFilePath, ISet<string> pUserSet);
    }
}
