/*
 * Declares begin, end and cancel calls for transactions, tagged Document, Annotation or Query.
 */
namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

public interface ITransactionManager
{
    void Begin(string transactionText, TransactionType transactionType = TransactionType.Document);
    void End();
    void Cancel();
}

public enum TransactionType
{
    Document,
    Annotation,
    Query
}
