/*
 * Holds a class's id and title, fixed at construction, and a list of child classes. The children
 * are NoarkClass objects themselves, so classes form a tree under a Classification. AddChildClass
 * appends to the list, and ChildClasses is a read-only view of it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A class in a classification, written together with its child classes.
    /// </summary>
    public class NoarkClass : NoarkEntity
    {
        private readonly List<NoarkClass> childClasses = new List<NoarkClass>();

        public string ClassId { get; private set; }

        public string Title { get; private set; }

        public ReadOnlyCollection<NoarkClass> ChildClasses { get { return childClasses.AsReadOnly(); } }

        public NoarkClass(string classId, string title)
        {
            ClassId = classId;
            Title = title;
        }

        public void AddChildClass(NoarkClass childClass)
        {
            childClasses.Add(childClass);
        }
    }
}
