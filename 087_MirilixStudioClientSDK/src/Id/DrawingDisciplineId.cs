/*
 * Wraps an integer discipline id in a read-only value; any int is accepted, including zero and
 * negative numbers.
 */
using Mirilix.Studio.Client.SDK.Id;
// ReSharper disable ArrangeAccessorOwnerBody

namespace Mirilix.Studio.Client.SDK.Id
{
    public class DrawingDisciplineId : IDrawingDisciplineId
    {
        public DrawingDisciplineId(int disciplineId)
        {
            Id = disciplineId;
        }

        public int Id { get; }
    }
}
