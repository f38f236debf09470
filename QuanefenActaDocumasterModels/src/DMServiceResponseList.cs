/*
 * List counterpart of DMServiceResponse, without an error code.
 */
using System.Collections.Generic;


namespace Quanefen.Acta.DocumasterModels
{
    public class DMServiceResponseList<T>
    {
        public string ErrorMessage { get; set; }

        public bool HasError { get; set; }

        /// <summary>
        /// Readonly: set once in a constructor, either to the given list or to a new empty one; its
        /// items can still change.
        /// </summary>
        public readonly IList<T> Entities;

        public string ErrorMessageResId { get; set; }

        public DMServiceResponseList(IList<T> t)
        {
            Entities = t;
        }

        public DMServiceResponseList()
        {
            Entities = new List<T>();
        }
    }


}
