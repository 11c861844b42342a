/*
 * A SOM expression keeps its raw text and parsed parts, each a single name with an index, plus the
 * last part. SOMRootNode lists root node names, with None last.
 */
using System.Collections.Generic;
namespace Mirilix.Core.XFA.SOM
{
    public interface ISOMExpression
    {
        string RawExpressionText{ get; }
        IReadOnlyList<ISOMExpressionPart> ExpressionParts{ get; }
        ISOMExpressionPart LastPart{ get; }
    }

    public interface ISOMExpressionPart
    {
        string PartSingleName{ get; }
        int PartIndex { get; }
    }	

	public enum SOMRootNode
	{
		data,
		datasets,
		template,
		connectionData,
		connectionSet,
		form,
		layout,
		host,
		record,
		dataWindow,
		Event,
		configuration,
		xfa,
		sourceSet,
		localeSet,
		None
	}
}
