// Written for the build: the add-in's property manager page class stands nowhere in the tree
// (grep of the whole tree). Its only caller, PushbuttonPlusBase.AddPMP, creates it with the
// add-in on connect, and RemovePMP drops it on disconnect; nothing else of it is called, so it
// holds the add-in it was made for and no more.
namespace Mirilix.AltaTia
{
    public class UserPMPage
    {
        private readonly PushbuttonPlusBase m_oAddin;

        public UserPMPage(PushbuttonPlusBase pAddin)
        {
            m_oAddin = pAddin;
        }
    }
}
