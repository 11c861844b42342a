namespace Mirilix.AltaTia
{
    using Mirilix.Interop.sldworks;

    public partial class SwView
    {
        /// <summary>
        /// Listens for the view's destruction, so the view is unhooked and released with it.
        /// </summary>
        public bool Attach()
        {
            this.m_oModelView.DestroyNotify2 += new DModelViewEvents_DestroyNotify2EventHandler(this.OnDestroy);
            return true;
        }

        /// <summary>
        /// Stops listening to the view and gives its window procedure back.
        /// </summary>
        public bool Detach()
        {
            this.m_oModelView.DestroyNotify2 -= new DModelViewEvents_DestroyNotify2EventHandler(this.OnDestroy);
            return this.ResetWndProc();
        }
    }
}
