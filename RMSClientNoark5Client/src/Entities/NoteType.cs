/*
 * Defines the two note types, normal and internal, as the only instances, since the constructor is
 * private; each wraps an N5Constants code.
 */
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// The type of a note.
    /// </summary>
    public sealed class NoteType : CodeValue
    {
        public static readonly NoteType Note = new NoteType(N5Constants.NoteType.NOTE);
        public static readonly NoteType InternalNote = new NoteType(N5Constants.NoteType.INTERNAL_NOTE);

        private NoteType(string value) : base(value)
        {
        }
    }
}
