/*
 * Identifier holding either a long server id or a string temporary id; the parameterless
 * constructor fills in a new GUID string.
 */
using System;

namespace RMSClient.Api.RMS.Classes {

    public class ObjectId {
        public object Value { get; set; }  // long or string

        public ObjectId() {
            this.Value = Guid.NewGuid().ToString();
        }

        public ObjectId(string tempId) {
            this.Value = tempId;
        }

        public ObjectId(long id) {
            this.Value = id;
        }

        /// <summary>
        /// This is an unboxing cast, so it throws InvalidCastException when Value holds a string
        /// such as a generated GUID.
        /// </summary>
        public long AsLong() {
            return (long)Value;
        }

        public override string ToString() {
            if (this.Value == null) {
                return null;
            }
            return this.Value.ToString();
        }
    }
}
