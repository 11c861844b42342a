// The add-in's property manager page. PushbuttonPlusBase.AddPMP creates it with the add-in on connect, and
// RemovePMP drops it on disconnect; it holds the add-in it was made for.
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
