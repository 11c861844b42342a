/*
 * Adapts a session sequence record to the remote sequence interface. Its data string is read and
 * written directly on the wrapped record and is applied to a document through
 * StudioDocumentController.ApplySequence.
 */
using static DradeZa.StudioDocumentController;
using Mirilix.Studio.Client.SDK.Sessions;

namespace DradeZa.Remote
{
    public class StudioRemoteSequences : IRemoteDocumentSequence
    {
        private readonly StudioSessionSequence m_oSequence;

        public StudioRemoteSequences(StudioSessionSequence pData)
        {
            m_oSequence = pData;
        }

        public int SequenceID
        {
            get { return m_oSequence.id.value; }
        }

        public string SequenceData
        {
            get
            {
                return m_oSequence.data;
            }
            set
            {
                // Writes through to the wrapped session sequence object, so every holder of that
                // record sees the change.
                m_oSequence.data = value;
            }
        }

        public void ApplySequences(PDF.Document pDocument)
        {
            StudioDocumentController.ApplySequence(pDocument, SequenceData);
        }

        public bool CreatedByMe => m_oSequence.CreatedByMe;
    }
}
