/*
 * A stored sequence with its author's user ID, and the ID returned when a sequence is created.
 */
namespace Mirilix.Studio.API.Model
{ 
    public class SequenceDto
    {
        public int SequenceID { get; set; }
        public string Data { get; set; }
        public int UserID { get; set; }
    }
    
    public class SequenceCreateResponseDto
    {
        public int SequenceID { get; set; }
    }
}
