namespace Mirilix.Windows.Dialogs.TestDialogs
{
    /// <summary>
    /// How one document step of a bombardment run went.
    /// </summary>
    internal class BombTransDocumentResult : BombTransResult
    {
        public BombTransDocumentResult(BombTransDocument pBombTrans)
            : base(pBombTrans)
        {
        }
    }
}
