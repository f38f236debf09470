/*
 * Holds a classification's fixed title and a list of top-level classes. AddClass appends to that
 * list, and Classes exposes it as a read-only view that reflects later additions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A classification system, written together with its classes.
    /// </summary>
    public class Classification : NoarkEntity
    {
        private readonly List<NoarkClass> classes = new List<NoarkClass>();

        public string Title { get; private set; }

        public ReadOnlyCollection<NoarkClass> Classes { get { return classes.AsReadOnly(); } }

        public Classification(string title)
        {
            Title = title;
        }

        public void AddClass(NoarkClass noarkClass)
        {
            classes.Add(noarkClass);
        }
    }
}
