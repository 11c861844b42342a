namespace Mirilix.Windows.Dialogs.TestDialogs
{
    /// <summary>
    /// How one markup step of a bombardment run went.
    /// </summary>
    internal class BombTransMarkupResult : BombTransResult
    {
        public BombTransMarkupResult(BombTransMarkup pBombTrans)
            : base(pBombTrans)
        {
        }
    }
}
