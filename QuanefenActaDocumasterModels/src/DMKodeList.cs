/*
 * Named list of code values for a type and field; Values is null until set.
 */
using System;
using System.Collections.Generic;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMKodeList
    {
        public string Type { get; set; }

        public string Field { get; set; }

        public List<DMKodeValue> Values { get; set; }
    }
}
